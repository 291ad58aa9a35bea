namespace Intuit.Spc.Foundations.Portability
{
	/// <summary>
	/// Thrown when an argument is not acceptable.
	/// </summary>
	public class SpcfIllegalArgumentException : SpcfApplicationException
	{
		public SpcfIllegalArgumentException(string message) : base(message)
		{
		}
	}
}
