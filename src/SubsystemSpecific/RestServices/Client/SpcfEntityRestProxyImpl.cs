/*
 * Implements the entity REST proxy over one lazily created REST remote client. Find and Delete
 * build a URL from the base node's URL, the class's full name, a path segment ("1" for finds, "2"
 * for deletes) and an id or query string. They point the client at a node made from that URL and
 * call DoGet, which issues a GET, splits the reply into one XML document per entity and binds each
 * separately. Save instead POSTs the entity to the base node and binds the entity found between
 * the POST result tags. Node must be set before Find or Delete.
 */
using System;
using Intuit.Spc.Foundations.Primary.Serialization;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Reflect;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Portability.Net;
using Intuit.Spc.Foundations.Subsystem.DataAccess.Entity;
using Intuit.Spc.Foundations.Primary.Xml;
using Intuit.Spc.Foundations.Portability.Io;
using Intuit.Spc.Foundations.Subsystem.RestServices;
using Intuit.Spc.Foundations.Subsystem.RestServices.Client;
using Intuit.Spc.Foundations.Component.Proxy.Client;
using Intuit.Spc.Foundations.Component.Proxy;

namespace Intuit.Spc.Foundations.SubsystemSpecific.RestServices.Client
{
	public class SpcfEntityRestProxyImpl : SpcfEntityRestProxy
	{
		public SpcfEntityRestProxyImpl()
		{
			mProtocol = SpcfProtocolEnum.Rest;
		}
        public override T Save<T>(SpcfEntity entity)
		{
			SpcfParamValidator.CheckIsNotNull(entity, "entity");

			// The cached client is shared by every call on this proxy, and the Operation,
			// DataInjector and Node set here stay on it. DoGet resets Operation and the finds and
			// deletes reset Node, but no method here clears DataInjector.
			mRestClient = RestClientInstance;
			mRestClient.Operation = "POST";
			((SpcfRestClient)mRestClient).DataInjector = SpcfRestXmlDataInjector.CreateInstance(); 
			mRestClient.Node = mNode; 
			string respString = (string)mRestClient.Invoke(new object[] { entity });

            T ret = default(T); 
			// A null or empty reply returns default(T), which is null for these entity types,
			// without any parsing.
			if (respString != null && !respString.Equals(""))
			{
				// The result entity is taken from between the POST result tags. A reply without
				// the start tag, such as an error page, is refused with its text.
				if (!respString.Contains("<SpcfEntityServiceResult operation=\"POST\">"))
				{
					throw new SpcfRemoteProxyException("no entity service result in reply: " + respString);
				}
				// Keep the text after the first start tag, then the text before the first end tag.
				// For "<r><SpcfEntityServiceResult
				// operation="POST"><E/></SpcfEntityServiceResult></r>" this leaves "<E/>".
				string spcfEntityServiceResultStart = SpcfStringUtil.Split(respString, "<SpcfEntityServiceResult operation=\"POST\">")[1]; 
				string spcfResultEntity = SpcfStringUtil.Split(spcfEntityServiceResultStart, "</SpcfEntityServiceResult>")[0];
                SpcfReader reader = SpcfReader.CreateInstance(new SpcfMemoryStream(SpcfStringUtil.GetBytes(spcfResultEntity)));
				SpcfXmlReader xmlReader = SpcfXmlReader.CreateInstance(new SpcfXmlReaderSettings(), reader);

				SpcfXmlBinder binder = SpcfXmlBinder.CreateInstance();
				ISpcfXmlNamespaceResolver namespaceResolver = SpcfXmlDefaultNamespaceResolver.CreateInstance();
				ISpcfLinkResolver linkResolver = SpcfRestHrefResolver.Instance;

				binder.DataInjector = SpcfRestXmlDataInjector.CreateInstance();

				// Hrefs resolve through the REST href resolver and injected data through a fresh
				// injector; the cast throws InvalidCastException if the bound object is not a T.
				ret = (T)binder.Deserialize(xmlReader, linkResolver, namespaceResolver);
			}

			return ret;
		}
        public override T Delete<T>(SpcfClass c, SpcfUniqueId id) 
		{
			SpcfParamValidator.CheckIsNotNull(c, "c");
			SpcfParamValidator.CheckIsNotNull(id, "id");
			SpcfParamValidator.CheckIsNotNull(mNode, "mNode");

            T ret = default(T); 
			string className = c.FullName;
			string idString = id.ToString();
			string baseUrl = mNode.URL.ToString();
			// Example: base URL "B", class "X.Y" and id "7" give "B/X.Y/2/7". DoGet sends it with
			// GET, and only a reply holding exactly one entity yields that entity; zero, several
			// or none yield null.
			string resultUrlString = baseUrl + "/" + className + "/2/" + idString;

			SpcfUrl resultUrl = SpcfUrl.CreateInstance(resultUrlString);
			mRestClient = RestClientInstance;
			ISpcfNode node = SpcfNode.CreateInstance(resultUrl); 
			mRestClient.Node = node;
			SpcfList<T> list = DoGet<T>();
			if (list != null && list.Size == 1)
			{
				ret = list.GetItem(0);
			}
			return ret;
		}
		public override SpcfList<T> Delete<T>(SpcfClass c, SpcfQueryParameters param) 
		{
			SpcfParamValidator.CheckIsNotNull(c, "c");
			SpcfParamValidator.CheckIsNotNull(param, "param");
			SpcfParamValidator.CheckIsNotNull(mNode, "mNode");

			string className = c.FullName;
			string paramString;
			if (param != null && param.Size > 0)
			{
				paramString = "?";
				int idx = 0;
				ISpcfIterator<SpcfPair<string, string>> i = param.Iterator;
				while (i.HasNext())
				{
					SpcfPair<string, string> pair = i.Next();
					if (idx > 0)
					{
						paramString += "&";
					}
					// Names and values are URL-encoded, so "&", "=" or "#" in a value stays in it, and
					// a null value is sent empty. For example, {a=1,b=x&y} gives "?a=1&b=x%26y".
					paramString += Uri.EscapeDataString(pair.KeyItem) + "=" + Uri.EscapeDataString(pair.ValueItem ?? "");
					idx++;
				}
			}
			else
			{
				paramString = "";
			}
			string baseUrl = mNode.URL.ToString();
			// With no parameters the URL ends in "/2"; otherwise the encoded query string is
			// appended directly, as in "B/X.Y/2?a=1".
			string resultUrlString = baseUrl + "/" + className + "/2" + paramString;
			SpcfUrl resultUrl = SpcfUrl.CreateInstance(resultUrlString);
			mRestClient = RestClientInstance;
			ISpcfNode node = SpcfNode.CreateInstance(resultUrl); 
			mRestClient.Node = node;
			SpcfList<T> list = DoGet<T>();
			return list;
		}
		public override T Find<T>(SpcfClass c, SpcfUniqueId id)
		{
			SpcfParamValidator.CheckIsNotNull(c, "c");
			SpcfParamValidator.CheckIsNotNull(id, "id");
			SpcfParamValidator.CheckIsNotNull(mNode, "mNode");

			string className = c.FullName;
			string idString = id.ToString();
			// The id's string form must be non-empty because it becomes the last path segment, as
			// in "B/X.Y/1/7".
			SpcfParamValidator.CheckIsNotNullOrEmptyString(idString, "idString");
			string baseUrl = mNode.URL.ToString();
			string resultUrlString = baseUrl + "/" + className + "/1/" + idString;
			SpcfUrl resultUrl = SpcfUrl.CreateInstance(resultUrlString); 
			mRestClient = RestClientInstance;
			ISpcfNode node = SpcfNode.CreateInstance(resultUrl); 
			mRestClient.Node = node;
			SpcfList<T> list = DoGet<T>();
			T ret = default(T);
			// Null is returned unless exactly one entity came back, so a reply with several
			// entities also gives null.
			if (list != null && list.Size == 1)
			{
				ret = list.GetItem(0);
			}

			return ret;
		}
        public override SpcfList<T> Find<T>(SpcfClass c)
		{
			SpcfParamValidator.CheckIsNotNull(c, "c");
			SpcfParamValidator.CheckIsNotNull(mNode, "mNode");

			string className = c.FullName;
			string baseUrl = mNode.URL.ToString();
			// The URL is only the class under segment 1, for example "B/X.Y/1".
			SpcfUrl resultUrl = SpcfUrl.CreateInstance(baseUrl + "/" + className + "/1"); 
			mRestClient = RestClientInstance;
			ISpcfNode node = SpcfNode.CreateInstance(resultUrl); 
			mRestClient.Node = node;
			SpcfList<T> list = DoGet<T>();
			return list;
		}
        public override SpcfList<T> Find<T>(SpcfClass c, SpcfQueryParameters param)
		{
			SpcfParamValidator.CheckIsNotNull(c, "c");
			SpcfParamValidator.CheckIsNotNull(param, "param");
			SpcfParamValidator.CheckIsNotNull(mNode, "mNode");

			string className = c.FullName;
			string paramString;
			if (param != null && param.Size > 0)
			{
				paramString = "?";
				int idx = 0;
				ISpcfIterator<SpcfPair<string, string>> i = param.Iterator;
				while (i.HasNext())
				{
					SpcfPair<string, string> pair = i.Next();
					if (idx > 0)
					{
						paramString += "&";
					}
					// Encoded the same way as in the query-based Delete; only the path segment
					// differs, "/1" here.
					paramString += Uri.EscapeDataString(pair.KeyItem) + "=" + Uri.EscapeDataString(pair.ValueItem ?? "");
					idx++;
				}
			}
			else
			{
				paramString = "";
			}
			string baseUrl = mNode.URL.ToString();
			string resultUrlString = baseUrl + "/" + className + "/1" + paramString;
			SpcfUrl resultUrl = SpcfUrl.CreateInstance(resultUrlString);
			mRestClient = RestClientInstance;
			ISpcfNode node = SpcfNode.CreateInstance(resultUrl);
			mRestClient.Node = node;
			SpcfList<T> list = DoGet<T>();
			return list;
		}
        private SpcfList<T> DoGet<T>() where T : SpcfEntity
		{
			mRestClient = RestClientInstance;
			mRestClient.Operation = "GET";
			string invokeResult = (string)mRestClient.Invoke(new object[] {});

			// A null or empty reply returns null rather than an empty list, while a reply whose
			// root has no children returns an empty list.
			SpcfList<T> retList = null;
			if (invokeResult != null && !invokeResult.Equals(""))
			{
				SpcfMemoryStream memoryStream = new SpcfMemoryStream(SpcfStringUtil.GetBytes(invokeResult));
				// Each string is one child of the reply's root written as its own document, so
				// each binds to one entity, kept in reply order.
				SpcfList<string> xmlCollection = SpcfRestUtil.SplitXmlCollection(memoryStream);

				if (xmlCollection != null)
				{
					retList = SpcfArrayList<object>.CreateInstance<T>();
					int i = 0;
					while (i < xmlCollection.Size)
					{
						string xml = xmlCollection.GetItem(i);
						SpcfMemoryStream xmlStream = new SpcfMemoryStream(SpcfStringUtil.GetBytes(xml));

                        SpcfReader reader = SpcfReader.CreateInstance(xmlStream);

						SpcfXmlReader xmlReader =
                            SpcfXmlReader.CreateInstance(new SpcfXmlReaderSettings(), reader);

						// A new binder, namespace resolver and injector are made for each entry,
						// so none is reused across entities.
						SpcfXmlBinder binder = SpcfXmlBinder.CreateInstance();
						ISpcfXmlNamespaceResolver namespaceResolver = SpcfXmlDefaultNamespaceResolver.CreateInstance();
						ISpcfLinkResolver linkResolver = SpcfRestHrefResolver.Instance;

						binder.DataInjector = SpcfRestXmlDataInjector.CreateInstance();

						T entity = (T)binder.Deserialize(xmlReader, linkResolver, namespaceResolver);

						retList.Add(entity);

						i++;
					}
				}
			}
			return retList;
		}
		private ISpcfRemoteClient mRestClient;
        /// <summary>
        /// Creates the REST client on first use and returns the same object afterwards, so the
        /// repeated assignments from this property keep one client.
        /// </summary>
        private ISpcfRemoteClient RestClientInstance
        {
            get
            {
				if (mRestClient == null)
				{
					mRestClient = SpcfRemoteClientManager.CreateInstance(SpcfProtocolEnum.Rest);
				}
                return mRestClient;
            }
        }
		private ISpcfNode mNode;
		public override ISpcfNode Node
		{
			get { return mNode; }
			set
			{
				// The base node supplies the URL prefix for finds and deletes and is the target of
				// Save.
				SpcfParamValidator.CheckIsNotNull(value, "node");
				mNode = value;
			}
		}
		private SpcfProtocolEnum mProtocol;
        public override SpcfProtocolEnum Protocol => mProtocol;
    }
}
