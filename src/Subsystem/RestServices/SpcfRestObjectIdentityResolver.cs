/*
 * Derives an identity string from an object for REST serialization; Instance creates a new
 * SpcfRestObjectIdentityResolverImpl on every read.
 */
using Intuit.Spc.Foundations.Primary.Serialization;
using Intuit.Spc.Foundations.SubsystemSpecific.RestServices;

namespace Intuit.Spc.Foundations.Subsystem.RestServices
{
	public abstract class SpcfRestObjectIdentityResolver : ISpcfObjectIdentityResolver
	{
		public abstract string ResolveIdentity(object obj);
        // Class-Specific
        public static ISpcfObjectIdentityResolver Instance => new SpcfRestObjectIdentityResolverImpl();
    }
}
