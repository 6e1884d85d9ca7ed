namespace RentaZo.Common.Job
{
	/// <summary>
	/// The context (GUI or none) a job runs in; the executer attaches it before the run.
	/// </summary>
	public interface IGuiContext
	{
	}
}
