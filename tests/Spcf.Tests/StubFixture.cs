/*
 * Runs a Python script with python3 and reads its first output line to get a base URL, then kills
 * the process on disposal.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Spcf.Tests
{
	/// <summary>
	/// Starts the stand-in REST services (stubs/rest_service.py) on a free loopback port and stops
	/// them again.
	/// </summary>
	public sealed class StubFixture : IDisposable
	{
		private readonly Process mProcess;

		public StubFixture()
		{
			string dir = AppContext.BaseDirectory;
			// Walks up parent directories from the test output folder until one contains the
			// script.
			while (!File.Exists(Path.Combine(dir, "stubs", "rest_service.py")))
			{
				dir = Path.GetDirectoryName(dir);
			}
			ProcessStartInfo start = new ProcessStartInfo("python3") { RedirectStandardOutput = true };
			start.ArgumentList.Add(Path.Combine(dir, "stubs", "rest_service.py"));
			start.ArgumentList.Add("0");
			mProcess = Process.Start(start);
			// Strips the "listening on " prefix from the first output line, so "listening on X"
			// yields X.
			BaseUrl = mProcess.StandardOutput.ReadLine().Substring("listening on ".Length);
		}

		public string BaseUrl { get; }

		public void Dispose()
		{
			mProcess.Kill();
			mProcess.WaitForExit();
			mProcess.Dispose();
		}
	}
}
