using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace RentaZo.Common
{
	/// <summary>
	/// Parent for pathrule classes. Contains the list of pathrules
	/// and the name of the default pathrule in case no pathrule is applied to the file
	/// to be exported.
	/// </summary>
	public class ExportPathRules
	{
		private BindingList<ExportPathRule> rules;
		private string defaultRuleName;

        /// <summary>
        /// Initializes decendant object with empty pathrule list
        /// </summary>
		public ExportPathRules()
		{
			rules = new BindingList<ExportPathRule>();
			defaultRuleName = null;
		}
        /// <summary>
        /// Returns true if the name is contained in the pathrules
        /// </summary>
        /// <param name="ruleName">The name of the pathrule to be checked [string]</param>
		public bool ContainsRuleName(string ruleName)
		{
			// Exact, case-sensitive name comparison that stops at the first match.
			foreach (ExportPathRule rule in rules)
			{
				if (rule.Name == ruleName)
				{
					return true;
				}
			}
			return false;
		}

        /// <summary>
        /// Adds a pathrule to the pathrules list
        /// </summary>
        /// <param name="name">The name of the pathrule to be added</param>
        /// <param name="rule">The pathrule string to be added</param>
		public void AddRule(string name, string rule)
		{
			// Duplicate names are not rejected. Lookups by name then see only the first rule with
			// that name.
			ExportPathRule pathRule = new ExportPathRule(name, rule);
			rules.Add(pathRule);
		}
        /// <summary>
        /// The same as AddRule(string name, string rule) but the pathrule is
        /// already in one object
        /// </summary>
        /// <see cref="AddRule(string name, string rule)"/>
        /// <see cref="ExportPathRule"/>
		public void AddRule(ExportPathRule rule)
		{
			rules.Add(rule);
		}
		/// <summary>
		/// Removes object from the list (overload because of standard naming convention)
		/// </summary>
        /// <param name="rule">The object to be removed from the list</param>
        /// <see cref="ExportPathRule"/>
		public void RemoveRule(ExportPathRule rule)
		{
			// Removing the default rule leaves DefaultRuleName unchanged, so GetDefaultPathRule
			// returns null afterwards.
			rules.Remove(rule);
		}
        /// <summary>
        /// Returns the pathrule object, that should be applied by default
        /// to a file to be exported. This is pathruleName in ExportParams class.
        /// If no pathrule is to be applied this one should be null
        /// </summary>
        /// <see cref="ExportParams"/>
		public ExportPathRule GetDefaultPathRule()
		{
			// Returns the first rule whose name equals DefaultRuleName, or null when no rule
			// matches.
			foreach (ExportPathRule rule in rules)
			{
				if (rule.Name == defaultRuleName)
				{
					return rule;
				}
			}
			return null;
		}

		/// <summary>
		/// The list of pathrule objects
		/// </summary>
		/// <see cref="RentaZo.Common.ExportPathRule"/>
		public BindingList<ExportPathRule> Rules
		{
			// Replaces the whole list, including any binding held on the old one. Null is
			// accepted, but the other members then throw.
			set
			{
				rules = value;
			}
			get
			{
				return rules;
			}
		}
		/// <summary>
		/// The name of the default pathrule to be applied to a file to be exported
		/// </summary>
		public string DefaultRuleName
		{
			get
			{
				return defaultRuleName;
			}
			set
			{
				// The name is not checked against Rules, so a name that matches no rule is
				// allowed.
				defaultRuleName = value;
			}
		}

	}
}
