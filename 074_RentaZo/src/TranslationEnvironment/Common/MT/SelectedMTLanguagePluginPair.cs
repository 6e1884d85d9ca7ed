using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace RentaZo.TranslationEnvironment.Common.MT
{
    /// <summary>
    /// The machine-translation plugin chosen for one language pair of a project (the MT selector's
    /// result, sent with the pre-translation options).
    /// </summary>
    [Serializable]
    public class SelectedMTLanguagePluginPair
    {
        /// <summary>
        /// The chosen plugin is also the pair's one pre-translation plugin (a null id gives no list).
        /// </summary>
        public SelectedMTLanguagePluginPair(string sourceLangCode, string targetLangCode, string selectedPluginId)
        {
            SourceLangCode = sourceLangCode;
            TargetLangCode = targetLangCode;
            SelectedPluginId = selectedPluginId;
            PreTranslationPluginIdList = selectedPluginId == null ? null : new List<string> { selectedPluginId };
        }

        /// <summary>
        /// The pair with its pre-translation plugins; the first one is the selected plugin (120's pre-translate controller
        /// passes the plugins of the project's MT settings or translation environment).
        /// </summary>
        public SelectedMTLanguagePluginPair(string sourceLangCode, string targetLangCode, List<string> preTranslationPluginIds)
            : this(sourceLangCode, targetLangCode, preTranslationPluginIds?.FirstOrDefault())
        {
            PreTranslationPluginIdList = preTranslationPluginIds;
        }

        public string SourceLangCode { get; private set; }

        public string TargetLangCode { get; private set; }

        public string SelectedPluginId { get; private set; }

        /// <summary>
        /// The plugins that pre-translation uses for this pair; null when none.
        /// </summary>
        public List<string> PreTranslationPluginIdList;

        /// <summary>
        /// The pair and its plugins as an XML element (120's pre-translation options log it with the other settings).
        /// </summary>
        public string ToXmlString()
        {
            return new XElement(nameof(SelectedMTLanguagePluginPair),
                new XAttribute(nameof(SourceLangCode), SourceLangCode ?? ""),
                new XAttribute(nameof(TargetLangCode), TargetLangCode ?? ""),
                new XAttribute(nameof(SelectedPluginId), SelectedPluginId ?? ""),
                PreTranslationPluginIdList?.Select(id => new XElement("PreTranslationPluginId", id))).ToString(SaveOptions.DisableFormatting);
        }
    }
}
