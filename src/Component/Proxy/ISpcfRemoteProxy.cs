namespace Intuit.Spc.Foundations.Component.Proxy
{
	/// <summary>
	/// A proxy that reaches a remote service.
	/// </summary>
	public interface ISpcfRemoteProxy
	{
		SpcfProtocolEnum Protocol { get; }
	}
}
