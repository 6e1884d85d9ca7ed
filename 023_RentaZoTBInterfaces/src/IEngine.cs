using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.TBInterfaces
{
    /// <summary>
    /// This call declares a metadata field as returned by the terminology plugin for an entry.
    /// </summary>
    public class Metadata
    {
        public string Name;
        public string Value;
    }

    /// <summary>
    /// One term match for a looked-up segment. These are plain public fields, so any value the
    /// plugin leaves unset keeps its type default.
    /// </summary>
    public class TerminologyResult
    {
        //Required:
        public string ExternalId;
        public RentaZo.Addins.Common.DataStructures.Segment SourceTerm,
            TargetTerm;
        /// <summary>
        /// The matched source term is the span that starts at StartPosInSegment and runs for
        /// LengthInSegment within the segment passed to Lookup.
        /// </summary>
        public int StartPosInSegment, LengthInSegment;

        // 0-100
        public int Confidence;

        // Optional:
        public string TargetLanguage;

        /// <summary>
        /// These lists are optional and may stay null. Entry level covers the whole entry; the
        /// language and term levels are split into source and target sides.
        /// </summary>
        public List<Metadata> EntryLevelMetadata;
        public List<Metadata> LanguageLevelMetadataSource,
            LanguageLevelMetadataTarget;
        public List<Metadata> TermLevelMetadataSource,
         TermLevelMetadataTarget;

        public string PrettyPrintHtml;

        /// <summary>
        /// Color is a value type, so an unset color comes back as Color.Empty, not null.
        /// </summary>
        public Color Color;
    }

    /// <summary>
    /// Created by CreateEngine for a single language pair, and disposable so the host can release
    /// it.
    /// </summary>
    public interface IEngine : IDisposable
    {
        /// <summary>
        /// Create a session using this particular engine.
        /// Sessions are used for maintaining terminology lookups
        /// in parallel.
        /// </summary>
        /// <returns>A new instance of ILookupSession.</returns>
        ISession CreateSession();

        void SetProperty(string name, string value);
    }

    public interface IEnvironment
    {
        String UILang { get; }

        // Call this if something changes that may turn on or off
        // the availability of this plugin in a model.
        void PluginAvailabilityChanged();

        String GetResourceString(string pluginId, string key);

        RentaZo.Addins.Common.DataStructures.AnalyzedSegment BuildWordsOfSegment(RentaZo.Addins.Common.DataStructures.Segment seg);
    }

    public interface IPluginDirector
    {
        /// <summary>
        /// Write-only: the host hands over its environment, and the plugin must keep the reference
        /// itself to use it later.
        /// </summary>
        IEnvironment Environment { set; }

        /// <summary>
        /// Returns true if the plugin supports a language pair.
        /// </summary>
        /// <param name="srcLangName">Source language spec, like "Hungarian".</param>
        /// <param name="trgLangName">Target language spec, like "English (British)".</param>
        /// <returns>True if plugin supports the provided language pair.</returns>
        bool IsLanguagePairSupported(string srcLangName,
            string trgLangName);

        System.Drawing.Image DisplayIcon { get; }

        string FriendlyName { get; }

        string PluginID { get; }

        string CopyrightText { get; }

        void ShowOptionsForm(Form parentForm);

        /// <summary>
        /// Create a new lookup engine for the supplied language pair.
        /// </summary>
        /// <param name="srcLangName">Source language name, same as in IsLanguagePairSupported method.</param>
        /// <param name="trgLangName">Target language spec, same as in IsLanguagePairSupported method.</param>
        IEngine CreateEngine(string srcLangName, string trgLangName);

        /// <summary>
        /// returns true if this plugin has the ability to accept new terminologies.
        /// </summary>
        bool SupportsAddingNewTerms { get; }

        /// <summary>
        /// Returns the URL we can invoke to add a new term to the termbase, with the
        /// source and target language an terms filled.
        /// </summary>
        string GetAddTermsUrl(string externalId,
            string sourceLang, string sourceTerm, string targetLang, string targetTerm);

        /// <summary>
        /// returns true if this plugin has the ability to modify existing entries
        /// in termbases.
        /// </summary>
        bool SupportsModifyingExistingTerms { get; }

        /// <summary>
        /// Returns the URL we can invoke to edit an existing term in the termbase.
        /// </summary>
        string GetModifyTermsUrl(string externalId);

    }

    /// <summary>
    /// Each session is disposable on its own, so parallel lookups can be released separately.
    /// </summary>
    public interface ISession : IDisposable
    {
        /// <summary>
        /// Look up a segment.
        /// </summary>
        /// <param name="segment">Segment to look up.</param>
        /// <returns>Results of lookup.</returns>
        TerminologyResult[] Lookup(RentaZo.Addins.Common.DataStructures.Segment segment);
    }
}
