using RentaZo.CommonControls.RegexAssistant;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.CommonControls.RegexAssistant.Models
{
    public class RegexLibraryItem
    {
        [NonSerialized]
        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;

        public string Name { get; set; }
        public string FindRegex { get; set; }
        public string ReplaceRegex { get; set; }
        [XmlArray("Labels")]
        [XmlArrayItem(typeof(RegexLibraryItemLabel), ElementName = "Label")]
        public List<RegexLibraryItemLabel> Labels { get; set; }
        public string Description { get; set; }

        public RegexLibraryItem() { }

        public RegexLibraryItem(string name, string findRegex, string replaceRegex = null, List<RegexLibraryItemLabel> labels = null, string description = null)
        {
            Name = name;
            FindRegex = findRegex;
            ReplaceRegex = replaceRegex;
            Description = description;
            if (labels == null)
            {
                labels = new List<RegexLibraryItemLabel>();
            }
            Labels = labels;
        }

        public RegexLibraryItem Copy()
        {
            return new RegexLibraryItem(Name, FindRegex, ReplaceRegex, new List<RegexLibraryItemLabel>(Labels), Description);
        }
    }
}
