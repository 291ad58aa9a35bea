using Intuit.Spc.Foundations.Portability.Collections;

namespace Intuit.Spc.Foundations.Subsystem.DataAccess.Util.Collection
{
	/// <summary>
	/// A data list over an array list.
	/// </summary>
	public class SpcfDataList<T> : SpcfArrayList<T>, ISpcfDataList<T>
	{
	}
}
