using System.Xml;
using Intuit.Spc.Foundations.Portability;

namespace Intuit.Spc.Foundations.Primary.Xml
{
	/// <summary>
	/// Writes XML into a string builder, with no XML declaration. What was written is in the
	/// builder once its element has ended.
	/// </summary>
	public class SpcfXmlWriter
	{
		private readonly XmlWriter mWriter;

		private SpcfXmlWriter(SpcfStringBuilder builder)
		{
			mWriter = XmlWriter.Create(builder.mBuilder, new XmlWriterSettings { ConformanceLevel = ConformanceLevel.Fragment, OmitXmlDeclaration = true });
		}
		public static SpcfXmlWriter CreateInstance(SpcfStringBuilder builder)
		{
			SpcfParamValidator.CheckIsNotNull(builder, "builder");
			return new SpcfXmlWriter(builder);
		}
		/// <summary>
		/// Writes nothing, since no XML declaration is written.
		/// </summary>
		public virtual void WriteStartDocument()
		{
		}
		public virtual void WriteEndDocument() => mWriter.Flush();
		/// <summary>
		/// An element in no namespace.
		/// </summary>
		public virtual void WriteStartElement(string name) => mWriter.WriteStartElement("", name, "");
		public virtual void WriteStartElement(string name, string uri, string prefix) => mWriter.WriteStartElement(prefix, name, uri);
		public virtual void WriteAttributeString(string name, string value) => mWriter.WriteAttributeString(name, value);
		public virtual void WriteAttributeString(string name, string uri, string prefix, string value) => mWriter.WriteAttributeString(prefix, name, uri, value);
		public virtual void WriteString(string text) => mWriter.WriteString(text);
		public virtual void WriteRaw(string text) => mWriter.WriteRaw(text);
		public virtual void WriteEndElement()
		{
			mWriter.WriteEndElement();
			mWriter.Flush();
		}
	}
}
