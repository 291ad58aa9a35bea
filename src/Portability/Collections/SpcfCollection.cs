namespace Intuit.Spc.Foundations.Portability.Collections
{
	/// <summary>
	/// A group of items that can be counted, added to and walked.
	/// </summary>
	public abstract class SpcfCollection<T>
	{
		public abstract int Size { get; }
		public abstract void Add(T item);
		public abstract ISpcfIterator<T> Iterator { get; }
	}
}
