/*
 * Wraps a HashSet of distinct items; adding an item that is already present leaves the set
 * unchanged.
 */
using System.Collections.Generic;

namespace Intuit.Spc.Foundations.Portability.Collections
{
	public class SpcfHashSet<T>
	{
		private readonly HashSet<T> mItems = new HashSet<T>();

		public static SpcfHashSet<TItem> CreateInstance<TItem>() => new SpcfHashSet<TItem>();
		public virtual bool Contains(T item) => mItems.Contains(item);
		public virtual void Add(T item) => mItems.Add(item);
		public virtual void Clear() => mItems.Clear();
	}
}
