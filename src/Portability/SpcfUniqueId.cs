namespace Intuit.Spc.Foundations.Portability
{
	/// <summary>
	/// An identity, kept as its text.
	/// </summary>
	public class SpcfUniqueId
	{
		private readonly string mId;

		private SpcfUniqueId(string id)
		{
			mId = id;
		}
		public static SpcfUniqueId CreateInstance(string id)
		{
			SpcfParamValidator.CheckIsNotNull(id, "id");
			return new SpcfUniqueId(id);
		}
		public override string ToString() => mId;
	}
}
