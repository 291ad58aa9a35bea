using Intuit.Spc.Foundations.Subsystem.DataAccess.Util.Collection;

namespace Intuit.Spc.Foundations.Subsystem.DataAccess.Util.Type
{
	/// <summary>
	/// A specialization of entities that is defined at run time, with its own properties.
	/// </summary>
	public class SpcfDynamicEntityType : SpcfAbstractEntityType
	{
		public SpcfDynamicEntityType(string name, string modelName, int modelVersion)
		{
			Name = name;
			ModelName = modelName;
			ModelVersion = modelVersion;
			sDynamicEntityTypes.Add(DynamicKey(name, modelName, modelVersion), this);
		}
		public virtual string Name { get; }
		public virtual string ModelName { get; }
		public virtual int ModelVersion { get; }
		/// <summary>
		/// The properties of this specialization; the caller fills it.
		/// </summary>
		public virtual ISpcfDataList<SpcfDynamicPropertyDefinition> DynamicPropertyDefinitionsClosure { get; } = new SpcfDataList<SpcfDynamicPropertyDefinition>();
	}
}
