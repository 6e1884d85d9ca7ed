/*
 * XML-serializable list of per-language command sets, starting out empty rather than null.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.Controls.Dictation.PersistedData
{
    public class PersistedDictationCommandsList
    {
        public PersistedDictationCommandsList()
        {
            DictationCommands = new List<PersistedDictationCommands>();
        }
        public List<PersistedDictationCommands> DictationCommands
        {
            get;
            set;
        }
        /// <summary>
        /// Unknown XML elements are kept here, so they are preserved when the list is saved again.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;
    }
}
