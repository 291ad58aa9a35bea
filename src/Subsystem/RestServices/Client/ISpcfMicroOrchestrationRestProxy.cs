using Intuit.Spc.Foundations.Component.Proxy;
using Intuit.Spc.Foundations.Subsystem.Orchestration.Services;
using Intuit.Spc.Foundations.SubsystemSpecific.RestServices;
using Intuit.Spc.Foundations.SubsystemSpecific.RestServices.Client;

namespace Intuit.Spc.Foundations.Subsystem.RestServices.Client {

  /// <summary>
  /// Proxy facade to commands.
  /// </summary>
  public interface ISpcfMicroOrchestrationRestProxy {

    /// <summary>
    /// Send command.
    /// </summary>
    /// <returns> command response </returns>
    T Execute<T>(SpcfMicroOrchestrationCommand command) where T : SpcfMicroOrchestrationCommand;

    /// <summary>
    /// Get node information associated with this Proxy
    /// </summary>
    ISpcfNode Node
    {
        // This is the node that commands sent through this proxy are addressed to.
        get;
        set;
    }
  }
}
