using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.CommonControls.RegexAssistant.Models
{
    public class RegexLibraryItemLabel
    {
        [NonSerialized]
        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;

        public string Value { get; set; }
    }

    public static class RegexLibraryItemLabelHelper
    {
        public static List<RegexLibraryItemLabel> GetRegexLibraryItemLabelsFromString(string labels)
        {
            if (labels == string.Empty)
            {
                return null;
            }
            if (labels == null)
            {
                return null;
            }
            return labels.Split(',')
                .Select(x => x.Trim())
                .Distinct()
                .Where(x => !string.IsNullOrEmpty(x))
                .Select(x => new RegexLibraryItemLabel { Value = x })
                .ToList();
        }

        public static string GetStringFromRegexLibraryItemLabels(List<RegexLibraryItemLabel> labels)
        {
            return string.Join(", ", labels.Select(x => x.Value));
        }
    }
}
