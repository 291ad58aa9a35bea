/*
 * Declares the data injector the XML binder uses. InjectedDataFound takes a data string found for
 * an object, and GetInjectedData returns one for an object, both with an object resolver.
 * CreateInstance returns a new SpcfRestXmlDataInjectorImpl per call.
 */
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Primary.Serialization;
using Intuit.Spc.Foundations.SubsystemSpecific.RestServices;

namespace Intuit.Spc.Foundations.Subsystem.RestServices
{
    public abstract class SpcfRestXmlDataInjector : ISpcfXmlBinderDataInjector
    {
        public static ISpcfXmlBinderDataInjector CreateInstance()
        {
            return new SpcfRestXmlDataInjectorImpl();
        }
        public abstract void InjectedDataFound(object obj, string data, ISpcfObjectResolver resolver);
        public abstract string GetInjectedData(object obj, ISpcfObjectResolver resolver);
        public abstract void Reset();
	}
}
