using Intuit.Spc.Foundations.Portability.Annotations.Serialization;
using Intuit.Spc.Foundations.Portability.Reflect;

namespace Intuit.Spc.Foundations.Primary.Serialization
{
	/// <summary>
	/// Holds the objects already read, by identity.
	/// </summary>
	public interface ISpcfObjectResolver
	{
		bool IdentityHasObject(string id);
		object ResolveIdentity(string id, SpcfClass c, SpcfXmlBinderResolve resolve);
	}
}
