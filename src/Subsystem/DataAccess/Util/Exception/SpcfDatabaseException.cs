using Intuit.Spc.Foundations.Portability;

namespace Intuit.Spc.Foundations.Subsystem.DataAccess.Util.Exception
{
	/// <summary>
	/// Thrown when stored data cannot be reached.
	/// </summary>
	public class SpcfDatabaseException : SpcfApplicationException
	{
		public SpcfDatabaseException(string message, System.Exception inner) : base(message, inner)
		{
		}
	}
}
