using System;
using Intuit.Spc.Foundations.Subsystem.RestServices;
using Intuit.Spc.Foundations.Subsystem.DataAccess.Entity;
using Intuit.Spc.Foundations.Component.Proxy.Client;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Primary.Serialization;
using Intuit.Spc.Foundations.Portability.Net;
using Intuit.Spc.Foundations.Primary.Xml;
using Intuit.Spc.Foundations.Portability.Io;
using Intuit.Spc.Foundations.Subsystem.DataAccess.Util.Exception;
using Intuit.Spc.Foundations.Primary.Logging;
using Intuit.Spc.Foundations.Component.Proxy;
using Intuit.Spc.Foundations.Portability.Annotations.Serialization;
using Intuit.Spc.Foundations.Portability.Reflect;
using Intuit.Spc.Foundations.Component.Factory;

namespace Intuit.Spc.Foundations.SubsystemSpecific.RestServices
{
    /// <summary>
    /// Base class implementation of the SPC restful URL Href resolver.  This resolver
    /// is used by the en-/de-coder to resolve URL links to objects on the receiver side of
    /// the REST web service.  This class supports resolving URLs using the following
    /// types of protocols: http.  Extensors of this class can add more protocol support
    /// beyond the standard http protocol.
    /// 
    /// @version 1.0
    /// @since   SPC_FND 2.0 BETA 4
    /// </summary>
    public class SpcfRestHrefResolverImpl : SpcfRestHrefResolver
    {
        private ISpcfRepository     mRepository;

        ///<summary>
        ///  Constructor.
        ///  @since   SPC_FND 2.0 BETA 4 
        ///</summary>
        public SpcfRestHrefResolverImpl () : base ()
        {
            // The repository is taken from the global component factory when the resolver is
            // built, so the factory must be started first.
            mRepository     = SpcfComponentFactory.Instance.GetComponent<ISpcfRepository>("Repository");
        }

        /// <summary>
        ///  Resolves the passed in URL link and returns the target object the URL
        ///  link represents.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public override Object Resolve (String url)
        {
            return Resolve (url, null);
        }

