/*
 * The protocols of a remote proxy; the client manager gives both the REST client.
 */
namespace Intuit.Spc.Foundations.Component.Proxy
{
	public enum SpcfProtocolEnum
	{
		Rest,
		HTTP
	}
}
