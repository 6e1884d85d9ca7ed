using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.CustomerPortal
{
    /// <summary>One source language of the portal and its target languages (null: every supported target).</summary>
    [Serializable]
    public class SupportedLanguagePairsItem
    {
        public string SourceLanguage { get; set; }
        public List<string> TargetLanguages { get; set; }
    }
}
