/*
 * Declares the contract for a REST proxy that works on SpcfEntity types. It offers find by class,
 * by unique id or by query parameters, delete by id or by query parameters, and save of one
 * entity, all against a settable target node and protocol.
 */
using Intuit.Spc.Foundations.Component.Proxy;
using Intuit.Spc.Foundations.Component.Proxy.Client;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Portability.Reflect;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Subsystem.DataAccess.Entity;
using Intuit.Spc.Foundations.SubsystemSpecific.RestServices.Client;

namespace Intuit.Spc.Foundations.Subsystem.RestServices.Client
{
	public abstract class SpcfEntityRestProxy : ISpcfRemoteProxy, ISpcfEntityRestProxy
	{
		public abstract SpcfProtocolEnum Protocol { get; }
        public abstract ISpcfNode Node { get; set; }     
        public abstract T Delete<T>(SpcfClass c, SpcfUniqueId id) where T:SpcfEntity;        
        public abstract SpcfList<T> Delete<T>(SpcfClass c, SpcfQueryParameters param) where T:SpcfEntity;        
        public abstract T Save<T>(SpcfEntity entity) where T:SpcfEntity;        
        public abstract SpcfList<T> Find<T>(SpcfClass c) where T:SpcfEntity;        
        public abstract T Find<T>(SpcfClass c, SpcfUniqueId id) where T:SpcfEntity;        
        public abstract SpcfList<T> Find<T>(SpcfClass c, SpcfQueryParameters param) where T:SpcfEntity;
        /// <summary>
        /// Each read of Instance builds a new SpcfEntityRestProxyImpl, so separate reads share no
        /// node or client state; keep one reference while setting Node and calling operations.
        /// </summary>
        public static ISpcfEntityRestProxy Instance => new SpcfEntityRestProxyImpl();
    }
}
