using RentaZo.Controls;
using RentaZo.DocConverterFramework;
using RentaZo.Common;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// Status of an import task
	/// </summary>
	public enum ImportTaskStatus
	{
			/// <summary>
			/// Task not started yet
			/// </summary>
			NotStarted,
			/// <summary>
			/// Task has finished successfully.
			/// </summary>
			Successful,
			/// <summary>
			/// The task has finished unsuccessfully because of an error.
			/// </summary>
			Error,
			/// <summary>
			/// The User cancelled the task prematurely
			/// </summary>
			Cancelled,
	}
}
