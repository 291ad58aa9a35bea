namespace Intuit.Spc.Foundations.Primary.Serialization
{
	/// <summary>
	/// Carries data beside the properties of each object that the binder writes and reads.
	/// </summary>
	public interface ISpcfXmlBinderDataInjector
	{
		void InjectedDataFound(object obj, string data, ISpcfObjectResolver resolver);
		string GetInjectedData(object obj, ISpcfObjectResolver resolver);
		void Reset();
	}
}
