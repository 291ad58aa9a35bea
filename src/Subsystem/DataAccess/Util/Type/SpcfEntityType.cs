namespace Intuit.Spc.Foundations.Subsystem.DataAccess.Util.Type
{
	/// <summary>
	/// The entity type of a class; it replaces any type made before for the same class.
	/// </summary>
	public class SpcfEntityType : SpcfAbstractEntityType
	{
		public SpcfEntityType(System.Type actualType)
		{
			ActualType = actualType;
			sEntityTypes.Add(actualType, this);
		}
		public virtual System.Type ActualType { get; }
	}
}
