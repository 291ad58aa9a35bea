/*
 * Holds a remote node's address; CreateInstance rejects a null URL with an illegal-argument
 * exception before the private constructor stores it.
 */
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Net;

namespace Intuit.Spc.Foundations.Component.Proxy
{
	public class SpcfNode : ISpcfNode
	{
		private SpcfNode(SpcfUrl url)
		{
			URL = url;
		}
		public static ISpcfNode CreateInstance(SpcfUrl url)
		{
			SpcfParamValidator.CheckIsNotNull(url, "url");
			return new SpcfNode(url);
		}
		public virtual SpcfUrl URL { get; }
	}
}
