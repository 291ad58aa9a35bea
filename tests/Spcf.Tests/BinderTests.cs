/*
 * Tests the XML binder by writing objects to a string and reading them back, with or without the
 * REST data injector and a link resolver. Write and Read build a new binder on each call.
 * DynamicCustomer builds a customer whose extension, dynamic specialization and property values go
 * beyond its class properties, and its types register themselves in static registries that every
 * test sees. AssertDynamicData checks that all of that data came through.
 */
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Io;
using Intuit.Spc.Foundations.Primary.Serialization;
using Intuit.Spc.Foundations.Primary.Xml;
using Intuit.Spc.Foundations.Subsystem.DataAccess.Entity;
using Intuit.Spc.Foundations.Subsystem.DataAccess.Util.Type;
using Intuit.Spc.Foundations.Subsystem.RestServices;
using Spcf.Tests.Model;
using Xunit;

namespace Spcf.Tests
{
	public class BinderTests
	{
		/// <summary>
		/// Serializes into a string builder through a default namespace resolver. newMessage goes
		/// to the binder unchanged; the injection test passes false to continue a message.
		/// </summary>
		internal static string Write(object obj, ISpcfXmlBinderDataInjector injector, ISpcfLinkResolver linkResolver = null, bool newMessage = true)
		{
			SpcfStringBuilder builder = SpcfStringBuilder.CreateInstance();
			SpcfXmlBinder binder = SpcfXmlBinder.CreateInstance();
			binder.DataInjector = injector;
			binder.Serialize(SpcfXmlWriter.CreateInstance(builder), obj, linkResolver, SpcfXmlDefaultNamespaceResolver.CreateInstance(), newMessage);
			return builder.ToString();
		}

		/// <summary>
		/// Turns the string into bytes in a memory stream so the binder reads it like any other
		/// input. The type of the returned root object comes from the XML.
		/// </summary>
		internal static object Read(string xml, ISpcfXmlBinderDataInjector injector, ISpcfLinkResolver linkResolver = null)
		{
			SpcfReader reader = SpcfReader.CreateInstance(new SpcfMemoryStream(SpcfStringUtil.GetBytes(xml)));
			SpcfXmlBinder binder = SpcfXmlBinder.CreateInstance();
			binder.DataInjector = injector;
			return binder.Deserialize(SpcfXmlReader.CreateInstance(new SpcfXmlReaderSettings(), reader), linkResolver, SpcfXmlDefaultNamespaceResolver.CreateInstance());
		}

		/// <summary>
		/// A customer with an extension, a dynamic specialization with its property "Tier" and a
		/// custom field "Color", as the types made here define them.
		/// </summary>
		internal static Customer DynamicCustomer(string name, out SpcfDynamicPropertyDefinition tier, out SpcfDynamicPropertyDefinition color)
		{
			// Each type registers itself on construction, so the Customer class and the
			// Premium/Sales/2 dynamic type can be looked up again. The closures list the extension
			// type and the two property definitions that this customer uses.
			SpcfEntityType customerType = new SpcfEntityType(typeof(Customer));
			customerType.ExtendingTypesClosure.Add(new SpcfEntityType(typeof(CustomerExtension)));
			color = new SpcfDynamicPropertyDefinition("Color");
			customerType.CustomizingPropertyDefinitionsClosure.Add(color);
			SpcfDynamicEntityType premium = new SpcfDynamicEntityType("Premium", "Sales", 2);
			tier = new SpcfDynamicPropertyDefinition("Tier");
			premium.DynamicPropertyDefinitionsClosure.Add(tier);

			Customer customer = new Customer { Name = name, Rank = 3, Address = new Address { City = "Reno" } };
			// The extension is keyed by its class, CustomerExtension, which is how
			// AssertDynamicData gets it back.
			EntityHelper.SetExtension(customer, new CustomerExtension { Note = "vip" });
			// Lands in EntityInfo, because this property has only a setter.
			customer.DynamicSpecialization = premium;
			// Dynamic and custom values share one name-keyed map, and GetProperty reads it with
			// the definition's name.
			customer.SetDynamicProperty("Tier", "Gold");
			customer.SetCustomField("Color", "Blue");
			return customer;
		}

		/// <summary>
		/// GetProperty matches by name, so the definitions passed in only need the names "Tier" and
		/// "Color".
		/// </summary>
		internal static void AssertDynamicData(Customer found, SpcfDynamicPropertyDefinition tier, SpcfDynamicPropertyDefinition color)
		{
			Assert.Equal("vip", ((CustomerExtension)found.GetExtension(typeof(CustomerExtension))).Note);
			Assert.Equal("Premium", found.EntityInfo.DynamicSpecialization.Name);
			Assert.Equal("Gold", found.GetProperty(tier));
			Assert.Equal("Blue", found.GetProperty(color));
		}

