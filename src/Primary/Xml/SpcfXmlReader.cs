/*
 * Parses XML in two ways. Parse walks the document and calls the settings' handler with
 * StartDocument, element, text and processing-instruction events, then EndDocument. ReadRoot loads
 * the reader given at creation into an XElement in one step. Both open an XmlReader that skips
 * whitespace and turn an XmlException into SpcfInvalidXmlException. The parameterless
 * CreateInstance has no reader of its own, so ReadRoot needs the two-argument factory.
 */
using System.Xml;
using System.Xml.Linq;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Portability.Io;

namespace Intuit.Spc.Foundations.Primary.Xml
{
	/// <summary>
	/// A namespace-aware XML parser that reports what it reads to the settings' content handler.
	/// Namespace declarations are not reported as attributes, and whitespace-only text is skipped.
	/// </summary>
	public class SpcfXmlReader
	{
		/// <summary>
		/// Attributes in this namespace are xmlns declarations, which are left out of the attribute
		/// list.
		/// </summary>
		private const string XmlnsUri = "http://www.w3.org/2000/xmlns/";
		private readonly SpcfReader mReader;

		private SpcfXmlReader(SpcfXmlReaderSettings settings, SpcfReader reader)
		{
			Settings = settings;
			mReader = reader;
		}
		public static SpcfXmlReader CreateInstance() => new SpcfXmlReader(new SpcfXmlReaderSettings(), null);
		public static SpcfXmlReader CreateInstance(SpcfXmlReaderSettings settings, SpcfReader reader) => new SpcfXmlReader(settings, reader);
		public virtual SpcfXmlReaderSettings Settings { get; }

		public virtual void Parse(SpcfReader reader)
		{
			ISpcfSaxHandler handler = Settings.ContentHandler;
			try
			{
				using (XmlReader xml = Open(reader))
				{
					handler.StartDocument();
					while (xml.Read())
					{
						switch (xml.NodeType)
						{
							case XmlNodeType.Element:
								string uri = xml.NamespaceURI, name = xml.LocalName, qName = xml.Name;
								// Names and IsEmptyElement are read before moving onto the
								// attributes, since on an attribute node they describe the
								// attribute instead.
								bool empty = xml.IsEmptyElement;
								SpcfArrayList<SpcfXmlAttribute> attributes = SpcfArrayList<object>.CreateInstance<SpcfXmlAttribute>();
								while (xml.MoveToNextAttribute())
								{
									if (xml.NamespaceURI != XmlnsUri)
									{
										attributes.Add(new SpcfXmlAttribute(xml.LocalName, xml.Name, xml.NamespaceURI, xml.Value));
									}
								}
								handler.StartElement(uri, name, qName, attributes);
								// An empty element such as <a/> produces no EndElement node, so
								// the matching event is sent here.
								if (empty)
								{
									handler.EndElement(uri, name, qName);
								}
								break;
							case XmlNodeType.EndElement:
								handler.EndElement(xml.NamespaceURI, xml.LocalName, xml.Name);
								break;
							// Text and CDATA both reach the handler as ElementValue; a text run
							// may still arrive in several calls if CDATA breaks it up.
							case XmlNodeType.Text:
							case XmlNodeType.CDATA:
								handler.ElementValue(xml.Value);
								break;
							case XmlNodeType.ProcessingInstruction:
								handler.ProcessingInstruction(xml.Name, xml.Value);
								break;
						}
					}
					// EndDocument is reached only when the whole input parses; after an
					// XmlException the handler gets no EndDocument.
					handler.EndDocument();
				}
			}
			catch (XmlException e)
			{
				// Only the message is kept; the XmlException is not passed on as an inner
				// exception.
				throw new SpcfInvalidXmlException(e.Message);
			}
		}

		/// <summary>
		/// Reads the whole document that this reader was made for, for the XML binder.
		/// </summary>
		internal XElement ReadRoot()
		{
			try
			{
				using (XmlReader xml = Open(mReader))
				{
					return XElement.Load(xml);
				}
			}
			catch (XmlException e)
			{
				throw new SpcfInvalidXmlException(e.Message);
			}
		}

		/// <summary>
		/// XmlReader leaves a TextReader open by default, so disposing it here does not close the
		/// SpcfReader's reader.
		/// </summary>
		private static XmlReader Open(SpcfReader reader) => XmlReader.Create(reader.TextReader, new XmlReaderSettings { IgnoreWhitespace = true });
	}
}
