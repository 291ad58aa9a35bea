namespace Intuit.Spc.Foundations.Primary.Serialization
{
	/// <summary>
	/// Gives the identity of an object, or "" for an object without one.
	/// </summary>
	public interface ISpcfObjectIdentityResolver
	{
		string ResolveIdentity(object obj);
	}
}
