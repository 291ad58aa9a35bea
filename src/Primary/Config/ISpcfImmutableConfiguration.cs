namespace Intuit.Spc.Foundations.Primary.Config
{
	/// <summary>
	/// One named configuration, read only.
	/// </summary>
	public interface ISpcfImmutableConfiguration
	{
		bool GetBoolean(string key);
	}
}
