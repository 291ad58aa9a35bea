namespace Intuit.Spc.Foundations.Portability
{
	/// <summary>
	/// Base of the framework's own exceptions.
	/// </summary>
	public class SpcfApplicationException : System.Exception
	{
		public SpcfApplicationException(string message) : base(message)
		{
		}
		public SpcfApplicationException(string message, System.Exception inner) : base(message, inner)
		{
		}
	}
}
