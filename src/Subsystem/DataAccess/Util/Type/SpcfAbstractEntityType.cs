using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Subsystem.DataAccess.Util.Collection;

namespace Intuit.Spc.Foundations.Subsystem.DataAccess.Util.Type
{
	/// <summary>
	/// The type of an entity. Every type made is registered, so that it can be looked up again:
	/// an entity type by its class, a dynamic entity type by its name, model and version.
	/// </summary>
	public abstract class SpcfAbstractEntityType
	{
		internal static readonly SpcfHashMap<System.Type, SpcfEntityType> sEntityTypes = SpcfHashMap<object, object>.CreateInstance<System.Type, SpcfEntityType>();
		internal static readonly SpcfHashMap<string, SpcfDynamicEntityType> sDynamicEntityTypes = SpcfHashMap<object, object>.CreateInstance<string, SpcfDynamicEntityType>();

		/// <summary>
		/// The types that extend this one; the caller fills it.
		/// </summary>
		public virtual ISpcfDataList<SpcfEntityType> ExtendingTypesClosure { get; } = new SpcfDataList<SpcfEntityType>();
		/// <summary>
		/// The custom properties of this type; the caller fills it.
		/// </summary>
		public virtual ISpcfDataList<SpcfDynamicPropertyDefinition> CustomizingPropertyDefinitionsClosure { get; } = new SpcfDataList<SpcfDynamicPropertyDefinition>();

		/// <summary>
		/// The dynamic entity type made with these values, or null.
		/// </summary>
		public static SpcfDynamicEntityType GetDynamicEntityType(string name, string modelName, int modelVersion) => sDynamicEntityTypes.GetItem(DynamicKey(name, modelName, modelVersion));

		internal static string DynamicKey(string name, string modelName, int modelVersion) => name + "/" + modelName + "/" + modelVersion;
	}
}
