using System.Net.Http;
using System.Text;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Primary.Serialization;
using Intuit.Spc.Foundations.Primary.Xml;

namespace Intuit.Spc.Foundations.Component.Proxy.Client
{
	/// <summary>
	/// Calls a REST service over HTTP. Invoke writes its first argument, if any, as XML and
	/// sends it; the reply's text is returned.
	/// </summary>
	public class SpcfRestClient : ISpcfRemoteClient
	{
		private static readonly HttpClient sHttpClient = new HttpClient();

		public virtual string Operation { get; set; } = "GET";
		public virtual ISpcfNode Node { get; set; }
		public virtual ISpcfXmlBinderDataInjector DataInjector { get; set; }

		public virtual object Invoke(params object[] arguments)
		{
			string text = null;
			if (arguments != null && arguments.Length > 0)
			{
				SpcfStringBuilder builder = SpcfStringBuilder.CreateInstance();
				SpcfXmlBinder binder = SpcfXmlBinder.CreateInstance();
				binder.DataInjector = DataInjector;
				binder.Serialize(SpcfXmlWriter.CreateInstance(builder), arguments[0], null, SpcfXmlDefaultNamespaceResolver.CreateInstance(), true);
				text = builder.ToString();
			}
			return Send(text);
		}

		/// <summary>
		/// Makes one request to the node; a body that is not null goes as UTF-8 text/xml.
		/// </summary>
		public virtual string Send(string text)
		{
			SpcfParamValidator.CheckIsNotNull(Node, "node");
			using (HttpRequestMessage request = new HttpRequestMessage(new HttpMethod(Operation), Node.URL.ToString()))
			{
				if (text != null)
				{
					request.Content = new StringContent(text, Encoding.UTF8, "text/xml");
				}
				using (HttpResponseMessage response = sHttpClient.Send(request))
				{
					if (!response.IsSuccessStatusCode)
					{
						throw new SpcfRemoteProxyException(Operation + " " + Node.URL + " failed: " + (int)response.StatusCode + " " + response.ReasonPhrase);
					}
					return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
				}
			}
		}
	}
}
