using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using RentaZo.CoreStructures;

using RentaZo.DocConverterFramework.Sdk; // the framework's types this older class names are 148's (Sdk) now
namespace RentaZo.DocConverterFramework.Legacy.Older
{
    public static class ExternalPreviewInfoHelper
    {
        public const string RentaZoSubtitlePlugin = "rentaZoSubtitlePlugin";

        public const string WpmPropertyName = "Wpm";
        public const string CpsPropertyName = "Cps";
        public const string LineLengthLimitPropertyName = "LineLengthLimit";

        /// <summary>
        /// Rebuilds the preview map with every structural label passed through the transformation
        /// dictionary. The document data is passed along unchanged. A null input gives null.
        /// </summary>
        public static ExternalPreviewInfo GetNormalizedExternalPreviewInfo(ExternalPreviewInfo externalPreviewInfo, LabelTransformationDictionary labelTransformationDictionary)
        {
            if (externalPreviewInfo == null)
                return null;

            var newExternalPreviewInfo = new ExternalPreviewInfo(externalPreviewInfo.DocumentData, new Dictionary<int, string>());

            foreach (var labelId2previewId in externalPreviewInfo.PreviewIdsByStructuralLabels)
                newExternalPreviewInfo.AddExternalPreviewId(labelTransformationDictionary.GetNewLabel(labelId2previewId.Key), labelId2previewId.Value);

            return newExternalPreviewInfo;
        }

        /// <summary>
        /// Create a time span instance based on the provided invariant representation.
        /// Time span is represented in the matching culture invariant format ('hh\:mm\:ss\.fff' or 'hh\:mm\:ss,fff').
        /// Separator character between seconds and fractional seconds can be '.' or ','.
        /// Implement as a common method to have one central implementation in case the format is changed.
        /// </summary>
        /// <param name="value">String value of the time representation to be parsed</param>
        public static string GetTimeInInvariantCulture(string value)
        {
            TimeSpan timeSpan;
            // The comma form is parsed with the French culture, whose decimal separator is a
            // comma. The point form is parsed with the invariant culture. Either way the output
            // always uses a point, for example "01:02:03,450" becomes "01:02:03.450".
            if (Regex.IsMatch(value, timeCodeCommaSeparatorPattern) &&
                TimeSpan.TryParse(value, new CultureInfo("fr"), out timeSpan) ||
                Regex.IsMatch(value, timeCodePointSeparatorPattern) &&
                TimeSpan.TryParse(value, CultureInfo.InvariantCulture, out timeSpan) )
                return timeSpan.ToString(@"hh\:mm\:ss\.fff");

            // Null is returned when neither pattern matches or parsing fails. A null value throws
            // from Regex.IsMatch.
            return null;
        }

        /// <summary>
        /// The patterns are not anchored, so a longer string that contains a time code still
        /// matches and is then handed to TryParse.
        /// </summary>
        private const string timeCodeCommaSeparatorPattern = @"[0-9]{2}:[0-9]{2}:[0-9]{2},[0-9]{3}";
        /// <summary>
        /// The unescaped '.' matches any character, so this pattern also accepts the comma form.
        /// </summary>
        private const string timeCodePointSeparatorPattern = @"[0-9]{2}:[0-9]{2}:[0-9]{2}.[0-9]{3}";
    }
}
