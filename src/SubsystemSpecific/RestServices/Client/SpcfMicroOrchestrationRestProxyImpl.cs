using System;
using Intuit.Spc.Foundations.Subsystem.Orchestration.Services;
using Intuit.Spc.Foundations.Subsystem.RestServices;
using Intuit.Spc.Foundations.Subsystem.RestServices.Client;
using Intuit.Spc.Foundations.Primary.Serialization;
using Intuit.Spc.Foundations.Primary.Xml;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Io;
using Intuit.Spc.Foundations.Component.Factory;
using Intuit.Spc.Foundations.Component.Proxy;
using Intuit.Spc.Foundations.Component.Proxy.Client;

namespace Intuit.Spc.Foundations.SubsystemSpecific.RestServices.Client
{
    /// <summary>
    /// Base class implementation of the Micro-orchestration Rest Proxy used by the Client
    /// when accessing Micro-orchestration Services via Http. This class serializes
    /// the Command into XML then sends it to a designated Micro-orchestration Service URL (Node).
    /// Sending of data is handled by the RestClient class.  Receipt of data from the
    /// Micro-orchestration Service is made as an xml document string return value.
    /// xml document is de-serialized to an object and returned from Execute.
    /// 
    /// @version 1.0
    /// @since   MOS_RS_MP_B6
    /// </summary>
    public class SpcfMicroOrchestrationRestProxyImpl : SpcfMicroOrchestrationRestProxy
    {
        /// <summary>
        /// The node and the client are kept in step: setting Node either retargets the existing
        /// client or creates one.
        /// </summary>
        private ISpcfNode                       mNode;
        private SpcfProtocolEnum                mProtocol;
        private ISpcfRemoteClient               mRestClient;

        /// <summary>
        /// Creates and initializes a Rest proxy with http protocol.
        /// The REST proxy is for the Micro-orchestration Service.
        /// </summary>
        public SpcfMicroOrchestrationRestProxyImpl ()
            : base ()
        {
            // HTTP is the only protocol this proxy ever sets, and Protocol has no setter.
            mProtocol   = SpcfProtocolEnum.HTTP;
        }

        /// <summary>
        /// Executes the passed in command.  This method serializes
        /// the passed command as an XML document then sends it
        /// to the remote REST service.
        /// </summary>
        /// <param name="command">The service command to be executed</param>
        /// <returns>An object that is the return of the service</returns>
        public override T Execute<T> (SpcfMicroOrchestrationCommand command)
        {
            SpcfParamValidator.CheckIsNotNull (command, "command");

            // The client is created lazily on first Execute when Node was never assigned through
            // the setter, so a node is required by then.
            if (mRestClient == null)
            {
                if (mNode == null)
                {
                    throw new SpcfRemoteProxyException ("no remote node is set for execute");
                }
                mRestClient = SpcfRemoteClientManager.CreateInstance (mNode, mProtocol);
            }
            // The operation and XML data injector are set again on every call, so a client shared
            // or retargeted since the last call still posts XML.
            mRestClient.Operation = "POST";
            ((SpcfRestClient)mRestClient).DataInjector = SpcfRestXmlDataInjector.CreateInstance ();

            String _receivedString;
            _receivedString = (String)mRestClient.Invoke (command);

            T _result       = default(T);
            // A null or empty reply yields default(T), which is null for reference types, rather
            // than an error.
            if ((_receivedString != null) && (!_receivedString.Equals ("")))
            {
                String  _payload;
                String _start   = "<SpcfMicroOrchestrationServiceResult operation=\"POST\">";
                
                // Only the text between the result wrapper tags is deserialized. The start tag
                // must match exactly, attribute and quoting included; a reply without it is
                // refused with its text.
                if (!_receivedString.Contains (_start))
                {
                    throw new SpcfRemoteProxyException ("no micro-orchestration service result in reply: " + _receivedString);
                }
                _payload = SpcfStringUtil.Split (_receivedString, _start)[1];

                String _end     = "</SpcfMicroOrchestrationServiceResult>";

                // When the end tag repeats, only the text before its first occurrence is kept.
                _payload = SpcfStringUtil.Split (_payload, _end)[0];
                SpcfMemoryStream _payloadStream = new SpcfMemoryStream (SpcfStringUtil.GetBytes (_payload));
                SpcfReader       _reader        = SpcfReader.CreateInstance (_payloadStream);
                SpcfXmlReader    _aReader       = SpcfXmlReader.CreateInstance (new SpcfXmlReaderSettings (), _reader);

                SpcfXmlBinder     _binder        = SpcfXmlBinder.CreateInstance ();
                ISpcfXmlNamespaceResolver   _nsResolver     = SpcfXmlDefaultNamespaceResolver.CreateInstance ();
                // Links inside the payload are resolved through the shared REST href resolver, so
                // referenced records come back as objects.
                ISpcfLinkResolver _resolver     = SpcfRestHrefResolver.Instance;

                _binder.DataInjector = SpcfRestXmlDataInjector.CreateInstance ();
                // A mismatched T fails here at run time.
                _result         = (T)_binder.Deserialize (_aReader, _resolver, _nsResolver);
            }
            return (_result);
        }

        /// <summary>
        /// Gets the remote node the proxy is targeting.
        /// </summary>
        /// <returns>The remote node the proxy is targeting</returns>
        public override ISpcfNode Node
        {
            get
            {
                return (mNode);
            }
            set
            {
                SpcfParamValidator.CheckIsNotNull (value, "node");

                mNode = value;
                if (mRestClient != null)
                {
                    mRestClient.Node    = mNode;
                }
                else
                {
                    mRestClient         = SpcfRemoteClientManager.CreateInstance (mNode, SpcfProtocolEnum.HTTP);
                }
            }
        }

        /// <summary>
        /// Returns the communication protocol (i.e. http)
        /// </summary>
        /// <returns>A communication protocol type (i.e. HTTP)</returns>
        public override SpcfProtocolEnum Protocol
        {
            get
            {
                return (mProtocol);
            }
        }

    }
}
