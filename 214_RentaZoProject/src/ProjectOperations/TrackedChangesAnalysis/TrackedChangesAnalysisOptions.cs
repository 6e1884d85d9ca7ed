/*
 * Options for the tracked-changes analysis in a form XmlSerializer can read and write. The two tag
 * weights are ignored as doubles and are instead written and read as invariant-culture strings
 * through the string properties.
 */
using System.Globalization;
using System.Xml.Serialization;

namespace RentaZo.Project.ProjectOperations.TrackedChangesAnalysis
{
    public class TrackedChangesAnalysisOptions
    {
        public bool AreLockedRowsIncluded;
        public bool AreWhitespacesIncluded;

        [XmlIgnore]
        public double TagWeightForChars;

        [XmlIgnore]
        public double TagWeightForWords;

        public TrackedChangesAnalysisOptions()
        {
            // Whitespace counting is on by default. Locked rows stay excluded, because the bool
            // defaults to false.
            AreWhitespacesIncluded = true;
        }

        [XmlElement("TagWeightForChars")]
        public string TagWeightForCharsString
        {
            get
            {
                // F2 always writes two decimals with a dot, for example 0.5 becomes "0.50".
                return TagWeightForChars.ToString("F2", CultureInfo.InvariantCulture);
            }
            set
            {
                tryParseDouble(value, ref TagWeightForChars);
            }
        }

        [XmlElement("TagWeightForWords")]
        public string TagWeightForWordsString
        {
            get
            {
                return TagWeightForWords.ToString("F2", CultureInfo.InvariantCulture);
            }
            set
            {
                tryParseDouble(value, ref TagWeightForWords);
            }
        }

        private void tryParseDouble(string valueString, ref double value)
        {
            double candidate;
            // Only digits and a decimal point are accepted, so "-0.5", " 1" and "1e2" fail. A
            // failed or null input leaves the previous value unchanged.
            var result = double.TryParse(valueString, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out candidate);
            if (result == true)
            {
                value = candidate;
            }
        }
    }
}
