/*
 * A list of items that can be counted, iterated, read by index and appended to.
 */
using Intuit.Spc.Foundations.Portability.Collections;

namespace Intuit.Spc.Foundations.Subsystem.DataAccess.Util.Collection
{
	public interface ISpcfDataList<T>
	{
		int Size { get; }
		ISpcfIterator<T> Iterator { get; }
		T GetItem(int index);
		void Add(T item);
	}
}
