/*
 * Walks items one at a time: check HasNext before each Next.
 */
namespace Intuit.Spc.Foundations.Portability.Collections
{
	public interface ISpcfIterator<T>
	{
		bool HasNext();
		T Next();
	}
}
