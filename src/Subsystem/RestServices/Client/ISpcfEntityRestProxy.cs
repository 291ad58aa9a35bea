using Intuit.Spc.Foundations.Component.Proxy;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Portability.Reflect;
using Intuit.Spc.Foundations.Subsystem.DataAccess;
using Intuit.Spc.Foundations.Subsystem.DataAccess.Entity;
using Intuit.Spc.Foundations.SubsystemSpecific.RestServices;
using Intuit.Spc.Foundations.SubsystemSpecific.RestServices.Client;


namespace Intuit.Spc.Foundations.Subsystem.RestServices.Client {

  /// <summary>
  /// Proxy facade to services.
  /// </summary>
  public interface ISpcfEntityRestProxy {

    /// <summary>
    /// Save entity.
    /// </summary>
    /// <returns> persisted entity instance </returns> 
    T Save<T>(SpcfEntity entity) where T : SpcfEntity;

    /// <summary>
    /// Delete entity instance by assigned id
    /// </summary>
    /// <returns> Deleted entity instance. </returns>
    T Delete<T>(SpcfClass c, SpcfUniqueId id) where T : SpcfEntity;

    /// <summary>
    ///  Conditional delete entity instances by class.
    /// </summary>
    /// <returns> Conditional list of deleted entity instances </returns>
    SpcfList<T> Delete<T>(SpcfClass c, SpcfQueryParameters param) where T : SpcfEntity;

    /// <summary>
    ///  Find entity instance by id/gid.
    /// </summary>
    /// <returns> Found entity instance. </returns>
    T Find<T>(SpcfClass c, SpcfUniqueId id) where T : SpcfEntity;

    /// <summary>
    ///  Find entity instances by class.
    /// </summary>
    /// <returns> All instances of the specified class. </returns>
    SpcfList<T> Find<T>(SpcfClass c) where T : SpcfEntity;

    /// <summary>
    ///  Conditional find entity instances by class.
    /// </summary>
    /// <returns> Conditional list of instances. </returns>
    SpcfList<T> Find<T>(SpcfClass c, SpcfQueryParameters param) where T : SpcfEntity;

    /// <summary>
    /// Get node information associated with this Proxy
    /// </summary>
    ISpcfNode Node
    {
        // This is the node that calls made through this proxy are addressed to.
        get;
        set;
    }

  }
}
