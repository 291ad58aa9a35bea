/*
 * Both checks throw SpcfIllegalArgumentException naming the parameter; for example, a null "url"
 * gives "url must not be null".
 */
namespace Intuit.Spc.Foundations.Portability
{
	/// <summary>
	/// Argument checks that name the parameter they reject.
	/// </summary>
	public class SpcfParamValidator
	{
		public static void CheckIsNotNull(object param, string name)
		{
			if (param == null)
			{
				throw new SpcfIllegalArgumentException(name + " must not be null");
			}
		}
		public static void CheckIsNotNullOrEmptyString(string param, string name)
		{
			// An empty string is rejected, but a whitespace-only string passes.
			if (param == null || param.Length == 0)
			{
				throw new SpcfIllegalArgumentException(name + " must not be null or empty");
			}
		}
	}
}
