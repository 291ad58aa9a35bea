using System;
using System.Text;

namespace Intuit.Spc.Foundations.Portability
{
	public class SpcfStringUtil
	{
		/// <summary>
		/// Splits on a plain separator; empty pieces are kept.
		/// </summary>
		public static string[] Split(string text, string separator) => text.Split(separator, StringSplitOptions.None);
		public static byte[] GetBytes(string text) => Encoding.UTF8.GetBytes(text);
	}
}
