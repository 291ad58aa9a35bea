namespace Intuit.Spc.Foundations.Component.Factory
{
	/// <summary>
	/// Makes the components by name.
	/// </summary>
	public interface ISpcfComponentFactory
	{
		T GetComponent<T>(string name);
	}
}
