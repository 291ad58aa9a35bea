namespace Intuit.Spc.Foundations.Subsystem.DataAccess.Util.Type
{
	/// <summary>
	/// A property that is defined at run time rather than by the entity's class.
	/// </summary>
	public class SpcfDynamicPropertyDefinition : SpcfAbstractPropertyDefinition
	{
		public SpcfDynamicPropertyDefinition(string name) : base(name)
		{
		}
	}
}
