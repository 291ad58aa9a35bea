using Intuit.Spc.Foundations.Portability;

namespace Intuit.Spc.Foundations.Primary.Xml
{
	/// <summary>
	/// Thrown for input that is not well-formed XML, or not the XML that was expected.
	/// </summary>
	public class SpcfInvalidXmlException : SpcfApplicationException
	{
		public SpcfInvalidXmlException(string message) : base(message)
		{
		}
	}
}
