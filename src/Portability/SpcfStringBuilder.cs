/*
 * A growing string whose Append returns the same builder so that calls chain; SpcfXmlWriter writes
 * straight into the internal StringBuilder.
 */
using System.Text;

namespace Intuit.Spc.Foundations.Portability
{
	/// <summary>
	/// A growing string.
	/// </summary>
	public class SpcfStringBuilder
	{
		internal readonly StringBuilder mBuilder = new StringBuilder();

		public static SpcfStringBuilder CreateInstance() => new SpcfStringBuilder();
		public virtual SpcfStringBuilder Append(string text)
		{
			mBuilder.Append(text);
			return this;
		}
		public virtual SpcfStringBuilder Append(SpcfStringBuilder builder) => Append(builder.ToString());
		public virtual int Length => mBuilder.Length;
		public override string ToString() => mBuilder.ToString();
	}
}
