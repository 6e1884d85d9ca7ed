using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.NGTB.LegacyApi;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase
{
    /// <summary>
    /// NGTB implementation of the RentaZo.Termbase.Common.ITermBaseFactory interface.
    /// Open/Create/GetInfo/Delete/Rename/AssertCompatibleVersion/SetReadOnly/GetOfflineRights
    /// delegate to RentaZo.NGTB.LegacyApi.TermBaseAdapter.
    /// </summary>
    public class NgtbTermBaseFactory : ITermBaseFactory
    {

        public void InitModule()
        {
        }

        public void InitModule(CustomConfig options)
        {
        }

        public ITermBase Open(string path)
        {
            return TermBaseAdapter.OpenAuto(path);
        }

        public ITermBase Create(TBGlobalInfo info, TBMetaDefinitionData metaDefs, TBMetaData customMetas)
        {
            var tb = TermBaseAdapter.Create(info);
            if (metaDefs != null)
            {
                ((TermBaseAdapter)tb).RegisterCustomMetaDefinitions(metaDefs);
            }
            return tb;
        }

        public void Delete(string path)
        {
            TermBaseAdapter.Delete(path);
        }

        public void Rename(string path, string newName)
        {
            TermBaseAdapter.Rename(path, newName);
        }

        public TBGlobalInfo GetInfo(string path)
        {
            return TermBaseAdapter.GetInfo(path);
        }

        public void AssertCompatibleVersion(string path)
        {
            TermBaseAdapter.AssertCompatibleVersion(path);
        }

        public void SetReadOnly(string path, bool readOnly)
        {
            TermBaseAdapter.SetReadOnly(path, readOnly);
        }

        public int GetOfflineRights(string path)
        {
            return TermBaseAdapter.GetOfflineRights(path);
        }

        public List<TBMetaDefinition> DefaultMetaDefinitions => TermBaseAdapter.GetBuiltInMetaDefinitions();

        #region CPM Implementation

        /// <summary>
        /// Checks if custom prefix features are available for the specified language.
        /// </summary>
        /// <param name="lang">The language code to check.</param>
        /// <returns>True if custom prefix is available for the language; otherwise, false.</returns>
        public bool IsCustomPrefixAvailable(string lang)
        {
            return NGTB.Tokenization.TokenizerFactory.IsFuzzyCapable(lang);
        }

        /// <summary>
        /// Parses text containing CPM wildcard characters and converts them to internal positions.
        /// </summary>
        /// <param name="text">The text containing wildcard characters.</param>
        /// <param name="lang">The language code for tokenization.</param>
        /// <param name="cleanText">Output: text with wildcards removed.</param>
        /// <param name="prefixBoundaries">Output: array of character positions where prefixes end.</param>
        /// <returns>True if parsing succeeded; false if boundaries are invalid.</returns>
        public bool TryParseCPMWildCards(string text, string lang, ref string cleanText, ref int[] prefixBoundaries)
        {
            if (!IsCustomPrefixAvailable(lang))
            {
                // No prefix support - just return original text
                cleanText = text;
                prefixBoundaries = null;
                return true;
            }

            var boundaries = new System.Collections.Generic.List<int>();
            var cleanedText = new System.Text.StringBuilder();
            
            // First pass: extract clean text and find wildcard positions
            for (int i = 0; i < text.Length; i++)
            {
                char ch = text[i];
                
                if (ch == '|' || ch == '*')
                {
                    // Found a wildcard character
                    boundaries.Add(cleanedText.Length);
                }
                else
                {
                    // Regular character - add to clean text
                    cleanedText.Append(ch);
                }
            }

            cleanText = cleanedText.ToString();
            var boundaryArray = boundaries.ToArray();
            
            // Validate boundaries
            if (!ValidatePrefixBoundaries(cleanText, lang, boundaryArray))
            {
                cleanText = string.Empty;
                prefixBoundaries = Array.Empty<int>();
                return false;
            }

            prefixBoundaries = boundaries.Count > 0 ? boundaryArray : null;
            return true;
        }

        /// <summary>
        /// Validates that prefix boundaries are at valid tokenization positions.
        /// </summary>
        /// <param name="cleanText">The text without wildcard characters.</param>
        /// <param name="lang">The language code to use for tokenization validation.</param>
        /// <param name="prefixBoundaries">Array of character positions where prefixes end.</param>
        /// <returns>True if all boundaries are valid; otherwise, false.</returns>
        public bool ValidatePrefixBoundaries(string cleanText, string lang, int[] prefixBoundaries)
        {
            if (!IsCustomPrefixAvailable(lang) || prefixBoundaries == null || prefixBoundaries.Length == 0)
            {
                return true; // No validation needed
            }

            // Check that all boundaries are within text bounds
            foreach (int boundary in prefixBoundaries)
            {
                if (boundary < 0 || boundary > cleanText.Length)
                {
                    return false;
                }
            }

            // Consecutive boundaries must be separated by whitespace
            var sortedBoundaries = new System.Collections.Generic.List<int>(prefixBoundaries);
            sortedBoundaries.Sort();

            for (int i = 1; i < sortedBoundaries.Count; i++)
            {
                int prev = sortedBoundaries[i - 1];
                int current = sortedBoundaries[i];

                bool hasSpaceBetweenBoundaries = false;
                for (int k = prev; k < current && k < cleanText.Length; k++)
                {
                    if (char.IsWhiteSpace(cleanText[k]))
                    {
                        hasSpaceBetweenBoundaries = true;
                        break;
                    }
                }

                if (!hasSpaceBetweenBoundaries)
                {
                    return false;
                }
            }

            return true; // All boundaries are valid 
        }

        #endregion

        /// <summary>
        /// Migrates the legacy termbase in the directory of the given info in place.
        /// </summary>
        public void MigrateLegacy(TBGlobalInfo info, SetMaxProgress setMaxProgress, StepProgress stepProgress, bool createBackup)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            var dir = info.Directory ?? string.Empty;

            // Forward MigrationProgress reports to the SetMaxProgress / StepProgress delegates.
            int totalReported = 0;
            var forwarder = new BridgedProgress(p =>
            {
                if (totalReported == 0 && p.EntriesProcessed > 0)
                {
                    setMaxProgress?.Invoke(p.EntriesProcessed);
                    totalReported = p.EntriesProcessed;
                }
                stepProgress?.Invoke();
            });

            TermBaseAdapter.MigrateInPlace(dir, forwarder);
        }

        /// <summary>
        /// Tiny IProgress forwarder used to bridge MigrateInPlace's structured progress shape
        /// into the legacy SetMaxProgress/StepProgress delegates.
        /// </summary>
        private sealed class BridgedProgress : System.IProgress<MigrationProgress>
        {
            private readonly Action<MigrationProgress> _report;

            public BridgedProgress(Action<MigrationProgress> report)
            {
                _report = report;
            }

            public void Report(MigrationProgress value)
            {
                _report(value);
            }
        }
    }
}
