using System;
using System.Collections.Generic;

namespace RentaZo.Project.ContentSource
{
	/// <summary>
	/// helper class to store the result of the simulation
	/// </summary>
	internal class SimulationResult
	{
		/// <summary>
		/// These maps are keyed by string and hold lists of strings per key.
		/// </summary>
		public Dictionary<string, List<string>> NewContent;
		public Dictionary<string, List<string>> ChangedContent;
		/// <summary>
		/// These are the document GUIDs the simulation marks as removable.
		/// </summary>
		public List<Guid> RemovableDocGuids;
	}
}
