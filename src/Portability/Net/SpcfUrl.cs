namespace Intuit.Spc.Foundations.Portability.Net
{
	/// <summary>
	/// An address, kept as its text.
	/// </summary>
	public class SpcfUrl
	{
		private readonly string mUrl;

		private SpcfUrl(string url)
		{
			mUrl = url;
		}
		public static SpcfUrl CreateInstance(string url)
		{
			SpcfParamValidator.CheckIsNotNullOrEmptyString(url, "url");
			return new SpcfUrl(url);
		}
		public override string ToString() => mUrl;
	}
}
