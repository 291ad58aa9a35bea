/*
 * Splits an XML collection document into one standalone XML string per direct child of its root
 * element. SplitXmlCollection runs a SAX-style parse with SpcfRestUtilSaxHandler, which tracks
 * element depth in mLevel. The root is dropped, each top-level child opens a fresh buffer and
 * writer, and nested elements, attributes and text go into that writer. Closing the child stores
 * the finished document. The handler holds this parse state, so a new one is made per call.
 */
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Portability.Io;
using Intuit.Spc.Foundations.Primary.Xml;

namespace Intuit.Spc.Foundations.Subsystem.RestServices
{
	public class SpcfRestUtil
	{
		public static SpcfList<string> SplitXmlCollection(SpcfStream xmlStream)
		{
			SpcfReader reader = SpcfReader.CreateInstance(xmlStream);
			SpcfXmlReader xmlReader = SpcfXmlReader.CreateInstance();

            SpcfRestUtilSaxHandler spcfRestUtilSaxHandler = new SpcfRestUtilSaxHandler();
			xmlReader.Settings.ContentHandler = spcfRestUtilSaxHandler;
			xmlReader.Parse(reader);

			return spcfRestUtilSaxHandler.XmlCollection;
        }

        internal class SpcfRestUtilSaxHandler : ISpcfSaxHandler
		{
			internal SpcfRestUtilSaxHandler()
			{
				mXmlCollection = SpcfArrayList<object>.CreateInstance<string>();
				mLevel = 0;
			}
			private int mLevel;
			private SpcfStringBuilder mBuffer;
			private SpcfXmlWriter mWriter;
			private SpcfArrayList<string> mXmlCollection;
			private bool mWriteRaw = false;
			public virtual void StartDocument()
			{
			}
			public virtual void EndDocument()
			{
			}
			public virtual void StartElement(string uri, string name, string qName, SpcfList<SpcfXmlAttribute> attributes)
			{
				// Depth 0 is the collection root; it is only counted and never written, so its tag
				// and attributes appear in no result.
				if (mLevel == 0)
				{
					mLevel++;
					return;
				}
				// Depth 1 means a direct child of the root begins, so a new buffer and writer
				// start a separate document for it.
				if (mLevel == 1)
				{
					mBuffer = SpcfFactory.Instance.CreateStringBuilder();
					mWriter = SpcfXmlWriter.CreateInstance(mBuffer);
					mWriter.WriteStartDocument();
				}
				mLevel++;
				// nsDefinition names the xmlns attribute that declares this element's own prefix;
				// the attribute loop skips it, because that prefix and URI already go to
				// WriteStartElement.
				string nsDefinition = "";
				if (uri.Length == 0)
				{
					if (!name.Equals(qName))
					{
						throw new SpcfApplicationException("qName != name");
					}
					mWriter.WriteStartElement(name);
				}
				else
				{
					string elementPrefix = "";
					// The prefix is what comes before ':' and the local name. For qName "ns:item"
					// and name "item" the index is 3 and the prefix is "ns"; an unprefixed name
					// gives index 0 and an empty prefix.
					int index = qName.LastIndexOf(name);
					if (index > 0)
					{
						elementPrefix = qName.Substring(0, index - 1);
					}
					if (uri != null && !uri.Equals("") && elementPrefix != null && !elementPrefix.Equals(""))
					{
						nsDefinition = "xmlns:" + elementPrefix;
					}
					mWriter.WriteStartElement(name, uri, elementPrefix);
				}
				if (attributes != null)
				{ // Write attributes;
					for (int i = 0; i < attributes.Size; i++)
					{
						SpcfXmlAttribute attribute = attributes.GetItem(i);
						if (attribute.NamespaceUri.Length == 0)
						{
							if (!attribute.Name.Equals(attribute.QualifiedName))
							{
								throw new SpcfApplicationException("qName != name");
							}
							if (!attribute.Name.Equals(nsDefinition))
							{
								mWriter.WriteAttributeString(attribute.Name, attribute.Value);
							}
						}
						else
						{
							if (attribute.Name.Equals(attribute.QualifiedName))
							{
								mWriter.WriteAttributeString(attribute.Name, attribute.Value);
							}
							else
							{
								string attributePrefix = "";
								int index = attribute.QualifiedName.LastIndexOf(attribute.Name);
								if (index > 0)
								{
									attributePrefix = attribute.QualifiedName.Substring(0, index - 1);
								}
								mWriter.WriteAttributeString(attribute.Name, attribute.NamespaceUri, attributePrefix, attribute.Value);
							}
						}
					}
				}
			}
			public virtual void EndElement(string uri, string name, string qName)
			{
				mLevel--;

				// Closing the root brings the depth back to 0; no writer was opened for it, so
				// nothing is closed.
				if (mLevel == 0)
				{
					return;
				}
				mWriter.WriteEndElement();
				// Depth 1 after the close means a top-level child just ended, so its document is
				// finished and stored in order. The writer is then dropped until the next child.
				if (mLevel == 1)
				{
					mWriter.WriteEndDocument();
					mXmlCollection.Add(mBuffer.ToString());
					mWriter = null;
					mBuffer = null;
				}
			}
			public virtual void ElementValue(string val)
			{
				// mWriteRaw is false: the parser delivers text unescaped, so it is escaped again here.
				if (mWriteRaw)
				{
					mWriter.WriteRaw(val);
				}
				else
				{
					mWriter.WriteString(val);
				}
			}
			public virtual void ProcessingInstruction(string target, string data)
			{
			}
			internal virtual SpcfList<string> XmlCollection => mXmlCollection;
        }
	}
}
