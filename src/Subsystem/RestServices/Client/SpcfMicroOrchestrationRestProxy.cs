/*
 * Declares the contract for a REST proxy that executes a micro-orchestration command against a
 * node and returns a command of the requested type. Instance builds a new
 * SpcfMicroOrchestrationRestProxyImpl on every read, so a Node set on one is not seen by another.
 */
using Intuit.Spc.Foundations.Component.Proxy;
using Intuit.Spc.Foundations.Component.Proxy.Client;
using Intuit.Spc.Foundations.SubsystemSpecific.RestServices.Client;
using Intuit.Spc.Foundations.Subsystem.Orchestration.Services;

namespace Intuit.Spc.Foundations.Subsystem.RestServices.Client
{
	public abstract class SpcfMicroOrchestrationRestProxy : ISpcfRemoteProxy, ISpcfMicroOrchestrationRestProxy
	{
		public abstract SpcfProtocolEnum Protocol { get; }
        public abstract ISpcfNode Node { get; set; }
        public abstract T Execute<T>(SpcfMicroOrchestrationCommand cmd) where T:SpcfMicroOrchestrationCommand;        
        public static ISpcfMicroOrchestrationRestProxy Instance => new SpcfMicroOrchestrationRestProxyImpl();
    }
}
