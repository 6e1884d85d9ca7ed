using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace RentaZo.DocConverters.RegexText
{
	/// <summary>
	/// Settings in "Content selection settings" tab.
	/// Selects content that should be included in the unit.
	/// </summary>
	[Serializable]
	public class IncludeExcludeSettings
	{
		public Dictionary<int, IncludeExcludeRule> Rules = new Dictionary<int, IncludeExcludeRule> ();

		/// <summary>
		/// If set to true, content encompassed by a mixed element
		/// (some part is game string, other part isn't) will be
		/// included in its entirety.
		/// </summary>
		public bool IncludeContent;

		internal void CopyData (IncludeExcludeSettings orig)
		{
			this.IncludeContent = orig.IncludeContent;

			// Without this check, copying onto an object that shares the same dictionary would
			// clear the source before it is read.
			if (! Object.ReferenceEquals (this.Rules, orig.Rules)) {
				this.Rules.Clear ();
				foreach (KeyValuePair<int, IncludeExcludeRule> kvp in orig.Rules) {
					// Each rule is cloned so later edits to the copy leave the original's rules
					// untouched.
					this.Rules.Add (kvp.Key, new IncludeExcludeRule (kvp.Value));
				}
			}
		}
	}

	/// <summary>
	/// Rule to be applied to include/exclude selection logic.
	/// </summary>
	[Serializable]
	public class IncludeExcludeRule
	{
		// before/rule/after
		// rule must match within before if before is set
		// rule must match within after if after is set
		public Regex BeforeRule;
		/// <summary>
		/// Any of the three may be null, and a null part is copied as null.
		/// </summary>
		public Regex AfterRule;
		public Regex Rule;

		public IncludeExcludeRule ()
		{
		}

		public IncludeExcludeRule (IncludeExcludeRule orig)
		{
			if (orig.BeforeRule != null)
				this.BeforeRule = new Regex (orig.BeforeRule.ToString ());
			else
				this.BeforeRule = null;
			if (orig.AfterRule != null)
				this.AfterRule = new Regex (orig.AfterRule.ToString ());
			else
				this.AfterRule = null;
			if (orig.Rule != null)
				this.Rule = new Regex (orig.Rule.ToString ());
			else
				this.Rule = null;
		}
	}
}
