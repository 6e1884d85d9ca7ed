/*
 * Holds property-name constants and two helpers. One rebuilds an ExternalPreviewInfo with its
 * structural labels remapped. The other rewrites a time code such as 00:01:02,500 into a
 * culture-neutral hh:mm:ss.fff string.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverterFramework.Sdk
{
    public static class ExternalPreviewInfoHelper
    {
        public const string RentaZoSubtitlePlugin = "rentaZoSubtitlePlugin";

        public const string WpmPropertyName = "Wpm";
        public const string CpsPropertyName = "Cps";
        public const string LineLengthLimitPropertyName = "LineLengthLimit";

        private const string timeCodeCommaSeparatorPattern = "[0-9]{2}:[0-9]{2}:[0-9]{2},[0-9]{3}";
        private const string timeCodePointSeparatorPattern = "[0-9]{2}:[0-9]{2}:[0-9]{2}.[0-9]{3}";

        public static ExternalPreviewInfo GetNormalizedExternalPreviewInfo(ExternalPreviewInfo externalPreviewInfo, LabelTransformationDictionary labelTransformationDictionary, int labelShift = 0)
        {
            if (externalPreviewInfo == null)
                return null;

            var originalPreviewDictionary = externalPreviewInfo.PreviewIdsByStructuralLabels;

            var normalizedPreviewInfo = new ExternalPreviewInfo(externalPreviewInfo.DocumentData, new System.Collections.Generic.Dictionary<int, string>());

            foreach (var item in originalPreviewDictionary)
            {
                // Each old label is shifted first and then mapped, so key 5 with labelShift 2 is
                // stored under GetNewLabel(7); the preview id string and DocumentData pass through
                // as they are.
                normalizedPreviewInfo.AddExternalPreviewId(labelTransformationDictionary.GetNewLabel(item.Key + labelShift), item.Value);
            }

            return normalizedPreviewInfo;
        }

        public static string GetTimeInInvariantCulture(string value)
        {
            TimeSpan ts;
            // Both patterns are unanchored, and the '.' in the second one matches any character,
            // so the comma form is tried first with French culture, whose decimal separator is a
            // comma; "00:01:02,500" returns "00:01:02.500", and text that neither branch parses
            // returns null.
            if ((Regex.IsMatch(value, timeCodeCommaSeparatorPattern) && TimeSpan.TryParse(value, new CultureInfo("fr"), out ts))
                || (Regex.IsMatch(value, timeCodePointSeparatorPattern) && TimeSpan.TryParse(value, CultureInfo.InvariantCulture, out ts)))
            {
                return ts.ToString(@"hh\:mm\:ss\.fff");
            }
            return null;
        }
    }
}
