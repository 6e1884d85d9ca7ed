/*
 * Collects edit-distance results for a comparison of two documents. The constructor builds one
 * per-document results object from each document's version data and registers both in Files, keyed
 * by the document. Callers then add per-segment counts through the document-keyed AddStat and
 * distance sums through the other overload. WriteToXml nests the settings, both file entries and
 * the summed distances into one EditDistanceReport document.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using RentaZo.CoreStructures.Versioning;
using RentaZo.Translation;

namespace RentaZo.Project.Legacy
{
    public class EditDistanceDiffResults
    {
        public int EditDistance { get; set; }
        public double NormalizedEditDistance { get; set; }
        public EditDistanceReportSettings Settings { get; set; }
        public EditDistanceDiffFileResults File1 { get; set; }
        public EditDistanceDiffFileResults File2 { get; set; }
        public Dictionary<TranslationDocumentCore, EditDistanceDiffFileResults> Files { get; set; }

        /// <summary>
        /// Create a storage for the results with the two files given
        /// </summary>
        public EditDistanceDiffResults(TranslationDocumentCore doc1, TranslationDocumentCore doc2)
        {
            // Each document's own minor version supplies its creation reason, creator and comment.
            var doc1MinorInfo = doc1.DocVersion.GetMinorVersionInfo(doc1.MinorVersion);
            var doc2MinorInfo = doc2.DocVersion.GetMinorVersionInfo(doc2.MinorVersion);                       
            // Origin joins reason and creator, so a reason "Import" and a user "admin" give
            // "Import by admin".
            File1 = new EditDistanceDiffFileResults
            {
                Name = doc1.DocumentName,
                Major = doc1.MajorVersion,
                Minor = doc1.MinorVersion,
                Origin = string.Format("{0} by {1}", doc1MinorInfo.CreateReason, doc1MinorInfo.CreatorUser),
                Comment = doc1MinorInfo.Comment
            };
            File2 = new EditDistanceDiffFileResults
            {
                Name = doc2.DocumentName,
                Major = doc2.MajorVersion,
                Minor = doc2.MinorVersion,
                Origin = string.Format("{0} by {1}", doc2MinorInfo.CreateReason, doc2MinorInfo.CreatorUser),
                Comment = doc2MinorInfo.Comment
            };

            // These settings put the report in diff mode, with file mode, project mode, file
            // details and file summary all switched off.
            Settings = new EditDistanceReportSettings { DiffMode = true, FileMode = false, ProjectMode = false, 
                ShowFileDetails = false, ShowFileSummary = false };

            // Files holds the same objects as File1 and File2, so counts added through AddStat
            // show up in WriteToXml. Passing one document as both arguments makes the second Add
            // throw, because that key is already present.
            Files = new Dictionary<TranslationDocumentCore, EditDistanceDiffFileResults>();
            Files.Add(doc1, File1);
            Files.Add(doc2, File2);
        }

        /// <summary>
        /// Each call counts one segment for the document: it adds one segment, the target word
        /// count, and one edited segment only when edited is true. A document not passed to the
        /// constructor is not a key, so the lookup throws.
        /// </summary>
        public void AddStat(TranslationDocumentCore doc, int targetWords, bool edited)
        {
            Files[doc].Segments++;
            Files[doc].Words += targetWords;
            Files[doc].EditedSegments += edited ? 1 : 0;
        }

        /// <summary>
        /// Both values are running sums over all calls, so NormalizedEditDistance is written as a
        /// total, not an average; calls with 0.2 and 0.3 leave 0.5.
        /// </summary>
        public void AddStat(int editDistance, double normalizedEditDistance)
        {
            EditDistance += editDistance;
            NormalizedEditDistance += normalizedEditDistance;
        }

        /// <summary>
        /// Adds the results to an XML file
        /// </summary>
        public XDocument WriteToXml()
        {
            var xmlDoc = new XDocument();
            var xRoot = new XElement("EditDistanceReport");
            var xDiffs = new XElement("diffs");
            var xDiff = new XElement("Diff");
            xRoot.Add(Settings.WriteToXml());
            var xDiffFile1 = File1.WriteToXml();
            var xDiffFile2 = File2.WriteToXml();
            // The ids 0 and 1 follow constructor order and tell the two DiffFile elements apart in
            // the output.
            xDiffFile1.SetAttributeValue("id", 0);
            xDiffFile2.SetAttributeValue("id", 1);
            xDiff.Add(xDiffFile1);
            xDiff.Add(xDiffFile2);
            // The summed distances sit directly inside Diff, after both file elements.
            xDiff.Add(new XElement("EditDistance", EditDistance));
            xDiff.Add(new XElement("NormalizedEditDistance", NormalizedEditDistance));
            xDiffs.Add(xDiff);
            xRoot.Add(xDiffs);
            xmlDoc.Add(xRoot);
            return xmlDoc;
        }
    }
}
