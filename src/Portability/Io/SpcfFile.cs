using System;
using System.IO;

namespace Intuit.Spc.Foundations.Portability.Io
{
	/// <summary>
	/// A file by its path. A relative path is taken from the application's base directory.
	/// </summary>
	public class SpcfFile
	{
		private SpcfFile(string path)
		{
			FullPath = Path.Combine(AppContext.BaseDirectory, path);
		}
		public static SpcfFile CreateInstance(string path)
		{
			SpcfParamValidator.CheckIsNotNullOrEmptyString(path, "path");
			return new SpcfFile(path);
		}
		internal string FullPath { get; }
	}
}
