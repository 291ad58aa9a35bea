using System.IO;

namespace Intuit.Spc.Foundations.Portability.Io
{
	/// <summary>
	/// A stream of bytes.
	/// </summary>
	public abstract class SpcfStream
	{
		internal abstract Stream Stream { get; }
	}
}
