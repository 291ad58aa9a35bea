namespace Intuit.Spc.Foundations.Subsystem.Orchestration.Services
{
	/// <summary>
	/// Base class of the commands that a micro-orchestration service executes.
	/// </summary>
	public class SpcfMicroOrchestrationCommand
	{
	}
}
