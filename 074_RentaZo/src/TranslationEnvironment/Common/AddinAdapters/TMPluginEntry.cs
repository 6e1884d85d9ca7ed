using System;

namespace RentaZo.TranslationEnvironment.Common.AddinAdapters
{
    /// <summary>
    /// The metadata of a TM plug-in hit's entry, as the hit details show it (empty or MinValue when not known).
    /// </summary>
    public class TMPluginEntry
    {
        public string ProjectID { get; set; }
        public string ClientID { get; set; }
        public string Domain { get; set; }
        public string Subject { get; set; }
        public string Document { get; set; }
        public string CreatingUser { get; set; }
        public DateTime CreationDate { get; set; }
    }
}
