using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.ZipFilter
{
    /// <summary>
    /// The ZIP filter's settings (in no part; written from its settings UI, 086): the search patterns that pick the
    /// archive's files to import, and the sample archives the UI previews them on; saved and loaded as a filter setting.
    /// </summary>
    [Serializable]
    public class ZipFilterConfiguration : ParagraphBasedConverterConfigBase
    {
        private const string Val_FilterName = "Zip filter";
        private const string Val_Version = "1";

        public ZipFilterSearchPattern ZipFilterSearchPattern = new ZipFilterSearchPattern();

        public List<string> SampleFiles = new List<string>();

        public ZipFilterConfiguration()
            : base(false, false, false)
        {
        }

        /// <summary>An archive is first in a chain only: its files go to their own filters.</summary>
        public override ChainingInformation ChainingInformation => new ChainingInformation(true, false, false, false, false, false, false);

        /// <summary>Adds a pattern that imports what it matches; false for an empty pattern or one already there.</summary>
        public bool AddPattern(string pattern)
        {
            if (string.IsNullOrWhiteSpace(pattern) || ZipFilterSearchPattern.SearchPatternsamples.Any(p => p.PatternSample == pattern))
                return false;
            ZipFilterSearchPattern.SearchPatternsamples.Add(new SearchPattern(pattern, true));
            return true;
        }

        public bool RemovePattern(string pattern)
        {
            return ZipFilterSearchPattern.SearchPatternsamples.RemoveAll(p => p.PatternSample == pattern) > 0;
        }

        public void AddSampleFiles(List<string> files)
        {
            foreach (string file in files)
                if (!SampleFiles.Contains(file))
                    SampleFiles.Add(file);
        }

        public void RemoveSampleFile(string file)
        {
            SampleFiles.Remove(file);
        }

        /// <summary>The sample archives with their files, those the patterns leave out marked; an archive that can't be read is marked.</summary>
        public FilteredPreviewStructure GetAvailableFilteredPreviewStructure()
        {
            var structure = new FilteredPreviewStructure();
            foreach (string sample in SampleFiles)
            {
                var node = new FilteredPreviewStructure.FilteredPreviewNode { Name = Path.GetFileName(sample), Tooltip = sample };
                try
                {
                    foreach (string entry in ZipFilter.EntryPaths(sample))
                    {
                        bool imported = ZipFilterSearchPattern.IsImported(entry, out bool ambiguous);
                        if (ambiguous)
                            structure.UnAmbiguousFiltering = false;
                        node.embeddedNodes.Add(new FilteredPreviewStructure.FilteredPreviewNode { Name = entry, Tooltip = entry, IsFiltered = !imported });
                    }
                }
                catch (Exception)
                {
                    node.Extractable = false;
                }
                structure.topLevelNodes.Add(node);
            }
            return structure;
        }

        public override void CopyData(DocumentConverterConfigurationBase config)
        {
            var other = config as ZipFilterConfiguration;
            if (other == null)
                throw new InvalidDataException("Filter configuration resource data file does not match filter.");
            if (ReferenceEquals(other, this))
                return;
            base.baseCopyData(other);
            using (var ms = new MemoryStream())
            {
                other.SaveDataContent(ms);
                ms.Position = 0;
                this.LoadDataContent(ms);
            }
        }

        public override void SaveDataContent(Stream stream)
        {
            using (var stm = new NonClosingStream(stream))
            using (var w = new XmlTextWriter(stm, Encoding.UTF8))
            {
                w.WriteStartElement("RentaZoFilterConfiguration");
                w.WriteAttributeString("filtername", Val_FilterName);
                w.WriteAttributeString("version", Val_Version);
                w.WriteAttributeString("importunmatched", ZipFilterSearchPattern.ImportUnmatchedEntries.ToString());
                foreach (SearchPattern pattern in ZipFilterSearchPattern.SearchPatternsamples)
                {
                    w.WriteStartElement("pattern");
                    w.WriteAttributeString("import", pattern.ImportMatchedEntries.ToString());
                    w.WriteString(pattern.PatternSample);
                    w.WriteEndElement();
                }
                foreach (string sample in SampleFiles)
                    w.WriteElementString("sample", sample);
                w.WriteFullEndElement();
            }
        }

        public override void LoadDataContent(Stream stream)
        {
            var doc = new XmlDocument();
            try
            {
                using (var reader = new XmlTextReader(stream) { DtdProcessing = DtdProcessing.Ignore })
                    doc.Load(reader);
            }
            catch (XmlException e)
            {
                throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.", e);
            }
            XmlElement root = doc.DocumentElement;
            if (root == null || root.Name != "RentaZoFilterConfiguration" || root.GetAttribute("filtername") != Val_FilterName
                || root.GetAttribute("version") != Val_Version)
                throw new InvalidDataException("Filter configuration resource data file is corrupt or does not match filter.");

            ZipFilterSearchPattern = new ZipFilterSearchPattern { ImportUnmatchedEntries = bool.Parse(root.GetAttribute("importunmatched")) };
            foreach (XmlElement pattern in root.SelectNodes("pattern"))
                ZipFilterSearchPattern.SearchPatternsamples.Add(new SearchPattern(pattern.InnerText, bool.Parse(pattern.GetAttribute("import"))));
            SampleFiles = root.SelectNodes("sample").OfType<XmlElement>().Select(e => e.InnerText).ToList();
        }
    }
}
