namespace Intuit.Spc.Foundations.Primary.Logging
{
	/// <summary>
	/// Gives the loggers.
	/// </summary>
	public class SpcfLogManager
	{
		/// <summary>
		/// Whether debug lines are written; the logging configuration sets it.
		/// </summary>
		internal static bool sDebugEnabled;

		public static SpcfLogger GetLogger(System.Type type) => new SpcfLogger(type);
	}
}
