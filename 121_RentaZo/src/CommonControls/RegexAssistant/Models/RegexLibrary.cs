using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using Bridarix.Utils;

namespace RentaZo.CommonControls.RegexAssistant.Models
{
    [XmlRoot("RegexLibrary")]
    public class RegexLibrary
    {        
        [NonSerialized]
        private Dictionary<string, RegexLibraryItem> customRegexLibrary;

        [NonSerialized]
        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;

        [XmlIgnore]
        public Dictionary<string, RegexLibraryItem> CustomRegexLibrary
        {
            get { return customRegexLibrary; }
        }

        [XmlIgnore]   
        public List<RegexLibraryItem> CustomLibraryItemsSortedByName
        {
            get
            {
                if (customRegexLibrary == null || customRegexLibrary.Count <= 0)
                    return null;

                return customRegexLibrary.Values.OrderBy(x => x.Name).ToList();
            }
        }

        [XmlArray("Items")]
        [XmlArrayItem(typeof(RegexLibraryItem), ElementName = "Item")]
        public List<RegexLibraryItem> Items { get; set; } = new List<RegexLibraryItem>();

        public RegexLibrary() { }

        public void Save(string savePath = null, bool saveLabels = true)
        {
            string pathToSave = savePath ?? configPath;
            Items = customRegexLibrary != null ? customRegexLibrary.Values.ToList() : Items;
            if (!saveLabels)
            {
                Items.ForEach(x => x.Labels.Clear());
            }
            SerializationHelper.SerializeXML(this, pathToSave);
        }

        /// <summary>
        /// Xml configuration file containing a list of the user's saved custom Regex.
        /// </summary>
        private static readonly string configPath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RentaZo", "RegexLibrary.xml"));

        public void Load()
        {
            var customRegex = SerializationHelper.DeserializeXMLFallbackToNullOnError<RegexLibrary>(configPath);
            if (customRegex == null)
                return;

            foreach (var item in customRegex.Items)
            {
                AddRegexToCustomLibrary(item, false);
            }

            Save();
        }

        public static RegexLibrary Load(string loadPath)
        {           
            return SerializationHelper.DeserializeXMLFallbackToNullOnError<RegexLibrary>(loadPath);
        }

        /// <summary>
        /// This method adds a new Regex to the custom Regex dictionary, renaming it with a number if there is already another Regex with the same name.
        /// </summary>
        /// <param name="customRegex">
        /// The Regex which will be added to the custom library.
        /// </param>
        public void AddRegexToCustomLibrary(RegexLibraryItem customRegex, bool toSave = true)
        {
            if(customRegexLibrary == null)
            {
                customRegexLibrary = new Dictionary<string, RegexLibraryItem>();
            }

            if (!customRegexLibrary.ContainsKey(customRegex.Name))
            {
                customRegexLibrary.Add(customRegex.Name, customRegex);
                
                if(toSave)
                {
                    Save();
                }
            }
            else
            {
                var match = System.Text.RegularExpressions.Regex.Match(customRegex.Name, @"\(([1-9][0-9]?)\)$");
                if (match.Length > 0)
                {
                    byte newNumber = byte.Parse(match.Groups[1].Value);
                    string innerName = System.Text.RegularExpressions.Regex.Replace(customRegex.Name, @"\(([1-9][0-9]?)\)$", "") + "({0})";
                    while (customRegexLibrary.ContainsKey(string.Format(innerName, newNumber)))
                        newNumber++;

                    customRegex.Name = string.Format(innerName, newNumber);
                }
                else
                    customRegex.Name += "(1)";

                AddRegexToCustomLibrary(customRegex, toSave);
            }
        }

        public void OverwriteRegexInCustomLibrary(RegexLibraryItem customRegex)
        {
            if (customRegexLibrary == null)
            {                
                return;
            }
            if (!customRegexLibrary.ContainsKey(customRegex.Name))
            {
                return;
            }
            var currentCustomRegex = customRegexLibrary[customRegex.Name];
            currentCustomRegex.FindRegex = customRegex.FindRegex;
            currentCustomRegex.ReplaceRegex = customRegex.ReplaceRegex;
            currentCustomRegex.Labels = customRegex.Labels;
            currentCustomRegex.Description = customRegex.Description;

            Save();
        }

        public void EditRegexInCustomLibrary(string oldName, RegexLibraryItem customRegex)
        {
            if (customRegexLibrary == null)
            {
                return;
            }
            if (customRegexLibrary.ContainsKey(oldName))
            {
                if (customRegex.Name != oldName)
                    customRegexLibrary.Remove(oldName);

                customRegexLibrary[customRegex.Name] = customRegex;
            }

            Save();
        }

        public void RemoveRegexFromCustomLibrary(string name)
        {
            if(customRegexLibrary == null)
            {
                return;
            }

            if(customRegexLibrary.ContainsKey(name))
            {
                customRegexLibrary.Remove(name);
            }

            Save();
        }      
    }
}
