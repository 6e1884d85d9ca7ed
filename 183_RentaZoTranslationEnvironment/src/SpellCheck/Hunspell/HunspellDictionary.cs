using System.Resources;
using System.Xml.Serialization;

namespace RentaZo.TranslationEnvironment.SpellCheck.Hunspell
{
    /// <summary>
    /// HunspellDictionary contains a name, priority, and a flag of the know Hunspell dictionaries.
    /// </summary>
    public class HunspellDictionary
    {
        /// <summary>
        /// Gets or sets name of dictionary
        /// </summary>
        public string Name
        {
            // XmlSerializer maps these property names to the XML element names in
            // HunspellDictionaries.xml, so renaming a property stops that value from being read.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets priority of dictionary
        /// </summary>
        public int Priority
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the flag the dictionary will setup
        /// </summary>
        public bool ToBeInstalled
        {
            get;
            set;
        }
    }
}
