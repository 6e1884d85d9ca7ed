/*
 * Keeps numbered regex rules, each with content groups that pair a group id with context, a
 * comment and an optional length group id. CopyData and the ParagraphRule copy constructor build
 * new rules, regexes and groups, so copies share no objects with their source.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace RentaZo.DocConverters.RegexText
{
	/// <summary>
	/// Unused settings in "Context creation" tab.
	/// Not used.
	/// </summary>
	[Serializable]
	public class ParagraphSettings
	{
		public Dictionary<int, ParagraphRule> Rules = new Dictionary<int, ParagraphRule> ();

		internal void CopyData (ParagraphSettings orig)
		{
			// Without this reference check, clearing a dictionary that is also the source would
			// empty both.
			if (! Object.ReferenceEquals (this.Rules, orig.Rules)) {
				this.Rules.Clear ();
				foreach (KeyValuePair<int, ParagraphRule> kvp in orig.Rules) {
					this.Rules.Add (kvp.Key, new ParagraphRule (kvp.Value));
				}
			}
		}
	}
	
	[Serializable]
	public class ParagraphRule
	{
		public Regex Rule;
		public List<ContentGroup> ContentGroups = new List<ContentGroup> ();

		public ParagraphRule ()
		{
		}

		public ParagraphRule (ParagraphRule orig)
		{
			// Only the pattern is copied, so the new Regex uses default options.
			if (orig.Rule != null)
				this.Rule = new Regex (orig.Rule.ToString ());
			else
				this.Rule = null;
			if (! Object.ReferenceEquals (this.ContentGroups, orig.ContentGroups)) {
				this.ContentGroups.Clear ();
				foreach (ContentGroup o in orig.ContentGroups)
					this.ContentGroups.Add (new ContentGroup () { Comment = o.Comment, Context = o.Context, GroupId = o.GroupId, LengthGroupId = o.LengthGroupId });
			}
		}

		public Boolean ContainsGropuId (int groupId)
		{
			return this.ContentGroups.Exists ((ContentGroup cg) => cg.GroupId.Equals (groupId));
		}

		public ContentGroup GetContentGroup (int groupId)
		{
			// This returns the first group with the id, so later duplicates are not reached here,
			// and it returns null when no group matches.
			foreach (ContentGroup cg in this.ContentGroups) {
				if (cg.GroupId.Equals (groupId)) {
					return cg;
				}
			}
			return null;
		}
	}

	[Serializable]
	public class ContentGroup
	{
		public int GroupId;
		public String Context;
		public String Comment;
		public Int32? LengthGroupId = null;
	}
}
