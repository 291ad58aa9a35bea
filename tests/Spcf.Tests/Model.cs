/*
 * Test entities and plain classes for the binder, REST and server tests. The assembly attribute
 * turns off parallel test runs, because the tests share static registries, stores and Instance
 * objects.
 */
using Intuit.Spc.Foundations.Subsystem.DataAccess.Entity;
using Intuit.Spc.Foundations.Subsystem.Orchestration.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Spcf.Tests.Model
{
	public class Customer : SpcfEntity
	{
		public string Name { get; set; }
		public int Rank { get; set; }
		public Address Address { get; set; }
	}

	public class Address
	{
		public string City { get; set; }
	}

	public class CustomerExtension : SpcfEntity
	{
		public string Note { get; set; }
	}

	public class Holder
	{
		public CustomerExtension Extension { get; set; }
	}

	public class Order : SpcfMicroOrchestrationCommand
	{
		public string Item { get; set; }
		public int Quantity { get; set; }
	}
}
