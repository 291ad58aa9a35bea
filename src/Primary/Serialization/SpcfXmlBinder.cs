/*
 * Binds objects to XML and back by reflection. Serialize may reset the data injector, then
 * WriteObject recurses over the object: simple values become text, and each bound, non-null
 * property becomes a child holding text, a link attribute or a nested object element, followed by
 * any injected data. Deserialize reads the root element, and ReadObject rebuilds the object from
 * its type's parameterless constructor, filling properties through ReadValue. The DataInjector,
 * ObjectResolver and ObjectIdentityResolver properties are shared by both directions and must be
 * set before the call that needs them.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Reflect;
using Intuit.Spc.Foundations.Primary.Xml;

namespace Intuit.Spc.Foundations.Primary.Serialization
{
	/// <summary>
	/// Binds objects to XML and back. An object is one element named after its class, in the
	/// namespace that the namespace resolver gives for it. A simple value is the element's text;
	/// any other object has one child element per public read-write property that is not null.
	/// A property whose value the link resolver gives a link for is an empty element with a
	/// linkHref attribute. The data injector's data follows the properties in Spcf:InjectedData.
	/// </summary>
	public class SpcfXmlBinder
	{
		private const string InjectedDataUri = "Spcf";
		private const string InjectedDataName = "InjectedData";
		private const string LinkAttribute = "linkHref";

		public static SpcfXmlBinder CreateInstance() => new SpcfXmlBinder();
		public virtual ISpcfXmlBinderDataInjector DataInjector { get; set; }
		public virtual ISpcfObjectResolver ObjectResolver { get; set; }
		public virtual ISpcfObjectIdentityResolver ObjectIdentityResolver { get; set; }

		/// <summary>
		/// With newMessage true, the data injector is reset first, since a new message starts.
		/// </summary>
		public virtual void Serialize(SpcfXmlWriter writer, object obj, ISpcfLinkResolver linkResolver, ISpcfXmlNamespaceResolver namespaceResolver, bool newMessage)
		{
			SpcfParamValidator.CheckIsNotNull(obj, "obj");
			// The reset happens once per call, since the recursion goes through WriteObject and
			// not through Serialize.
			if (newMessage && DataInjector != null)
			{
				DataInjector.Reset();
			}
			WriteObject(writer, obj, linkResolver, namespaceResolver);
		}

		public virtual object Deserialize(SpcfXmlReader reader, ISpcfLinkResolver linkResolver, ISpcfXmlNamespaceResolver namespaceResolver)
		{
			SpcfParamValidator.CheckIsNotNull(reader, "reader");
			return ReadObject(reader.ReadRoot(), linkResolver, namespaceResolver);
		}

		private void WriteObject(SpcfXmlWriter writer, object obj, ISpcfLinkResolver linkResolver, ISpcfXmlNamespaceResolver namespaceResolver)
		{
			Type type = obj.GetType();
			string uri = namespaceResolver.ResolveNamespace(type);
			// Property elements below reuse this uri, the parent's namespace, not the namespace of
			// each value's own class.
			writer.WriteStartElement(type.Name, uri, "");
			if (IsSimple(type))
			{
				writer.WriteString(ToText(obj));
			}
			else
			{
				foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
				{
					// A property without a public getter and setter, or with an index, counts as
					// null, so it never appears in the XML.
					object value = IsBound(property) ? property.GetValue(obj) : null;
					if (value == null)
					{
						continue;
					}
					bool simple = IsSimple(value.GetType());
					// A link is asked for only for non-simple values; a null or "" answer falls
					// back to nesting the whole object.
					string href = simple || linkResolver == null ? "" : linkResolver.Resolve(value);
					writer.WriteStartElement(property.Name, uri, "");
					if (simple)
					{
						writer.WriteString(ToText(value));
					}
					else if (!string.IsNullOrEmpty(href))
					{
						writer.WriteAttributeString(LinkAttribute, href);
					}
					else
					{
						// The property element wraps an element named after the value's runtime
						// class, which ReadValue finds as the first child.
						WriteObject(writer, value, linkResolver, namespaceResolver);
					}
					writer.WriteEndElement();
				}
				string injectedData = DataInjector == null ? "" : DataInjector.GetInjectedData(obj, ObjectResolver);
				if (!string.IsNullOrEmpty(injectedData))
				{
					writer.WriteStartElement(InjectedDataName, InjectedDataUri, InjectedDataUri);
					// The text goes out unescaped, so the injected data must itself be well-formed
					// XML.
					writer.WriteRaw(injectedData);
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}

		private object ReadObject(XElement element, ISpcfLinkResolver linkResolver, ISpcfXmlNamespaceResolver namespaceResolver)
		{
			Type type = namespaceResolver.ResolveType(element.Name.NamespaceName, element.Name.LocalName);
			if (IsSimple(type))
			{
				return FromText(element.Value, type);
			}
			// Activator.CreateInstance needs a public parameterless constructor, or it throws.
			object obj = Activator.CreateInstance(type);
			XElement injectedData = null;
			foreach (XElement child in element.Elements())
			{
				if (child.Name == XName.Get(InjectedDataName, InjectedDataUri))
				{
					injectedData = child;
					continue;
				}
				PropertyInfo property = type.GetProperty(child.Name.LocalName, BindingFlags.Public | BindingFlags.Instance);
				if (property == null || !IsBound(property))
				{
					// One unknown or unbound child element fails the whole read.
					throw new SpcfInvalidXmlException("no property " + child.Name.LocalName + " in " + type.FullName);
				}
				property.SetValue(obj, ReadValue(child, property.PropertyType, linkResolver, namespaceResolver));
			}
			// One object per identity: an object that the object resolver already holds is
			// returned in place of the copy just read.
			string id = ObjectIdentityResolver == null || ObjectResolver == null ? "" : ObjectIdentityResolver.ResolveIdentity(obj);
			// When the identity is already held, the copy just read is dropped, and its injected
			// data never reaches the injector.
			if (!string.IsNullOrEmpty(id) && ObjectResolver.IdentityHasObject(id))
			{
				return ObjectResolver.ResolveIdentity(id, SpcfClass.CreateInstance(type), null);
			}
			if (injectedData != null && DataInjector != null)
			{
				DataInjector.InjectedDataFound(obj, injectedData.ToString(SaveOptions.DisableFormatting), ObjectResolver);
			}
			return obj;
		}

		private object ReadValue(XElement element, Type type, ISpcfLinkResolver linkResolver, ISpcfXmlNamespaceResolver namespaceResolver)
		{
			XAttribute href = element.Attribute(LinkAttribute);
			XElement child = element.Elements().FirstOrDefault();
			// A linkHref with no link resolver is ignored, and the element is read as a nested
			// object or text.
			if (href != null && linkResolver != null)
			{
				return linkResolver.Resolve(href.Value, ObjectResolver);
			}
			return child != null ? ReadObject(child, linkResolver, namespaceResolver) : FromText(element.Value, type);
		}

		private static bool IsBound(PropertyInfo property) => property.GetGetMethod() != null && property.GetSetMethod() != null && property.GetIndexParameters().Length == 0;

		private static bool IsSimple(Type type)
		{
			type = Nullable.GetUnderlyingType(type) ?? type;
			// Nullable types are unwrapped first, so int? counts as simple like int; SpcfUniqueId
			// is written through its ToString text.
			return type == typeof(string) || type.IsPrimitive || type.IsEnum || type == typeof(decimal) || type == typeof(SpcfUniqueId);
		}

		/// <summary>
		/// The invariant culture makes 1.5 always "1.5", matching how FromText parses it back.
		/// </summary>
		private static string ToText(object value) => Convert.ToString(value, CultureInfo.InvariantCulture);

		private static object FromText(string text, Type type)
		{
			type = Nullable.GetUnderlyingType(type) ?? type;
			if (type == typeof(string) || type == typeof(object))
			{
				// A property typed object gets the raw element text, with no conversion.
				return text;
			}
			if (type == typeof(SpcfUniqueId))
			{
				return SpcfUniqueId.CreateInstance(text);
			}
			// An enum is parsed from its member name, as Convert.ToString wrote it.
			return type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}
	}
}
