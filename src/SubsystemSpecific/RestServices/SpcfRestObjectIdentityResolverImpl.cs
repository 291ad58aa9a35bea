using System;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Subsystem.RestServices;
using Intuit.Spc.Foundations.Subsystem.DataAccess.Entity;

namespace Intuit.Spc.Foundations.SubsystemSpecific.RestServices
{
    /// <summary>
    /// Base class implementation of the SPC restful URL identity resolver.  This resolver
    /// is used by the en-/de-coder to identify target objects via their mapped 
    /// SPC Identity to object.
    /// 
    /// @version 1.0
    /// @since   SPC_FND 2.0 BETA 4
    /// </summary>
    public class SpcfRestObjectIdentityResolverImpl : SpcfRestObjectIdentityResolver
    {
        ///<summary>
        ///  Constructor.
        ///  @since   SPC_FND 2.0 BETA 4 
        ///</summary>
        public SpcfRestObjectIdentityResolverImpl () : base ()
        {
        }

        /// <summary>
        /// Resolves the identity of an object.
        /// </summary>
        /// <param name="aObject">The object whose identity is being queried</param>
        /// <returns>The identity of the given object.</returns>
        public override String ResolveIdentity (Object aObject)
        {
            // Null is rejected. Any other non-entity object, or an entity without an id, yields an
            // empty string.
            SpcfParamValidator.CheckIsNotNull (aObject, "aObject");
            String _result  = "";

            try
            {
                SpcfEntity  _aEntity    = (SpcfEntity)aObject;
                SpcfUniqueId _oid       = _aEntity.Id;

                if (_oid != null)
                {
                    _result     = _aEntity.Id.ToString ();
                }
            }
            catch(InvalidCastException)
            {
                // ignored
            }

            return (_result);
        }


    }
}
