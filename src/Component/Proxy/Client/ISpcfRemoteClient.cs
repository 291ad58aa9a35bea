namespace Intuit.Spc.Foundations.Component.Proxy.Client
{
	/// <summary>
	/// Makes calls to one remote node.
	/// </summary>
	public interface ISpcfRemoteClient
	{
		/// <summary>
		/// The operation of the next call, such as "GET" or "POST".
		/// </summary>
		string Operation { get; set; }
		ISpcfNode Node { get; set; }
		object Invoke(params object[] arguments);
	}
}
