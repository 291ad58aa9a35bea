namespace Intuit.Spc.Foundations.Portability
{
	/// <summary>
	/// Makes the portable objects.
	/// </summary>
	public class SpcfFactory
	{
		public static SpcfFactory Instance { get; } = new SpcfFactory();
		public virtual SpcfStringBuilder CreateStringBuilder() => SpcfStringBuilder.CreateInstance();
	}
}
