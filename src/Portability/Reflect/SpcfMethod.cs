/*
 * Wraps a reflected method from SpcfClass.GetMethodInHierarchy; Invoke calls it on the target,
 * which is null for a static method.
 */
using System.Reflection;

namespace Intuit.Spc.Foundations.Portability.Reflect
{
	public class SpcfMethod
	{
		private readonly MethodInfo mMethod;

		internal SpcfMethod(MethodInfo method)
		{
			mMethod = method;
		}
		public virtual object Invoke(object target, object[] arguments) => mMethod.Invoke(target, arguments);
	}
}
