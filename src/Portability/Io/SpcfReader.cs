/*
 * Wraps a stream in a UTF-8 StreamReader whose TextReader SpcfXmlReader parses; the factory
 * rejects a null stream.
 */
using System.IO;
using System.Text;

namespace Intuit.Spc.Foundations.Portability.Io
{
	/// <summary>
	/// Reads a stream as UTF-8 text.
	/// </summary>
	public class SpcfReader
	{
		private SpcfReader(TextReader reader)
		{
			TextReader = reader;
		}
		public static SpcfReader CreateInstance(SpcfStream stream)
		{
			SpcfParamValidator.CheckIsNotNull(stream, "stream");
			return new SpcfReader(new StreamReader(stream.Stream, Encoding.UTF8));
		}
		internal TextReader TextReader { get; }
	}
}
