/*
 * XML-serializable set of dictation commands for a single language code, stored as
 * string-to-string pairs.
 */
using Bridarix.Utils;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.Controls.Dictation.PersistedData
{
    public class PersistedDictationCommands
    {
        /// <summary>
        /// Leaves LanguageCode and Commands null until the serializer fills them.
        /// </summary>
        public PersistedDictationCommands()
        {
            // For serialization
        }
        public PersistedDictationCommands(string languageCode)
        {
            LanguageCode = languageCode;
            Commands = new SerializableDictionary<string, string>();
        }

        public string LanguageCode
        {
            get;
            set;
        }

        public SerializableDictionary<string, string> Commands
        {
            get;
            set;
        }

        /// <summary>
        /// XmlSerializer gathers unknown elements here when reading and writes them back when
        /// saving, so data from newer formats survives a round trip.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;

    }
}
