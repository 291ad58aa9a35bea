namespace Intuit.Spc.Foundations.Component.Factory
{
	/// <summary>
	/// Abstract component factory. Instance is the factory that the application started; it is
	/// null before the start and after Reset.
	/// </summary>
	public abstract class SpcfComponentFactory : ISpcfComponentFactory
	{
		public abstract T GetComponent<T>(string name);
		public static ISpcfComponentFactory Instance { get; set; }
		public static void Reset() => Instance = null;
	}
}
