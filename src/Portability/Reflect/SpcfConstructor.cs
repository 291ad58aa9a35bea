/*
 * Wraps a reflected constructor from SpcfClass.GetDeclaredConstructor; Invoke builds a new object
 * from the given arguments.
 */
using System.Reflection;

namespace Intuit.Spc.Foundations.Portability.Reflect
{
	public class SpcfConstructor
	{
		private readonly ConstructorInfo mConstructor;

		internal SpcfConstructor(ConstructorInfo constructor)
		{
			mConstructor = constructor;
		}
		public virtual object Invoke(object[] arguments) => mConstructor.Invoke(arguments);
	}
}
