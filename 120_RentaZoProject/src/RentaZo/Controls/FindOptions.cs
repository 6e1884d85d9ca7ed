using System.Collections.Generic;
using RentaZo.Controls.FindReplace.Model;
using RentaZo.CoreStructures;

namespace RentaZo.Controls
{
	/// <summary>
	/// Written from its callers (no part holds it): what a find run searches for and how (the find
	/// side of <see cref="ReplaceOptions"/>), read by the find/replace navigator and telemetry.
	/// </summary>
	public class FindOptions
	{
		public bool CaseSensitive { get; set; }
		public FindMatchType MatchType { get; set; }
		public bool Regex { get; set; }
		public bool ExpandedTags { get; set; }
		public List<FindWhereScope> FindWhere { get; set; } = new List<FindWhereScope>();
		public UserFriendlyScopeNames SelectedScope { get; set; }
		public bool ListResults { get; set; }
		/// <summary>
		/// The operation the options run for; at most one is set (none for a plain find next).
		/// </summary>
		public bool Replace { get; set; }
		public bool ReplaceAll { get; set; }
		public bool HighlightAll { get; set; }
		public bool MarkAll { get; set; }
	}
}
