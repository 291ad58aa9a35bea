/*
 * Tests the server side of the REST service initializer: which components it installs under which
 * names, what Uninstall drops, and how the href resolver turns a stored entity into a link and
 * back. Each test installs in the constructor. Dispose clears RootContext, a static value that the
 * link test changes, and then uninstalls.
 */
using System;
using Intuit.Spc.Foundations.Component.Factory;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Subsystem.DataAccess.Entity;
using Intuit.Spc.Foundations.Subsystem.DataAccess.ObjectServices;
using Intuit.Spc.Foundations.Subsystem.RestServices;
using Intuit.Spc.Foundations.Subsystem.RestServices.Client;
using Intuit.Spc.Foundations.SubsystemSpecific.RestServices.Client;
using Intuit.Spc.Foundations.SubsystemSpecific.RestServices.Server;
using Spcf.Tests.Model;
using Xunit;

namespace Spcf.Tests
{
	public class ServerTests : IDisposable
	{
		public ServerTests()
		{
			SpcfRestServiceInitializer.Instance.Install();
		}

		public void Dispose()
		{
			SpcfRestHrefResolver.RootContext = "";
			SpcfRestServiceInitializer.Instance.Uninstall();
		}

		[Fact]
		public void InstalledComponentsAreFoundByName()
		{
			ISpcfComponentFactory factory = SpcfComponentFactory.Instance;

			Assert.IsType<SpcfComponentRepository>(factory.GetComponent<ISpcfRepository>("Repository"));
			Assert.IsType<SpcfEntityRestProxyImpl>(factory.GetComponent<ISpcfEntityRestProxy>(SpcfRestConstants.SpcfEntityRestProxy));
			Assert.IsType<SpcfMicroOrchestrationRestProxyImpl>(factory.GetComponent<ISpcfMicroOrchestrationRestProxy>(SpcfRestConstants.SpcfMicroOrchestrationRestProxy));
		}

		[Fact]
		public void UninstallDropsComponentsAndFactoryUntilNextStart()
		{
			SpcfRestServiceInitializer.Instance.Uninstall();

			Assert.Null(SpcfComponentFactory.Instance);
			// Even a new repository instance throws here, because Uninstall cleared the static
			// store that all instances share.
			Assert.Throws<SpcfApplicationException>(() => new SpcfComponentRepository().Save(new Customer { Id = SpcfUniqueId.CreateInstance("1") }));
			SpcfRestServiceInitializer.Instance.StartApplication();
			Assert.NotNull(SpcfComponentFactory.Instance);
		}

		[Fact]
		public void LocalLinkResolvesToTheEntityInTheRepository()
		{
			Customer customer = new Customer { Id = SpcfUniqueId.CreateInstance("4"), Name = "Ann" };
			// The resolver reads the link back from the repository installed here, so the entity
			// has to be saved first.
			SpcfComponentFactory.Instance.GetComponent<ISpcfRepository>("Repository").Save(customer);
			SpcfRestHrefResolver.RootContext = "entity-services";

			string link = SpcfRestHrefResolver.Instance.Resolve(customer);

			// The link is RootContext, the class's full name, "1" and the id, joined by "/".
			Assert.Equal("entity-services/Spcf.Tests.Model.Customer/1/4", link);
			Assert.Same(customer, SpcfRestHrefResolver.Instance.Resolve(link));
		}

		[Fact]
		public void LinkRules()
		{
			// Nothing was saved into this test's fresh store, so the entity gets an empty link. An
			// empty link is refused as an illegal argument.
			Assert.Equal("", SpcfRestHrefResolver.Instance.Resolve(new Customer { Id = SpcfUniqueId.CreateInstance("4") }));
			Assert.Throws<SpcfIllegalArgumentException>(() => SpcfRestHrefResolver.Instance.Resolve(""));
		}
	}
}
