using System;

namespace Intuit.Spc.Foundations.Primary.Logging
{
	/// <summary>
	/// Writes one line a message on standard error, with its level and class.
	/// </summary>
	public class SpcfLogger
	{
		private readonly Type mType;

		internal SpcfLogger(Type type)
		{
			mType = type;
		}
		public virtual void Info(string message) => Console.Error.WriteLine("INFO  " + mType.FullName + ": " + message);
		public virtual void Debug(string message)
		{
			if (SpcfLogManager.sDebugEnabled)
			{
				Console.Error.WriteLine("DEBUG " + mType.FullName + ": " + message);
			}
		}
	}
}
