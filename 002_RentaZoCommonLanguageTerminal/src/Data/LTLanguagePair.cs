/*
 * A source and target language pair with an id, a native-target flag and an experience value.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace RentaZo.Common.LanguageTerminal.Data
{
    public class LTLanguagePair
    {
        public LTLanguagePair()
        {
        }

        /// <summary>
        /// Experience is an sbyte, so callers must keep it within -128 to 127.
        /// </summary>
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

        /// <summary>
        /// Extra XML elements round-trip through this array.
        /// </summary>
        [XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;
    }
}
