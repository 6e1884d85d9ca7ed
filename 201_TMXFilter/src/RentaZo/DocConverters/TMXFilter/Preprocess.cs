using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace RentaZo.DocConverters.TMXFilter
{
    /// <summary>
    /// Reads what the TMX filter's settings offer from a sample file (in no part; written from the settings UI's call):
    /// the values of the units' properties and authors for the filters, and the file's languages for the mapping. The
    /// filter reads the units' properties through it too.
    /// </summary>
    public static class Preprocess
    {
        /// <summary>The mapping's value for a file language the program does not know.</summary>
        public const string UnknownLanguageCode = "___";

        internal const string SubjectProp = "x-subject";
        internal const string ClientProp = "x-client";
        internal const string ProjectProp = "x-project";
        internal const string DomainProp = "x-domain";

        /// <summary>
        /// Adds the sample's property values and authors to the settings' lists (new ones unchecked, known ones as they
        /// are) and its languages to the mapping (with the program's language, or unknown).
        /// </summary>
        public static void FillData(string tmxPath, TMXConfig config)
        {
            var doc = TMXFilter.Load(tmxPath);
            foreach (XmlElement tu in doc.GetElementsByTagName("tu"))
            {
                addValues(config.SubjectList, Properties(tu, SubjectProp));
                addValues(config.ClientList, Properties(tu, ClientProp));
                addValues(config.ProjectList, Properties(tu, ProjectProp));
                addValues(config.DomainList, Properties(tu, DomainProp));
                addValues(config.ChangedByList, ChangedBy(tu));
                foreach (XmlElement tuv in tu.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "tuv"))
                {
                    string lang = TMXFilter.VariantLanguage(tuv);
                    if (!string.IsNullOrEmpty(lang) && !config.LanguageMapping.ContainsKey(lang))
                    {
                        config.LanguageMapping[lang] = TMXFilter.ProgramLanguage(lang, null) ?? UnknownLanguageCode;
                    }
                }
            }
        }

        private static void addValues(SortedDictionary<string, bool> list, IEnumerable<string> values)
        {
            foreach (string value in values)
            {
                if (!list.ContainsKey(value))
                {
                    list[value] = false;
                }
            }
        }

        /// <summary>The values of a unit's properties of one type (the unit's own and its variants').</summary>
        internal static IEnumerable<string> Properties(XmlElement tu, string type)
        {
            return tu.GetElementsByTagName("prop").OfType<XmlElement>()
                .Where(p => string.Equals(p.GetAttribute("type"), type, StringComparison.OrdinalIgnoreCase))
                .Select(p => p.InnerText.Trim())
                .Where(v => v.Length > 0);
        }

        /// <summary>Who changed (or else made) a unit and its variants.</summary>
        internal static IEnumerable<string> ChangedBy(XmlElement tu)
        {
            return new[] { tu }.Concat(tu.ChildNodes.OfType<XmlElement>().Where(e => e.LocalName == "tuv"))
                .Select(e => e.HasAttribute("changeid") ? e.GetAttribute("changeid") : e.GetAttribute("creationid"))
                .Where(v => !string.IsNullOrEmpty(v))
                .Distinct();
        }

        /// <summary>A unit's last change (or else creation) date, null when it has none.</summary>
        internal static DateTime? ChangeDate(XmlElement tu)
        {
            string value = tu.HasAttribute("changedate") ? tu.GetAttribute("changedate") : tu.GetAttribute("creationdate");
            // TMX dates are YYYYMMDDThhmmssZ (UTC).
            if (DateTime.TryParseExact(value, "yyyyMMdd'T'HHmmss'Z'", CultureInfo.InvariantCulture,
                    DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out DateTime date))
            {
                return date;
            }
            return null;
        }
    }
}
