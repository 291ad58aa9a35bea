namespace Intuit.Spc.Foundations.Primary.Serialization
{
	/// <summary>
	/// Turns an object into a link, and a link back into its object.
	/// </summary>
	public interface ISpcfLinkResolver
	{
		string Resolve(object obj);
		object Resolve(string href, ISpcfObjectResolver factory);
		object Resolve(string href);
	}
}
