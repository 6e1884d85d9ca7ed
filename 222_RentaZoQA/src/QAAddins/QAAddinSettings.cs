using System.Collections.Generic;

namespace RentaZo.QA.QAAddins
{
	/// <summary>
	/// The user's QA add-in settings: the overall switch and the add-ins switched off for batch and for segment-level
	/// checks (by plugin ID).
	/// </summary>
	public class QAAddinSettings
	{
		public bool AddinQAEnabled { get; set; } = true;
		public List<string> DisabledPlugins { get; set; } = new List<string>();
		public List<string> DisabledPluginsForSegmentLevelChecks { get; set; } = new List<string>();
	}
}
