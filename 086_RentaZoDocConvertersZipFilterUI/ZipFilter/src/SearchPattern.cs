using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace RentaZo.DocConverters.ZipFilter
{
    /// <summary>
    /// A search pattern of the ZIP filter (in no part; written from its settings UI, which lists them in a grid): a mask
    /// with * and ? for the archive's files (their names, or their paths in the archive when the mask has a folder in it),
    /// and whether the files it matches are imported.
    /// </summary>
    [Serializable]
    public class SearchPattern
    {
        public string PatternSample { get; set; }

        public bool ImportMatchedEntries { get; set; } = true;

        public SearchPattern()
        {
        }

        public SearchPattern(string patternSample, bool importMatchedEntries)
        {
            PatternSample = patternSample;
            ImportMatchedEntries = importMatchedEntries;
        }

        public bool Matches(string entryPath)
        {
            if (string.IsNullOrEmpty(PatternSample))
                return false;
            string path = entryPath.Replace('\\', '/');
            string pattern = PatternSample.Replace('\\', '/');
            string subject = pattern.Contains("/") ? path : path.Substring(path.LastIndexOf('/') + 1);
            string regex = "^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            return Regex.IsMatch(subject, regex, RegexOptions.IgnoreCase);
        }
    }

    /// <summary>
    /// The ZIP filter's search patterns (in no part; written from its settings UI): which of an archive's files are
    /// imported.
    /// </summary>
    [Serializable]
    public class ZipFilterSearchPattern
    {
        /// <summary>Files that no pattern matches are imported.</summary>
        public bool ImportUnmatchedEntries = true;

        public List<SearchPattern> SearchPatternsamples = new List<SearchPattern>();

        /// <summary>
        /// Whether a file of the archive is imported: the patterns that match it decide, the first of them when they
        /// disagree (<paramref name="ambiguous"/> then), else <see cref="ImportUnmatchedEntries"/>.
        /// </summary>
        public bool IsImported(string entryPath, out bool ambiguous)
        {
            List<SearchPattern> matching = SearchPatternsamples.Where(p => p.Matches(entryPath)).ToList();
            ambiguous = matching.Select(p => p.ImportMatchedEntries).Distinct().Count() > 1;
            return matching.Count == 0 ? ImportUnmatchedEntries : matching[0].ImportMatchedEntries;
        }
    }

    /// <summary>
    /// What the settings UI shows of the sample archives (in no part; written from the UI's tree): each archive with its
    /// files, those the patterns leave out marked.
    /// </summary>
    public class FilteredPreviewStructure
    {
        public bool UnAmbiguousFiltering = true;

        public List<FilteredPreviewNode> topLevelNodes = new List<FilteredPreviewNode>();

        public class FilteredPreviewNode
        {
            public string Name;
            public string Tooltip;
            public bool Extractable = true;
            public bool IsFiltered;
            public List<FilteredPreviewNode> embeddedNodes = new List<FilteredPreviewNode>();
        }
    }
}
