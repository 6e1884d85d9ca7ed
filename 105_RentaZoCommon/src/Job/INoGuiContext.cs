namespace RentaZo.Common.Job
{
	/// <summary>
	/// The context of a job that runs without a GUI.
	/// </summary>
	public interface INoGuiContext : IGuiContext
	{
	}
}
