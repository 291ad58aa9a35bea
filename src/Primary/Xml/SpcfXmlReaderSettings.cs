/*
 * Holds the handler that SpcfXmlReader.Parse sends events to; it must be set before Parse.
 */
namespace Intuit.Spc.Foundations.Primary.Xml
{
	public class SpcfXmlReaderSettings
	{
		public virtual ISpcfSaxHandler ContentHandler { get; set; }
	}
}
