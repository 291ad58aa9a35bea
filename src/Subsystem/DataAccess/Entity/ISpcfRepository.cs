using Intuit.Spc.Foundations.Portability;

namespace Intuit.Spc.Foundations.Subsystem.DataAccess.Entity
{
	/// <summary>
	/// Where entities are kept.
	/// </summary>
	public interface ISpcfRepository
	{
		/// <summary>
		/// The entity of that class and id, or null.
		/// </summary>
		T FindByIdEager<T>(System.Type type, SpcfUniqueId id) where T : SpcfEntity;
		void Save(SpcfEntity entity);
	}
}
