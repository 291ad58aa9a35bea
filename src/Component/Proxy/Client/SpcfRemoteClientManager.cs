namespace Intuit.Spc.Foundations.Component.Proxy.Client
{
	/// <summary>
	/// Makes the remote clients. Both protocols are spoken by the REST client.
	/// </summary>
	public class SpcfRemoteClientManager
	{
		public static ISpcfRemoteClient CreateInstance(SpcfProtocolEnum protocol) => new SpcfRestClient();
		public static ISpcfRemoteClient CreateInstance(ISpcfNode node, SpcfProtocolEnum protocol) => new SpcfRestClient { Node = node };
	}
}
