using Intuit.Spc.Foundations.Portability;

namespace Intuit.Spc.Foundations.Component.Proxy
{
	/// <summary>
	/// Thrown when a remote service cannot be reached or refuses a call.
	/// </summary>
	public class SpcfRemoteProxyException : SpcfApplicationException
	{
		public SpcfRemoteProxyException(string message) : base(message)
		{
		}
	}
}
