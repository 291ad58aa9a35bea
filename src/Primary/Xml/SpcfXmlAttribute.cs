/*
 * One attribute that SpcfXmlReader reports to a SAX handler; the namespace URI is empty for an
 * unprefixed attribute.
 */
namespace Intuit.Spc.Foundations.Primary.Xml
{
	public class SpcfXmlAttribute
	{
		internal SpcfXmlAttribute(string name, string qualifiedName, string namespaceUri, string value)
		{
			Name = name;
			QualifiedName = qualifiedName;
			NamespaceUri = namespaceUri;
			Value = value;
		}
		/// <summary>
		/// The local name.
		/// </summary>
		public virtual string Name { get; }
		public virtual string QualifiedName { get; }
		public virtual string NamespaceUri { get; }
		public virtual string Value { get; }
	}
}
