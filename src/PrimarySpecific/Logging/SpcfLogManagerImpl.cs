/*
 * Reads the boolean "logging.debug" from the "SpcfLogging-1" configuration and stores it in the
 * log manager's static debug flag, overwriting any earlier value.
 */
using Intuit.Spc.Foundations.Primary.Config;
using Intuit.Spc.Foundations.Primary.Logging;

namespace Intuit.Spc.Foundations.PrimarySpecific.Logging
{
	/// <summary>
	/// Applies the logging configuration.
	/// </summary>
	public class SpcfLogManagerImpl
	{
		public static void SetConfiguration(SpcfConfigurationManager manager)
		{
			SpcfLogManager.sDebugEnabled = manager.GetConfiguration("SpcfLogging-1").GetBoolean("logging.debug");
		}
	}
}
