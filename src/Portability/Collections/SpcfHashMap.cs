using System.Collections.Generic;

namespace Intuit.Spc.Foundations.Portability.Collections
{
	/// <summary>
	/// A map that keeps its keys in insertion order. Adding a key that is already there replaces
	/// its value in place.
	/// </summary>
	public class SpcfHashMap<K, V>
	{
		private readonly OrderedDictionary<K, V> mItems = new OrderedDictionary<K, V>();

		public static SpcfHashMap<TKey, TValue> CreateInstance<TKey, TValue>() => new SpcfHashMap<TKey, TValue>();
		/// <summary>
		/// Gives the default value for a key that is not there.
		/// </summary>
		public virtual V GetItem(K key) => mItems.TryGetValue(key, out V value) ? value : default(V);
		public virtual void Add(K key, V value) => mItems[key] = value;
		public virtual void Remove(K key) => mItems.Remove(key);
		public virtual void Clear() => mItems.Clear();
		public virtual int Size => mItems.Count;
		public virtual SpcfCollection<K> KeyList
		{
			get
			{
				SpcfArrayList<K> keys = SpcfArrayList<object>.CreateInstance<K>();
				foreach (K key in mItems.Keys)
				{
					keys.Add(key);
				}
				return keys;
			}
		}
		public virtual ISpcfIterator<SpcfPair<K, V>> Iterator
		{
			get
			{
				SpcfArrayList<SpcfPair<K, V>> pairs = SpcfArrayList<object>.CreateInstance<SpcfPair<K, V>>();
				foreach (KeyValuePair<K, V> item in mItems)
				{
					pairs.Add(new SpcfPair<K, V>(item.Key, item.Value));
				}
				return pairs.Iterator;
			}
		}
	}
}
