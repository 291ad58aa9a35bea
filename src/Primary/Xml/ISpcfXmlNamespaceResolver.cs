namespace Intuit.Spc.Foundations.Primary.Xml
{
	/// <summary>
	/// Maps a class to the namespace URI of its elements, and back from URI and local name.
	/// </summary>
	public interface ISpcfXmlNamespaceResolver
	{
		string ResolveNamespace(System.Type type);
		System.Type ResolveType(string namespaceUri, string localName);
	}
}
