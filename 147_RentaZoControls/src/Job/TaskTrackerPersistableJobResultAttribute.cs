using System;

namespace RentaZo.Controls.Job
{
	/// <summary>
	/// Job information of jobs having this attribute on their results
	/// are persisted by Task Tracker on program restart.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, Inherited = false)]
	public sealed class TaskTrackerPersistableJobResultAttribute : Attribute
	{
	}
}