		[Fact]
		public void EntityWithDynamicDataRoundTrips()
		{
			Customer customer = DynamicCustomer("Ann", out SpcfDynamicPropertyDefinition tier, out SpcfDynamicPropertyDefinition color);
			// DynamicCustomer leaves Id unset, and the round trip checks the Id, so it is set
			// here.
			customer.Id = SpcfUniqueId.CreateInstance("7");

			string xml = Write(customer, SpcfRestXmlDataInjector.CreateInstance());
			Customer found = (Customer)Read(xml, SpcfRestXmlDataInjector.CreateInstance());

			Assert.Equal("7", found.Id.ToString());
			Assert.Equal("Ann", found.Name);
			Assert.Equal(3, found.Rank);
			Assert.Equal("Reno", found.Address.City);
			AssertDynamicData(found, tier, color);
		}

		[Fact]
		public void BareSimpleValueRoundTrips()
		{
			string xml = Write("Gold", null);

			// A bare string is written as a String element in the System namespace, with no
			// wrapper.
			Assert.Equal("<String xmlns=\"System\">Gold</String>", xml);
			Assert.Equal("Gold", Read(xml, null));
		}

		/// <summary>
		/// Gives "links/1" for any CustomerExtension and an empty string for anything else. On
		/// reading it records the href and returns a new extension, which shows the value came from
		/// the resolver and not from the XML.
		/// </summary>
		private class LinkResolver : ISpcfLinkResolver
		{
			internal string Resolved;
			public string Resolve(object obj) => obj is CustomerExtension ? "links/1" : "";
			public object Resolve(string href, ISpcfObjectResolver factory)
			{
				Resolved = href;
				return new CustomerExtension { Note = "from link" };
			}
			public object Resolve(string href) => Resolve(href, null);
		}

		[Fact]
		public void LinkedObjectIsWrittenAsLinkAndReadThroughResolver()
		{
			LinkResolver links = new LinkResolver();

			string xml = Write(new Holder { Extension = new CustomerExtension { Note = "x" } }, null, links);
			Holder found = (Holder)Read(xml, null, links);

			// Note "x" is never written: the extension is an empty element that carries only its
			// link.
			Assert.Contains("<Extension linkHref=\"links/1\" />", xml);
			Assert.Equal("links/1", links.Resolved);
			Assert.Equal("from link", found.Extension.Note);
		}

		[Fact]
		public void InjectedDataIsWrittenOncePerMessageUntilReset()
		{
			Customer customer = DynamicCustomer("Ann", out _, out _);
			ISpcfXmlBinderDataInjector injector = SpcfRestXmlDataInjector.CreateInstance();

			Assert.Contains("Spcf:InjectedData", Write(customer, injector));
			// With newMessage false, the same injector leaves out the injected block. Passing true
			// again brings the block back.
			Assert.DoesNotContain("Spcf:InjectedData", Write(customer, injector, null, false));
			Assert.Contains("Spcf:InjectedData", Write(customer, injector, null, true));
		}

		[Fact]
		public void UnknownDynamicTypeIsRefused()
		{
			// The specialization names a type, model and version that no constructor registered.
			string xml = "<Spcf:InjectedData xmlns:Spcf=\"Spcf\"><Spcf:SpecializedAttributes xmlns:Spcf=\"Spcf\" DynamicEntityType=\"Nobody\" DynamicEntityModel=\"None\" DynamicEntityVersion=\"1\"></Spcf:SpecializedAttributes></Spcf:InjectedData>";

			Assert.Throws<SpcfApplicationException>(() => SpcfRestXmlDataInjector.CreateInstance().InjectedDataFound(new Customer(), xml, null));
		}

		[Fact]
		public void IdentityIsTheEntityIdOrEmpty()
		{
			// An entity's identity is its id as a string. An entity without an id and a non-entity
			// both give an empty string, and null is refused.
			ISpcfObjectIdentityResolver resolver = SpcfRestObjectIdentityResolver.Instance;

			Assert.Equal("5", resolver.ResolveIdentity(new Customer { Id = SpcfUniqueId.CreateInstance("5") }));
			Assert.Equal("", resolver.ResolveIdentity(new Customer()));
			Assert.Equal("", resolver.ResolveIdentity(new Address()));
			Assert.Throws<SpcfIllegalArgumentException>(() => resolver.ResolveIdentity(null));
		}
	}
}
