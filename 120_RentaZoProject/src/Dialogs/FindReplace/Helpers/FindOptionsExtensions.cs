/*
 * Turns a FindOptions object into a flat string-to-string dictionary for a telemetry event. Every
 * key has the "F." prefix; most values are the ToString of a boolean or the name of an enum value.
 * One key records the operation, one boolean key records each of four known search scopes, and an
 * extra key lists any other scopes present.
 */
using RentaZo.Common.Telemetry.AppInsights;
using RentaZo.CoreStructures;
using RentaZo.Controls;
using RentaZo.Controls.FindReplace;
using RentaZo.Controls.FindReplace.Model;
using RentaZo.Project.LogicAndData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.Project.Dialogs.FindReplace.Helpers
{
    public static class FindOptionsExtensions
    {
        /// <summary>
        /// The operation is the first true flag in the order Replace, ReplaceAll, HighlightAll,
        /// MarkAll, so if both Replace and MarkAll are set, only "Replace" is reported; with no
        /// flag set the value is "n.a.".
        /// </summary>
        public static Dictionary<string,string> ToTelemetryEventPayload(this FindOptions o)
        {
            Dictionary<string, string> rp = new Dictionary<string, string>();
            if (o.Replace)
                rp.Add("F.Operation", "Replace");
            else if (o.ReplaceAll)
                rp.Add("F.Operation", "ReplaceAll");
            else if(o.HighlightAll)
                rp.Add("F.Operation", "HighlightAll");
            else if(o.MarkAll)
                rp.Add("F.Operation", "MarkAll");
            else
                rp.Add("F.Operation", "n.a.");
            rp.Add("F.ListResults", o.ListResults.ToString());
            rp.Add("F.Regex", o.Regex.ToString());
            rp.Add("F.ExpandedTags", o.ExpandedTags.ToString());
            // Each known scope gets its own key whose value is "True" or "False", so these four
            // keys are always present.
            rp.Add("F.FindWhereScopeTarget", o.FindWhere.Contains(FindWhereScope.Target).ToString());
            rp.Add("F.FindWhereScopeSource", o.FindWhere.Contains(FindWhereScope.Source).ToString());
            rp.Add("F.FindWhereScopeContextId", o.FindWhere.Contains(FindWhereScope.ContextId).ToString());
            rp.Add("F.FindWhereScopeComment", o.FindWhere.Contains(FindWhereScope.Comment).ToString());
            // Scopes other than the four above are joined with spaces under one key, which is
            // added only when at least one such scope exists.
            var otherFindWhereScopes = o.FindWhere.Where(fw => !(fw == FindWhereScope.Target || fw == FindWhereScope.Source || fw == FindWhereScope.Comment || fw == FindWhereScope.ContextId));
            if (otherFindWhereScopes.Count() > 0)
                rp.Add("F.FindWhereScopeUnknown", string.Join(" ", otherFindWhereScopes.Select(fw => fw.ToString())));
            // Enum.GetName returns null for a value that is not a defined member, so this entry
            // can hold null.
            rp.Add("F.SelectedScope", Enum.GetName(typeof(UserFriendlyScopeNames),o.SelectedScope));
            rp.Add("F.CaseSensitive", o.CaseSensitive.ToString());
            rp.Add("F.MatchType", Enum.GetName(typeof(FindMatchType), o.MatchType));

            return rp;
        }

    }
}
