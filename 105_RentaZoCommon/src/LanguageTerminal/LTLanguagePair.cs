/*
 * A source-to-target language pair with its Guid, an experience level and whether the target is
 * native. It is stored in the languages cache and matched there by exact source and target
 * strings; the parameterless constructor serves deserialization.
 */
using System;
using System.Xml.Serialization;

namespace RentaZo.Common.LanguageTerminal
{
    public class LTLanguagePair
    {
        [XmlAnyElement]
        public System.Xml.XmlElement[] __forwardCompatibleElements;

        public LTLanguagePair() { }

        public LTLanguagePair(Guid id, sbyte experience, string sourceLanguage, string targetLanguage, bool isTargetNative)
        {
            Id = id;
            Experience = experience;
            SourceLanguage = sourceLanguage;
            TargetLanguage = targetLanguage;
            IsTargetNative = isTargetNative;
        }

        public sbyte Experience { get; set; }

        public Guid Id { get; set; }

        public bool IsTargetNative { get; set; }

        public string SourceLanguage { get; set; }

        public string TargetLanguage { get; set; }
    }
}
