using System.Collections.Generic;
using System.Windows.Forms;

using RentaZo.Common.ResFx;
using RentaZo.TranslationMemory.Common;
using Telemetry = RentaZo.Common.Telemetry;

namespace RentaZo.Controls
{
    /// <summary>
    /// Extensions to allow converting the options classes into dictionaries used in telemetry.
    /// </summary>
    public static class ReplaceOptionsExtensions
    {
        /// <summary>
        /// Conversion from the ReplaceOptions class.
        /// </summary>
        public static Dictionary<string, string> ToTelemetryEventPayload(this ReplaceOptions o)
        {
            // Keys carry an "R." prefix so replace options stay apart from other option sets in
            // the same telemetry event.
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // Values use ToString, so booleans arrive as "True" or "False"; each key is added
            // once, so Add never throws here.
            dict.Add("R.SaveFormatting", o.SaveFormatting.ToString());
            dict.Add("R.MatchCase", o.MatchCase.ToString());
            dict.Add("R.Regex", o.Regex.ToString());
            dict.Add("R.ExpandedTags", o.ExpandedTags.ToString());
            dict.Add("R.ListResults", o.ListResults.ToString());
            dict.Add("R.AllowReplacementsInSource", o.AllowReplacementsInSource.ToString());
            return dict;
        }
    }
}
