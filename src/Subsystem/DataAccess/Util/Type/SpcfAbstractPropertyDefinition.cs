namespace Intuit.Spc.Foundations.Subsystem.DataAccess.Util.Type
{
	/// <summary>
	/// A property of an entity type, known by its name.
	/// </summary>
	public abstract class SpcfAbstractPropertyDefinition
	{
		protected SpcfAbstractPropertyDefinition(string name)
		{
			Name = name;
		}
		public virtual string Name { get; }
	}
}
