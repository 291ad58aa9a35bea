using Intuit.Spc.Foundations.Portability.Net;

namespace Intuit.Spc.Foundations.Component.Proxy
{
	/// <summary>
	/// Where a remote service is.
	/// </summary>
	public interface ISpcfNode
	{
		SpcfUrl URL { get; }
	}
}
