/*
 * Holds string keys that name the micro-orchestration and entity REST proxies.
 */
namespace Intuit.Spc.Foundations.Subsystem.RestServices
{
	public class SpcfRestConstants
	{
		public const string SpcfMicroOrchestrationRestProxy = "SpcfMicroOrchestrationRestProxy";
		public const string SpcfEntityRestProxy = "SpcfEntityRestProxy";
	}
}
