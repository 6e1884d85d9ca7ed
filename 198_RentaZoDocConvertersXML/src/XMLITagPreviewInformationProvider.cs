using System;
using System.Text;
using System.Collections.Generic;
using RentaZo.Common;
using System.Xml;
using System.IO;

namespace RentaZo.DocConverters.XML
{
    /// <summary>
    /// This class is used to build up a database of ITags which can later be replaced
    /// with html replacements in the html preview files.
    /// </summary>
    class XMLITagPreviewInformationProvider : IITagPreviewInformationProvider
    {
        #region Constants

        private const string FileName = "XMLITagPreviewInfo.xml";
        private const string Tag_XMLITagPreviewInformations = "XMLITagPreviewInformations";

        #endregion Constants

        #region Private members

        private List<ITagPreviewInfo> itpis = new List<ITagPreviewInfo>();

        #endregion Private members

        #region Internal members

        #region Static

        public static string GetLabelReplacementForLabel(string labid)
        {
            return "#" + labid.Substring(1) + "#";
        }

        #endregion Static

        public string GetHtmlReplacementForTag(RentaZo.Common.ITag it, Segment seg)
        {
            foreach (ITagPreviewInfo itpi in this.itpis)
            {
                if (itpi.Compare(it)) return itpi.PreviewValue == null ? string.Empty : itpi.PreviewValue;
            }

            return "";
        }

        /// <summary>
        /// Registers an ITag and inserts its preview delimiters into the segment.
        /// </summary>
        /// <param name="iTag">Tag to process</param>
        /// <param name="s">Segment which it is part of</param>
        /// <returns>Segment in which this ITag has been replaced</returns>
        internal Segment HandleITag(ITag iTag, Segment s)
        {
            ITagPreviewInfo itpi = new ITagPreviewInfo(iTag, itpis.Count);
            this.itpis.Add(itpi);
            Segment newSegment = new Segment();
            // The segment text gets an empty start/end marker pair appended, so the rendered tag
            // lands between the two markers in the transformed file.
            newSegment.InsertString(0, s.Text + itpi.StartDelimiter + itpi.EndDelimiter, false, false, false);
            //Adding the preceding tags.
            for (int i = 0; i < s.Tags.Count - 1; i++) newSegment.AddTag(s.Tags[i]);
            //Adding the inline tag
            ITag newt = itpi.Tag;
            // Places the inline tag right after the start marker, e.g. text of length 10 and
            // marker "MMQITP3|" of length 8 gives position 18.
            newt.Position = s.Text.Length + itpi.StartDelimiter.Length;
            newSegment.AddTag(newt);
            //Adding the post-tag.
            SegmentPart sp = s.Tags[s.Tags.Count - 1] as SegmentPart;
            // The post-tag is placed at the end of the new text, after the end marker.
            sp.pos = newSegment.Text.Length;
            newSegment.AddTag(sp);
            return newSegment;
        }

        /// <summary>
        /// This method extracts the preview values of the registered tags from the transformed
        /// file and writes the cleaned content to the output file.
        /// </summary>
        /// <param name="transPath">Path of the transformed file</param>
        /// <param name="cleanedPath">Path of the cleaned file</param>
        internal void ProcessTransformedFile(string transPath, string cleanedPath)
        {
            string file = null;

            using (StreamReader sr = new StreamReader(transPath))
            {
                file = sr.ReadToEnd();
            }

            // Each record cuts its own marked fragment out of the text in turn, so later records
            // search text from which earlier fragments are already gone.
            foreach (ITagPreviewInfo itpi in itpis)
            {
                file = itpi.ExtractInformation(file);
            }

            using (StreamWriter sw = new StreamWriter(cleanedPath))
            {
                sw.Write(file);
            }
        }

        internal void SaveInformation(string previewDir)
        {
            string file = System.IO.Path.Combine(previewDir, FileName);
            // A failed write deletes the partial file so a later load finds no truncated record
            // set, then rethrows the original error.
            try
            {
                using (XmlTextWriter xtw = new XmlTextWriter(file, Encoding.Unicode))
                {
                    xtw.Formatting = System.Xml.Formatting.None;
                    xtw.WriteStartElement(Tag_XMLITagPreviewInformations);
                    foreach (ITagPreviewInfo itpi in itpis)
                    {
                        ITagPreviewInfo.Save(itpi, xtw);
                    }

                    xtw.WriteFullEndElement();
                }
            }
            catch
            {
                try
                {
                    File.Delete(file);
                }
                catch { }
                throw;
            }
        }

        internal static IITagPreviewInformationProvider LoadInformation(string previewFolderPath)
        {
            // Null means no preview information is available; callers get the same result for a
            // missing folder, a missing file or a read error.
            if (string.IsNullOrEmpty(previewFolderPath)) return null;

            string file = System.IO.Path.Combine(previewFolderPath, FileName);
            if (!File.Exists(file)) return null;

            try
            {

                using (XmlTextReader reader = new XmlTextReader(file))
                {
                    reader.DtdProcessing = DtdProcessing.Prohibit;
                    reader.XmlResolver = null;

                    if (!reader.ReadToFollowing(Tag_XMLITagPreviewInformations)) return null;

                    // Moves past the root start tag and any whitespace so the reader sits on the
                    // first record or on the root end tag.
                    reader.Read();

                    XMLITagPreviewInformationProvider result = new XMLITagPreviewInformationProvider();

                    while (reader.NodeType == XmlNodeType.Whitespace || reader.NodeType == XmlNodeType.SignificantWhitespace)
                    {
                        reader.Read();
                    }

                    // Each Load call consumes one whole record including its end tag, so the loop
                    // stops when the root end tag is reached.
                    while (reader.Name != Tag_XMLITagPreviewInformations)
                    {
                        result.itpis.Add(ITagPreviewInfo.Load(reader));
                    }

                    return result;
                }
            }
            catch
            {
                return null;
            }
        }

        #endregion Internal members
    }
}
