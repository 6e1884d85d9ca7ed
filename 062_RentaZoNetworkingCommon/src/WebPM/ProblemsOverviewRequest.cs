using System;

namespace RentaZo.Networking.Common.WebPM
{
	/// <summary>
	/// Asks for the projects that need attention, at most MaxProjectCount of them.
	/// </summary>
	[Serializable]
	public class ProblemsOverviewRequest
	{
		public int MaxProjectCount;
	}
}
