/*
 * Keeps a bindable list of export path rules plus the name of the default one; lookups scan the
 * list and compare names with ordinal, case-sensitive equality.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RentaZo.Project
{
    [Serializable]
    public class ExportPathRules
    {
        private BindingList<ExportPathRule> rules = null;
        private String defaultRuleName;

        public ExportPathRules()
        {
            rules = new BindingList<ExportPathRule>();
            defaultRuleName = null;
        }

        public bool ContainsRuleName(string ruleName)
        {
            foreach (ExportPathRule item in rules)
            {
                if (item.Name == ruleName)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Neither overload checks for an existing name; call ContainsRuleName first to keep names
        /// unique.
        /// </summary>
        public void AddRule(string name, string rule)
        {
            ExportPathRule newRule = new ExportPathRule(name, rule);
            rules.Add(newRule);
        }

        public void AddRule(ExportPathRule rule)
        {
            rules.Add(rule);
        }


        public void RemoveRule(ExportPathRule rule)
        {
            rules.Remove(rule);
        }

        public ExportPathRule GetDefaultPathRule()
        {
            // Returns the first rule whose name matches, so with duplicate names the earlier one
            // wins; null when none match, and a null DefaultRuleName matches a rule whose name is
            // null.
            foreach (ExportPathRule item in rules)
            {
                if (item.Name == defaultRuleName)
                    return item;
            }
            return null;
        }

        #region properties
        public BindingList<ExportPathRule> Rules
        {
            get { return rules; }
            set { rules = value; }
        }

        public string DefaultRuleName
        {
            get { return defaultRuleName; }
            set { defaultRuleName = value; }
        }
        #endregion

    }
}
