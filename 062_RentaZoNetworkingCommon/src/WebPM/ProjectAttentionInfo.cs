using System;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Networking.Common.WebPM
{
	/// <summary>
	/// A project that needs attention in the problems overview: its progress, its first alert and how
	/// many alerts it has.
	/// </summary>
	[Serializable]
	public class ProjectAttentionInfo
	{
		public string ProjectName;
		public Guid ProjectGuid;
		public ProgressInfo Progress;
		public AlertInfo FirstAlert;
		public int NumberOfAlerts;
	}
}
