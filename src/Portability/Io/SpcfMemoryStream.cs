using System.IO;

namespace Intuit.Spc.Foundations.Portability.Io
{
	/// <summary>
	/// A stream over bytes held in memory.
	/// </summary>
	public class SpcfMemoryStream : SpcfStream
	{
		private readonly MemoryStream mStream;

		public SpcfMemoryStream(byte[] data)
		{
			mStream = new MemoryStream(data);
		}
		internal override Stream Stream => mStream;
	}
}
