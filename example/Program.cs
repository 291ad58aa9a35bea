/*
 * Runs a small client against a server whose base URL is the first argument, or a local default.
 * The REST service initializer is installed first and uninstalled last, and every proxy call falls
 * between the two. The entity proxy is pointed at the "/entity-services" node. It saves two
 * products, finds one by identity and one by a Name query, and deletes the first. The
 * orchestration proxy is then pointed at "/orchestration-services", executes a Restock command and
 * prints the command that comes back.
 */
using System;
using Intuit.Spc.Foundations.Component.Proxy;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Portability.Net;
using Intuit.Spc.Foundations.Portability.Reflect;
using Intuit.Spc.Foundations.Subsystem.DataAccess.Entity;
using Intuit.Spc.Foundations.Subsystem.Orchestration.Services;
using Intuit.Spc.Foundations.Subsystem.RestServices.Client;
using Intuit.Spc.Foundations.SubsystemSpecific.RestServices.Server;

namespace Spcf.Example
{
	public class Product : SpcfEntity
	{
		public string Name { get; set; }
		public decimal Price { get; set; }
		public override string ToString() => "Product " + Id + ": " + Name + " at " + Price;
	}

	public class Restock : SpcfMicroOrchestrationCommand
	{
		public string ProductName { get; set; }
		public int Quantity { get; set; }
	}

	/// <summary>
	/// Saves, finds and deletes products and executes a command through the REST proxies.
	/// Usage: dotnet run --project example -- http://127.0.0.1:8750
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			// Only the first argument is read; any further arguments are ignored.
			string baseUrl = args.Length > 0 ? args[0] : "http://127.0.0.1:8750";
			SpcfRestServiceInitializer.Instance.Install();

			ISpcfEntityRestProxy products = SpcfEntityRestProxy.Instance;
			products.Node = SpcfNode.CreateInstance(SpcfUrl.CreateInstance(baseUrl + "/entity-services"));
			// Later steps read Id from the returned objects, not from the ones passed in.
			Product pen = products.Save<Product>(new Product { Name = "Pen", Price = 1.5m });
			Product ink = products.Save<Product>(new Product { Name = "Ink", Price = 4m });
			Console.WriteLine("saved:   " + pen);
			Console.WriteLine("saved:   " + ink);

			SpcfClass productClass = SpcfClass.CreateInstance(typeof(Product));
			Console.WriteLine("found:   " + products.Find<Product>(productClass, pen.Id));
			SpcfQueryParameters byName = new SpcfQueryParameters();
			byName.Add("Name", "Ink");
			// This finds by property value instead of by identity; the next line prints only the
			// first item of the returned list.
			SpcfList<Product> inks = products.Find<Product>(productClass, byName);
			Console.WriteLine("found:   " + inks.GetItem(0) + " (by Name=Ink)");
			Console.WriteLine("deleted: " + products.Delete<Product>(productClass, pen.Id));

			ISpcfMicroOrchestrationRestProxy commands = SpcfMicroOrchestrationRestProxy.Instance;
			// Each proxy gets its own node, under a different path of the same base URL.
			commands.Node = SpcfNode.CreateInstance(SpcfUrl.CreateInstance(baseUrl + "/orchestration-services"));
			Restock reply = commands.Execute<Restock>(new Restock { ProductName = "Ink", Quantity = 12 });
			Console.WriteLine("command: Restock " + reply.ProductName + " x " + reply.Quantity);

			SpcfRestServiceInitializer.Instance.Uninstall();
		}
	}
}
