/*
 * Reads every "component" element of the configuration file into a map from component name to
 * class name, once, at construction. GetComponent looks the name up and makes a new object on each
 * call through the class's public parameterless constructor.
 */
using System;
using System.Xml.Linq;
using Intuit.Spc.Foundations.Component.Factory;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Portability.Io;
using Intuit.Spc.Foundations.Portability.Reflect;

namespace Intuit.Spc.Foundations.ComponentSpecific.Factory
{
	/// <summary>
	/// Makes a new object of the class that the configuration file names for a component.
	/// </summary>
	public class SpcfComponentFactoryImpl : SpcfComponentFactory
	{
		private readonly SpcfHashMap<string, string> mClassNames = SpcfHashMap<object, object>.CreateInstance<string, string>();

		public SpcfComponentFactoryImpl(SpcfFile configFile)
		{
			SpcfParamValidator.CheckIsNotNull(configFile, "configFile");
			foreach (XElement component in XElement.Load(configFile.FullPath).Elements("component"))
			{
				// A repeated name replaces the earlier class name, and a missing attribute is
				// stored as null.
				mClassNames.Add((string)component.Attribute("name"), (string)component.Attribute("class"));
			}
		}

		public override T GetComponent<T>(string name)
		{
			// An unknown name, or one whose class attribute was missing, throws here.
			string className = mClassNames.GetItem(name) ?? throw new SpcfApplicationException("no component " + name);
			// The empty package means the class attribute must hold the full type name; the cast
			// throws if that type is not a T.
			return (T)Activator.CreateInstance(SpcfClass.GetType("", className, true));
		}
	}
}
