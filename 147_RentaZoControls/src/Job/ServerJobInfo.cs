using System;

namespace RentaZo.Controls.Job
{
	/// <summary>
	/// The server job a persisted Task Tracker job was attached to.
	/// </summary>
	public class ServerJobInfo
	{
		public Guid Id;
		public string Server;
	}
}
