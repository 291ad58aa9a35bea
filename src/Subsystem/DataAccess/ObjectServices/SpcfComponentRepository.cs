/*
 * Saved entities live in one static map keyed by the class's full name and the id, joined by "/".
 * Install must run before any save or find: both go through Store, which throws an application
 * exception while the map is null.
 */
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Subsystem.DataAccess.Entity;

namespace Intuit.Spc.Foundations.Subsystem.DataAccess.ObjectServices
{
	/// <summary>
	/// The repository component: one in-memory store, shared by every instance, that Install sets
	/// up empty and Uninstall drops.
	/// </summary>
	public class SpcfComponentRepository : ISpcfRepository
	{
		private static SpcfHashMap<string, SpcfEntity> sStore;

		public virtual void Install() => sStore = SpcfHashMap<object, object>.CreateInstance<string, SpcfEntity>();
		public virtual void Uninstall() => sStore = null;
		/// <summary>
		/// Looks up with the given type, not T, so the type must be the exact class the entity was
		/// saved under.
		/// </summary>
		public virtual T FindByIdEager<T>(System.Type type, SpcfUniqueId id) where T : SpcfEntity => (T)Store.GetItem(Key(type, id));
		public virtual void Save(SpcfEntity entity)
		{
			SpcfParamValidator.CheckIsNotNull(entity, "entity");
			SpcfParamValidator.CheckIsNotNull(entity.Id, "entity.Id");
			Store.Add(Key(entity.GetType(), entity.Id), entity);
		}
		private static SpcfHashMap<string, SpcfEntity> Store => sStore ?? throw new SpcfApplicationException("the repository is not installed");
		/// <summary>
		/// Example: a Customer in namespace Spcf.Tests.Model with id 4 gets the key
		/// "Spcf.Tests.Model.Customer/4".
		/// </summary>
		private static string Key(System.Type type, SpcfUniqueId id) => type.FullName + "/" + id;
	}
}