        /// <summary>
        /// Resolves the passed in URL link using the given object resolver and returns
        /// the target object the URL link represents.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        public override Object Resolve (String url, ISpcfObjectResolver objectResolver)
        {
            SpcfEntity  _result     = null;

            // A null or empty URL is rejected with an argument exception.
            if ((url != null) && (!url.Equals ("")))
            {
                // A link has the form context/Package.Class/1/id, so the class name is third from
                // the end and the id is last. For
                // "security-services/Spcf.Foundations.Security/1/1" that gives class
                // "Spcf.Foundations.Security" and id "1".
                String[] _urlSepData   = SpcfStringUtil.Split (url, "/");

                String  _id, _oClass;
                if ((_urlSepData != null) && (_urlSepData.Length >= 3))
                {
                    _id             = _urlSepData[_urlSepData.Length-1];
                    _oClass         = _urlSepData[_urlSepData.Length-3];

                    // Objects already built earlier in the same deserialization are reused by id,
                    // which also keeps cyclic references from being loaded twice.
                    if ((objectResolver != null) && (objectResolver.IdentityHasObject (_id)))
                    {
                        // it is possible we have resolved the object already since we're in
                        // the middle of unmarshalling
                        return (objectResolver.ResolveIdentity (_id, null, null));
                    }
                }
                else
                {
                    _id             = null;
                    _oClass         = null;
                }

                // A non-empty root context means this side holds the records, so the link is
                // looked up locally. Otherwise the link is fetched over HTTP.
                String _context = SpcfRestHrefResolver.RootContext;

                // REST-PRIVATE: _context is set the first time we start parsing the return
                // from a web service.  From here on, there task will be to unmarshall an object
                // from a host's client db -including any objects that are referenced in the payload.
                // Since these objects are not exposed to the remote client via a servlet (actually
                // an SPC proxy framework), we need to find these objects and return them (no 
                // proxy framework needed) in the returned payload.
                if ((_context != null) && (!_context.Equals ("")))
                {
                    // Locally, a link with fewer than three segments cannot name a record and is
                    // rejected.
                    if ((_id != null) && (_oClass != null))
                    {
                        SpcfUniqueId    _suid   = SpcfUniqueId.CreateInstance (_id);
                        Type            _objClass;

                        // The class name is looked up with an empty package argument, and the
                        // final true flag is passed as shown.
                        _objClass               = SpcfClass.GetType("", _oClass, true);

                        try
                        {
                            // The record is loaded eagerly; any lookup failure is rethrown as a
                            // database exception that carries the id.
                            _result     = mRepository.FindByIdEager<SpcfEntity> (_objClass, _suid);
                        }
                        catch(Exception _ex)
                        {
                            throw new SpcfDatabaseException ("unable to resolve id: " + _id, _ex);
                        }
                    }
                    else
                    {
                        throw new SpcfIllegalArgumentException ("invalid url to resolve: " + url);
                    }
                }
                else
                {
                    // Remotely, the link itself is the address: a GET with no body returns the
                    // record wrapped in an entity result element.
                    SpcfUrl         _aSpcfUrl   = SpcfUrl.CreateInstance (url);
                    ISpcfNode     _aNode      = SpcfNode.CreateInstance (_aSpcfUrl);

                    if (_aNode != null)
                    {
                        SpcfRestClient _aRestClient         = (SpcfRestClient) SpcfRemoteClientManager.CreateInstance (_aNode, SpcfProtocolEnum.HTTP);

                        if (_aRestClient != null)
                        {
                            _aRestClient.Operation  = "GET";
                            String _receivedString;
                            _receivedString = _aRestClient.Send (null);

                            if ((_receivedString != null) && (!_receivedString.Equals ("")))
                            {
                                String  _payload;
                                String _start   = "<SpcfEntityServiceResult operation=\"GET\">";
                                
                                // As in the proxy, the wrapper start tag must match exactly; a
                                // reply without it is refused with its text.
                                if (!_receivedString.Contains (_start))
                                {
                                    throw new SpcfRemoteProxyException ("no entity service result in reply: " + _receivedString);
                                }
                                _payload = SpcfStringUtil.Split (_receivedString, _start)[1];

                                String _end     = "</SpcfEntityServiceResult>";

                                _payload = SpcfStringUtil.Split (_payload, _end)[0];
                                SpcfMemoryStream _payloadStream = new SpcfMemoryStream(SpcfStringUtil.GetBytes(_payload));
                                SpcfReader _reader = SpcfReader.CreateInstance(_payloadStream);
                                SpcfXmlReader   _aReader    = SpcfXmlReader.CreateInstance(new SpcfXmlReaderSettings(),_reader);
                                ISpcfXmlNamespaceResolver   _nsResolver     = SpcfXmlDefaultNamespaceResolver.CreateInstance ();
                                SpcfXmlBinder   _binder             = SpcfXmlBinder.CreateInstance ();

                                // The caller's object resolver is passed on and this resolver
                                // handles nested links, so objects met during recursive fetches
                                // are shared across the whole payload.
                                _binder.ObjectResolver      = objectResolver;
                                _binder.ObjectIdentityResolver = SpcfRestObjectIdentityResolver.Instance;
                                _binder.DataInjector        = SpcfRestXmlDataInjector.CreateInstance ();
                                _result         = (SpcfEntity)_binder.Deserialize (_aReader, this, _nsResolver);
                            }
                        }
                    }
                }
            }
            else
            {
                throw new SpcfIllegalArgumentException ("invalid url to resolve: " + url);
            }

            return (_result);
        }


        /// <summary>
        /// Resolve a URL based on the passed in identity.  The URL is built from the
        /// root context, the package and simple name of the entity's class and the
        /// object id, e.g. security-services/Spcf.Foundations.Security/1/1 for a
        /// Security object with id = 1.
        /// 
        /// This method is mainly used when we handleEvent are need to de-serialize a security containing object
        /// via SpcfXmlBinder where the XML-Payload are set as linkHref = security-services/Spcf.Foundations.Security/1/1.
        /// </summary>
        /// <param name="obj">The entity object from which to derive the identifier</param>
        /// <returns>A URL pointing to the identified object</returns>
        public override string Resolve (object obj)
        {
            SpcfParamValidator.CheckIsNotNull (obj, "obj");
            SpcfStringBuilder _aUrl    = SpcfStringBuilder.CreateInstance ();
            // Links are built only when a root context is set; otherwise an empty string is
            // returned.
            string _context = SpcfRestHrefResolver.RootContext;

            if ((_context != null) && (!_context.Equals ("")))
            {
                try
                {
                    SpcfEntity  _aEntity    = (SpcfEntity)obj;
                    SpcfUniqueId _oid       = _aEntity.Id;

                    if (_oid != null)
                    {
                        string _oidString   = _oid.ToString ();

                        if ((_oidString != null) && (!_oidString.Equals ("")))
                        {
                            SpcfClass _oClass       = SpcfClass.CreateInstance (_aEntity.GetType ());
                            _aUrl.Append (_context);
                            _aUrl.Append ("/");
                            _aUrl.Append (_oClass.PackageName);
                            _aUrl.Append (".");
                            _aUrl.Append (_oClass.SimpleName);
                            // The fixed "/1/" segment keeps the class name third from the end,
                            // which is where Resolve(url, ...) reads it.
                            _aUrl.Append ("/1/");
                            _aUrl.Append (_oidString);
                        }
                    }
                }
                catch(InvalidCastException)
                {
                    // ignored
                }
            }

            return (_aUrl.ToString ());
        }
    }
}
