using System.Collections.Generic;

namespace Intuit.Spc.Foundations.Portability.Collections
{
	/// <summary>
	/// A list over an array. The factory is generic on its own item type, so any closed
	/// SpcfArrayList can make a list of another type.
	/// </summary>
	public class SpcfArrayList<T> : SpcfList<T>
	{
		private readonly List<T> mItems = new List<T>();

		public static SpcfArrayList<TItem> CreateInstance<TItem>() => new SpcfArrayList<TItem>();
		public override int Size => mItems.Count;
		public override T GetItem(int index) => mItems[index];
		public override void Add(T item) => mItems.Add(item);
		public override ISpcfIterator<T> Iterator => new SpcfIterator(mItems.GetEnumerator());

		private class SpcfIterator : ISpcfIterator<T>
		{
			private IEnumerator<T> mEnumerator;
			private bool mHasNext;

			internal SpcfIterator(IEnumerator<T> enumerator)
			{
				mEnumerator = enumerator;
				mHasNext = mEnumerator.MoveNext();
			}
			public bool HasNext() => mHasNext;
			public T Next()
			{
				T item = mEnumerator.Current;
				mHasNext = mEnumerator.MoveNext();
				return item;
			}
		}
	}
}
