using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.Resources.TranslationMemories
{
    /// <summary>
    /// Configurable settings for TMX import.
    /// </summary>
    [DataContract]
    public class TmxImportConfiguration
    {
        /// <summary>
        /// List of source language codes.
        /// </summary>
        [DataMember]
        public readonly String[] SourceLangCodes;
        /// <summary>
        /// List of target language codes.
        /// </summary>
        [DataMember]
        public readonly String[] TargetLangCodes;
        /// <summary>
        /// True to interpret 8-bit codes as Trados culture ID/DB code and perform language mapping accordingly.
        /// </summary>
        [DataMember]
        public readonly bool ProcessTradosTmx;
        /// <summary>
        /// True to interpret &lt;rentazo><seg>...&lt;/seg>...&lt;/rentazo> formatting,
        /// or false to remove this data.
        /// </summary>
        [DataMember]
        public readonly bool ImportRentaZoFormatting;
        /// <summary>
        /// True to create tags for &lt;ut> strings.
        /// </summary>
        [DataMember]
        public readonly bool ImportUtAsTag;
        /// <summary>
        /// True to interpret X1/X2/Bx/Ex/Ph strings as placeholders.
        /// </summary>
        [DataMember]
        public readonly bool CustomTags;

        /// <summary>
        /// The language arrays are stored by reference and may be null or empty.
        /// </summary>
        public TmxImportConfiguration(String[] sourceLangCodes, String[] targetLangCodes, bool processTradosTmx, bool importRentaZoFormatting, 
            bool importUtAsTag, bool customTags)
        {
            SourceLangCodes = sourceLangCodes;
            TargetLangCodes = targetLangCodes;
            // Takes effect only for TMX that uses Trados codes.
            ProcessTradosTmx = processTradosTmx;
            ImportRentaZoFormatting = importRentaZoFormatting;
            ImportUtAsTag = importUtAsTag;
            CustomTags = customTags;
        }
    }

    /// <summary>
    /// This class has no members and is not a data contract.
    /// </summary>
    public class TmxImportSettings
    {

    }
}
