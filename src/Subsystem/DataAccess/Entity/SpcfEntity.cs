using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Subsystem.DataAccess.Util.Type;

namespace Intuit.Spc.Foundations.Subsystem.DataAccess.Entity
{
	/// <summary>
	/// Base of the entities. Beside the properties of its class, an entity holds its extensions,
	/// a dynamic specialization and the values of dynamic and custom properties.
	/// </summary>
	public class SpcfEntity
	{
		internal readonly SpcfHashMap<System.Type, SpcfEntity> mExtensions = SpcfHashMap<object, object>.CreateInstance<System.Type, SpcfEntity>();
		private readonly SpcfHashMap<string, object> mProperties = SpcfHashMap<object, object>.CreateInstance<string, object>();
		/// <summary>
		/// The entity that this one extends, when it is an extension.
		/// </summary>
		internal SpcfEntity mExtendedEntity;

		public SpcfEntity()
		{
			EntityInfo = new SpcfEntityInfo(this);
		}
		public virtual SpcfUniqueId Id { get; set; }
		public virtual SpcfEntityInfo EntityInfo { get; }
		/// <summary>
		/// Set through setDynamicSpecialization. It has no getter, so the XML binder leaves it out;
		/// EntityInfo gives it.
		/// </summary>
		public virtual SpcfDynamicEntityType DynamicSpecialization
		{
			set { EntityInfo.DynamicSpecialization = value; }
		}
		public virtual SpcfEntity GetExtension(System.Type type) => mExtensions.GetItem(type);
		/// <summary>
		/// The value of a dynamic or custom property, or null.
		/// </summary>
		public virtual object GetProperty(SpcfAbstractPropertyDefinition definition) => mProperties.GetItem(definition.Name);
		public virtual void SetDynamicProperty(string name, object value) => mProperties.Add(name, value);
		public virtual void SetCustomField(string name, object value) => mProperties.Add(name, value);
	}
}
