using Intuit.Spc.Foundations.Subsystem.DataAccess.Entity;
using Intuit.Spc.Foundations.Subsystem.DataAccess.Util.Type;

namespace Intuit.Spc.Foundations.Subsystem.DataAccess
{
	/// <summary>
	/// What an entity's types say of it.
	/// </summary>
	public class SpcfEntityInfo
	{
		private readonly SpcfEntity mEntity;

		internal SpcfEntityInfo(SpcfEntity entity)
		{
			mEntity = entity;
		}
		/// <summary>
		/// The entity type made for the entity's class, or null.
		/// </summary>
		public virtual SpcfEntityType InstanceDefinition => SpcfAbstractEntityType.sEntityTypes.GetItem(mEntity.GetType());
		public virtual SpcfDynamicEntityType DynamicSpecialization { get; internal set; }
		public virtual bool HasDynamicSpecialization() => DynamicSpecialization != null;
	}
}
