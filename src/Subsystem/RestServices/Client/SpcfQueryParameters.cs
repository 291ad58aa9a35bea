/*
 * Holds name/value pairs for a REST query in a string-to-string hash map. The entity proxy walks
 * them through Iterator to build a URL query string, while Parameters exposes only the names.
 */
using Intuit.Spc.Foundations.Portability.Collections;

namespace Intuit.Spc.Foundations.Subsystem.RestServices.Client
{
	public class SpcfQueryParameters
	{
		private SpcfHashMap<string, string> mParamMap;

		public SpcfQueryParameters()
		{
			// The map comes from the generic factory on SpcfHashMap<object, object>, typed here as
			// string to string.
			mParamMap = SpcfHashMap<object, object>.CreateInstance<string, string>();
		}

		public virtual string GetParameter(string name) => mParamMap.GetItem(name);
		public virtual void Add(string name, string paramValue) => mParamMap.Add(name, paramValue);
		public virtual void Remove(string name) => mParamMap.Remove(name);
		public virtual void Clear() => mParamMap.Clear();
		public virtual int Size => mParamMap.Size;
		public virtual SpcfCollection<string> Parameters => mParamMap.KeyList;
		public virtual ISpcfIterator<SpcfPair<string, string>> Iterator => mParamMap.Iterator;
	}
}
