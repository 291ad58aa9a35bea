/*
 * Tests the REST helpers that cut XML into pieces and call members by reflection.
 * SplitXmlCollection turns each child of the root into its own XML string, keeping the namespace
 * declarations the child uses and leaving escaped text escaped. SpcfRestXmlInjectedData parses an
 * injected-data block into extension strings, the dynamic type's name, model and version, and
 * name/value pairs for dynamic and custom properties. The reflection helpers call accessors by
 * name and run a default constructor, and InnermostPortableException finds the deepest Spcf
 * exception in a chain.
 */
using System;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Portability.Io;
using Intuit.Spc.Foundations.Primary.Xml;
using Intuit.Spc.Foundations.Subsystem.RestServices;
using Intuit.Spc.Foundations.SubsystemSpecific.RestServices;
using Spcf.Tests.Model;
using Xunit;

namespace Spcf.Tests
{
	public class RestUtilTests
	{
		/// <summary>
		/// Wraps a string as a memory stream, which is the input these parsers take.
		/// </summary>
		private static SpcfStream Stream(string xml) => new SpcfMemoryStream(SpcfStringUtil.GetBytes(xml));

		[Fact]
		public void SplitXmlCollectionGivesOneDocumentPerItem()
		{
			SpcfList<string> items = SpcfRestUtil.SplitXmlCollection(Stream("<R>\n <A xmlns=\"N\"><B>1</B></A>\n <Spcf:C xmlns:Spcf=\"Spcf\" x=\"y\"/></R>"));

			// The whitespace text between children yields no item, so only the two elements count.
			Assert.Equal(2, items.Size);
			Assert.Equal("<A xmlns=\"N\"><B>1</B></A>", items.GetItem(0));
			// The expected string follows the writer's form rather than the input's: the namespace
			// declaration comes after x="y" and the empty element closes with " />".
			Assert.Equal("<Spcf:C x=\"y\" xmlns:Spcf=\"Spcf\" />", items.GetItem(1));
			// A root with no children gives an empty list.
			Assert.Equal(0, SpcfRestUtil.SplitXmlCollection(Stream("<R></R>")).Size);
		}

		[Fact]
		public void SplitXmlCollectionKeepsEscapedTextEscaped()
		{
			SpcfList<string> items = SpcfRestUtil.SplitXmlCollection(Stream("<R><A>Smith &amp; Sons &lt;3</A></R>"));

			// &amp; and &lt; stay as entities in the piece, so the piece can be parsed again as
			// XML.
			Assert.Equal("<A>Smith &amp; Sons &lt;3</A>", items.GetItem(0));
		}

		[Fact]
		public void InjectedDataGivesExtensionsSpecializationAndCustomProperties()
		{
			// Each Attribute value is kept as the XML of its child element, such as the Int32
			// element for Size, not as a parsed value. The version is kept as the string "2".
			SpcfRestXmlInjectedData data = new SpcfRestXmlInjectedData(Stream(
				"<Spcf:InjectedData xmlns:Spcf=\"Spcf\">"
				+ "<Spcf:ExtendedAttributes><E xmlns=\"N\"><Note>a &amp; b</Note></E></Spcf:ExtendedAttributes>"
				+ "<Spcf:SpecializedAttributes DynamicEntityType=\"Premium\" DynamicEntityModel=\"Sales\" DynamicEntityVersion=\"2\">"
				+ "<Spcf:Attribute Name=\"Tier\"><String xmlns=\"System\">Gold</String></Spcf:Attribute>"
				+ "<Spcf:Attribute Name=\"Size\"><Int32 xmlns=\"System\">4</Int32></Spcf:Attribute>"
				+ "</Spcf:SpecializedAttributes>"
				+ "<Spcf:CustomizedAttributes><Spcf:Attribute Name=\"Color\"><String xmlns=\"System\">Blue</String></Spcf:Attribute></Spcf:CustomizedAttributes>"
				+ "</Spcf:InjectedData>"));

			// The extension is the inner element as a string, with &amp; still escaped.
			Assert.Equal("<E xmlns=\"N\"><Note>a &amp; b</Note></E>", data.EntityExtensions.GetItem(0));
			Assert.Equal(new[] { "Premium", "Sales", "2" }, new[] { data.DynamicEntityType, data.DynamicEntityTypeModel, data.DynamicEntityTypeModelVersion });
			Assert.Equal(2, data.DynamicProperties.Size);
			// Pairs keep the order of the XML: Tier is item 0 and Size is item 1.
			Assert.Equal("Size", data.DynamicProperties.GetItem(1).KeyItem);
			Assert.Equal("<Int32 xmlns=\"System\">4</Int32>", data.DynamicProperties.GetItem(1).ValueItem);
			Assert.Equal(1, data.CustomProperties.Size);
			Assert.Equal("Color", data.CustomProperties.GetItem(0).KeyItem);
		}

