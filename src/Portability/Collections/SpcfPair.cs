/*
 * A mutable key and value; SpcfHashMap's iterator yields one pair per entry, in insertion order.
 */
namespace Intuit.Spc.Foundations.Portability.Collections
{
	public class SpcfPair<K, V>
	{
		public SpcfPair()
		{
		}
		public SpcfPair(K key, V value)
		{
			KeyItem = key;
			ValueItem = value;
		}
		public virtual K KeyItem { get; set; }
		public virtual V ValueItem { get; set; }
	}
}
