namespace Intuit.Spc.Foundations.Subsystem.DataAccess.Entity
{
	/// <summary>
	/// Links an entity and its extensions.
	/// </summary>
	public class EntityHelper
	{
		public static void SetExtendedEntity(SpcfEntity extension, SpcfEntity entity) => extension.mExtendedEntity = entity;
		/// <summary>
		/// An entity holds one extension per class; a later one of the same class replaces it.
		/// </summary>
		public static void SetExtension(SpcfEntity entity, SpcfEntity extension) => entity.mExtensions.Add(extension.GetType(), extension);
	}
}
