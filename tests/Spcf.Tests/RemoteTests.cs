/*
 * Calls a stub HTTP service through the REST proxies: the entity proxy to save, find and delete,
 * the orchestration proxy to run commands, and the href resolver to follow links. The class
 * fixture gives one stub for every test in the class, so saved entities pile up between tests.
 * That is why queries use names unique to each test and the find of all entities checks only a
 * lower bound. The constructor installs the REST services and Dispose uninstalls them.
 */
using System;
using Intuit.Spc.Foundations.Component.Proxy;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Portability.Net;
using Intuit.Spc.Foundations.Portability.Reflect;
using Intuit.Spc.Foundations.Subsystem.DataAccess.Util.Type;
using Intuit.Spc.Foundations.Subsystem.RestServices;
using Intuit.Spc.Foundations.Subsystem.RestServices.Client;
using Intuit.Spc.Foundations.SubsystemSpecific.RestServices.Server;
using Spcf.Tests.Model;
using Xunit;

namespace Spcf.Tests
{
	public class RemoteTests : IClassFixture<StubFixture>, IDisposable
	{
		/// <summary>
		/// The proxies take this to know which entity class a find or delete targets.
		/// </summary>
		private static readonly SpcfClass CustomerClass = SpcfClass.CreateInstance(typeof(Customer));
		private readonly string mBaseUrl;
		private readonly ISpcfEntityRestProxy mEntities = SpcfEntityRestProxy.Instance;

		public RemoteTests(StubFixture stub)
		{
			SpcfRestServiceInitializer.Instance.Install();
			mBaseUrl = stub.BaseUrl;
			// Points the entity proxy at the stub's entity path. The orchestration test points its
			// own proxy at another path.
			mEntities.Node = Node("/entity-services");
		}

		public void Dispose() => SpcfRestServiceInitializer.Instance.Uninstall();

		private ISpcfNode Node(string path) => SpcfNode.CreateInstance(SpcfUrl.CreateInstance(mBaseUrl + path));

		/// <summary>
		/// One query parameter that matches on Name. Values containing "&amp;" check that such a
		/// value still matches exactly one entity.
		/// </summary>
		private static SpcfQueryParameters NameIs(string name)
		{
			SpcfQueryParameters parameters = new SpcfQueryParameters();
			parameters.Add("Name", name);
			return parameters;
		}

		[Fact]
		public void SaveGivesTheServiceId()
		{
			Customer first = mEntities.Save<Customer>(new Customer { Name = "Saved", Rank = 2 });
			Customer second = mEntities.Save<Customer>(new Customer { Name = "Saved too" });

			Assert.Equal("Saved", first.Name);
			Assert.Equal(2, first.Rank);
			// The service assigns the ids, since neither customer had one when it was sent.
			Assert.NotEqual(first.Id.ToString(), second.Id.ToString());
		}

		[Fact]
		public void FindByIdAllAndQuery()
		{
			Customer smith = mEntities.Save<Customer>(new Customer { Name = "Smith & Sons", Address = new Address { City = "Reno" } });
			mEntities.Save<Customer>(new Customer { Name = "Jones" });

			Customer found = mEntities.Find<Customer>(CustomerClass, smith.Id);
			SpcfList<Customer> all = mEntities.Find<Customer>(CustomerClass);
			SpcfList<Customer> jones = mEntities.Find<Customer>(CustomerClass, NameIs("Jones"));
			SpcfList<Customer> smiths = mEntities.Find<Customer>(CustomerClass, NameIs("Smith & Sons"));

			Assert.Equal("Smith & Sons", found.Name);
			Assert.Equal("Reno", found.Address.City);
			// At least two, because entities that other tests in this class saved stay on the
			// stub.
			Assert.True(all.Size >= 2);
			Assert.Equal(1, jones.Size);
			Assert.Equal("Jones", jones.GetItem(0).Name);
			Assert.Equal(1, smiths.Size);
		}

		[Fact]
		public void DeleteByIdAndQuery()
		{
			Customer gone = mEntities.Save<Customer>(new Customer { Name = "Gone" });
			mEntities.Save<Customer>(new Customer { Name = "Gone by query" });
			mEntities.Save<Customer>(new Customer { Name = "Gone & gone" });

			Assert.Equal("Gone", mEntities.Delete<Customer>(CustomerClass, gone.Id).Name);
			Assert.Equal(1, mEntities.Delete<Customer>(CustomerClass, NameIs("Gone by query")).Size);
			Assert.Equal(1, mEntities.Delete<Customer>(CustomerClass, NameIs("Gone & gone")).Size);
			// A find by id for a deleted entity gives null rather than throwing.
			Assert.Null(mEntities.Find<Customer>(CustomerClass, gone.Id));
			Assert.Equal(0, mEntities.Find<Customer>(CustomerClass, NameIs("Gone by query")).Size);
		}

		[Fact]
		public void ExecuteReturnsTheCommandReply()
		{
			ISpcfMicroOrchestrationRestProxy commands = SpcfMicroOrchestrationRestProxy.Instance;
			commands.Node = Node("/orchestration-services");

			Order reply = commands.Execute<Order>(new Order { Item = "pen", Quantity = 3 });

			Assert.Equal("pen", reply.Item);
			Assert.Equal(3, reply.Quantity);
		}

		[Fact]
		public void RemoteLinkIsFetchedOverHttp()
		{
			Customer saved = mEntities.Save<Customer>(new Customer { Name = "Linked" });

			// The link is built from the root path, the class's full name, a "1" segment and the
			// id, the same shape ServerTests gets for local links.
			object found = SpcfRestHrefResolver.Instance.Resolve(mBaseUrl + "/entity-services/Spcf.Tests.Model.Customer/1/" + saved.Id);

			Assert.Equal("Linked", ((Customer)found).Name);
		}

		[Fact]
		public void DynamicDataSurvivesSaveAndFind()
		{
			Customer customer = BinderTests.DynamicCustomer("Dynamic", out SpcfDynamicPropertyDefinition tier, out SpcfDynamicPropertyDefinition color);

			// The dynamic data is checked on the copy that Save returns, then again on a fresh
			// find.
			Customer saved = mEntities.Save<Customer>(customer);

			BinderTests.AssertDynamicData(saved, tier, color);
			BinderTests.AssertDynamicData(mEntities.Find<Customer>(CustomerClass, saved.Id), tier, color);
		}

		[Fact]
		public void CallsThatCannotBeMadeAreRefused()
		{
			ISpcfEntityRestProxy nowhere = SpcfEntityRestProxy.Instance;
			nowhere.Node = Node("/nowhere");

			// An empty id is refused as an illegal argument. The orchestration call and the save
			// to "/nowhere" end in a remote proxy exception instead.
			Assert.Throws<SpcfIllegalArgumentException>(() => mEntities.Find<Customer>(CustomerClass, SpcfUniqueId.CreateInstance("")));
			Assert.Throws<SpcfRemoteProxyException>(() => SpcfMicroOrchestrationRestProxy.Instance.Execute<Order>(new Order()));
			Assert.Throws<SpcfRemoteProxyException>(() => nowhere.Save<Customer>(new Customer()));
		}
	}
}
