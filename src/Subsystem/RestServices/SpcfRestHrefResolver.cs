/*
 * Resolves hyperlinks for REST serialization, mapping an object to an href and an href back to an
 * object, optionally through an object resolver factory. The process-wide RootContext is shared by
 * every instance and guarded by a lock on the type. Instance returns a new
 * SpcfRestHrefResolverImpl each time.
 */
using Intuit.Spc.Foundations.Primary.Serialization;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.SubsystemSpecific.RestServices;

namespace Intuit.Spc.Foundations.Subsystem.RestServices
{
    // Spec: http://en.wikipedia.org/wiki/HATEOAS
    public abstract class SpcfRestHrefResolver : ISpcfLinkResolver
    {
        private static string sRootContext = "";
        public static string RootContext
        {
            // Both accessors lock the same type object, so the null check and the store in the
            // setter run as one step against concurrent reads and writes.
            get { lock (typeof(SpcfRestHrefResolver)) { return sRootContext; }  }
            set
            {
                lock (typeof(SpcfRestHrefResolver))
                {
                    SpcfParamValidator.CheckIsNotNull(value, "rootContext");
                    sRootContext = value;
                }
            }
        }
        public abstract string Resolve(object obj);
        public abstract object Resolve(string href, ISpcfObjectResolver factory);
        public abstract object Resolve(string href);
        // Class-Specific
        public static ISpcfLinkResolver Instance => new SpcfRestHrefResolverImpl();
    }
}