		[Fact]
		public void InjectedDataFilesEveryChildAndNothingForAnEmptyElement()
		{
			// Every child of ExtendedAttributes becomes an extension entry, but an Attribute with
			// no child element adds no pair.
			SpcfRestXmlInjectedData data = new SpcfRestXmlInjectedData(Stream(
				"<Spcf:InjectedData xmlns:Spcf=\"Spcf\">"
				+ "<Spcf:ExtendedAttributes><E xmlns=\"N\">1</E><F xmlns=\"N\">2</F></Spcf:ExtendedAttributes>"
				+ "<Spcf:CustomizedAttributes><Spcf:Attribute Name=\"Empty\"></Spcf:Attribute>"
				+ "<Spcf:Attribute Name=\"Color\"><String xmlns=\"System\">Blue</String></Spcf:Attribute></Spcf:CustomizedAttributes>"
				+ "</Spcf:InjectedData>"));

			Assert.Equal(2, data.EntityExtensions.Size);
			Assert.Equal("<F xmlns=\"N\">2</F>", data.EntityExtensions.GetItem(1));
			Assert.Equal(1, data.CustomProperties.Size);
			Assert.Equal("Color", data.CustomProperties.GetItem(0).KeyItem);
		}

		[Fact]
		public void InjectedAttributeWithoutNameIsInvalid()
		{
			// An Attribute without a Name cannot become a name/value pair, so parsing throws an
			// invalid-XML exception.
			Assert.Throws<SpcfInvalidXmlException>(() => new SpcfRestXmlInjectedData(Stream(
				"<Spcf:InjectedData xmlns:Spcf=\"Spcf\"><Spcf:CustomizedAttributes><Spcf:Attribute><String xmlns=\"System\">x</String></Spcf:Attribute></Spcf:CustomizedAttributes></Spcf:InjectedData>")));
		}

		[Fact]
		public void ReflectionHelpersReachAccessorsAndConstructors()
		{
			// The helpers take accessor names such as setName and getName, which reach the Name
			// property. An unknown accessor name gives an application exception.
			Customer customer = SpcfRestXmlDataInjectorImpl.ExecuteDefaultConstructor<Customer>(typeof(Customer));
			SpcfRestXmlDataInjectorImpl.ExecuteSetter(customer, "setName", typeof(string), "Ann");

			Assert.Equal("Ann", SpcfRestXmlDataInjectorImpl.ExecuteGetter<string>(customer, "getName"));
			Assert.Throws<SpcfApplicationException>(() => SpcfRestXmlDataInjectorImpl.ExecuteGetter<string>(customer, "getNothing"));
		}

		[Fact]
		public void InnermostPortableExceptionIsTheDeepestOrANewOne()
		{
			// The chain runs from outer, which is not an Spcf exception, to middle and then inner,
			// and the deepest Spcf exception, "inner", is returned. With no Spcf exception in the
			// chain, a new one is made whose message contains the original message.
			Exception chain = new InvalidOperationException("outer", new SpcfApplicationException("middle", new SpcfIllegalArgumentException("inner")));

			Assert.Equal("inner", SpcfRestXmlDataInjectorImpl.InnermostPortableException(chain).Message);
			Assert.Contains("plain", SpcfRestXmlDataInjectorImpl.InnermostPortableException(new InvalidOperationException("plain")).Message);
		}
	}
}
