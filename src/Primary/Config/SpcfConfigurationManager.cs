/*
 * Loads conf/spcf-meta-conf.xml from the application's base directory the first time Instance is
 * read. It keeps a map from each configuration's name to a read-only map of its property names and
 * values. GetConfiguration throws for an unknown name, and GetBoolean throws for a missing
 * property.
 */
using System.Xml.Linq;
using Intuit.Spc.Foundations.Portability;
using Intuit.Spc.Foundations.Portability.Collections;
using Intuit.Spc.Foundations.Portability.Io;

namespace Intuit.Spc.Foundations.Primary.Config
{
	/// <summary>
	/// Gives the named configurations of conf/spcf-meta-conf.xml.
	/// </summary>
	public class SpcfConfigurationManager
	{
		private const string CMetaCfgFile = "conf/spcf-meta-conf.xml";
		private static SpcfConfigurationManager sInstance;
		private readonly SpcfHashMap<string, ISpcfImmutableConfiguration> mConfigurations = SpcfHashMap<object, object>.CreateInstance<string, ISpcfImmutableConfiguration>();

		private SpcfConfigurationManager(SpcfFile file)
		{
			foreach (XElement configuration in XElement.Load(file.FullPath).Elements("configuration"))
			{
				SpcfHashMap<string, string> properties = SpcfHashMap<object, object>.CreateInstance<string, string>();
				foreach (XElement property in configuration.Elements("property"))
				{
					// A repeated property name keeps the later value.
					properties.Add((string)property.Attribute("name"), (string)property.Attribute("value"));
				}
				// A repeated configuration name replaces the earlier configuration in place.
				mConfigurations.Add((string)configuration.Attribute("name"), new SpcfImmutableConfiguration(properties));
			}
		}

		public static SpcfConfigurationManager Instance
		{
			// Synchronized on a static accessor locks on the type, so concurrent first reads load
			// the file once; if loading throws, sInstance stays null and the next read tries
			// again.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			get { return sInstance ?? (sInstance = new SpcfConfigurationManager(SpcfFile.CreateInstance(CMetaCfgFile))); }
		}

		public virtual ISpcfImmutableConfiguration GetConfiguration(string name)
		{
			return mConfigurations.GetItem(name) ?? throw new SpcfApplicationException("no configuration " + name + " in " + CMetaCfgFile);
		}

		private class SpcfImmutableConfiguration : ISpcfImmutableConfiguration
		{
			private readonly SpcfHashMap<string, string> mProperties;

			internal SpcfImmutableConfiguration(SpcfHashMap<string, string> properties)
			{
				mProperties = properties;
			}
			public bool GetBoolean(string key)
			{
				string value = mProperties.GetItem(key) ?? throw new SpcfApplicationException("no property " + key);
				// bool.Parse accepts "true" or "false" in any case, with surrounding whitespace;
				// any other text throws FormatException.
				return bool.Parse(value);
			}
		}
	}
}
