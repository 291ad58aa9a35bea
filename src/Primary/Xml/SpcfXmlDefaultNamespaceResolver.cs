using Intuit.Spc.Foundations.Portability.Reflect;

namespace Intuit.Spc.Foundations.Primary.Xml
{
	/// <summary>
	/// The namespace URI of a class is its CLR namespace.
	/// </summary>
	public class SpcfXmlDefaultNamespaceResolver : ISpcfXmlNamespaceResolver
	{
		public static ISpcfXmlNamespaceResolver CreateInstance() => new SpcfXmlDefaultNamespaceResolver();
		public virtual string ResolveNamespace(System.Type type) => type.Namespace;
		public virtual System.Type ResolveType(string namespaceUri, string localName) => SpcfClass.GetType(namespaceUri, localName, true);
	}
}
