using System;

namespace RentaZo.Networking.Common.CustomerPortal
{
    /// <summary>A project template with the languages it will have after an edit.</summary>
    [Serializable]
    public class TemplateChange
    {
        public Guid Guid { get; set; }
        public string SourceLanguage { get; set; }
        public string[] TargetLanguages { get; set; }
    }
}
