/*
 * Exports translated sections back through the HTML sub-filter, one email part at a time. For each
 * part index it finds the part's email number and its position within that email, then takes that
 * position's single label. It collects the matching sections from a working copy and corrects them
 * with removed-section data stored in that part's folder. It exports them into a temporary HTML
 * file and cuts the translated text for the label back out of that file. Progress is reported once
 * per finished part.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MSG
{
    /// <summary>
    /// The file system inherited from SubFilterExporterBase is what getTargetTexts uses to read the
    /// exported HTML back.
    /// </summary>
    internal class HtmlExporter : SubFilterExporterBase
    {
        public HtmlExporter()
        {
        }

        public override SubFilterExportResult ExportWithSubFilter(List<TranslatableSection> sections,
            List<FilterLabelMapping> labelMappings, AggregateSkeletonInfo aggregateSkeletonInfo,
            ParagraphBasedDocumentExportInfo docExportInfo)
        {
            var subFilterName = getSubFilterName();
            var emailPartCount = getEmailPartCount(aggregateSkeletonInfo);
            var targetTexts = new List<SectionExportResult>();
            var subFilterExportResult = new SubFilterExportResult
            {
                EmailPartCount = emailPartCount
            };
            // A copy, so matched sections can be removed from it without touching the caller's
            // list; a section used by one mapping is then not found again by a later one.
            var sectionsNotDone = new List<TranslatableSection>(sections);
            var currentEmail = 0;
            var emailPiece = 0;
            docExportInfo.ProgressListener.MaxProgress = emailPartCount;
            docExportInfo.ProgressListener.CurrentProgress = 0;
            for (var i = 0; i < emailPartCount; i++)
            {
                // Keeps the previous part's email number; emailPiece restarts at 0 whenever the
                // email changes. Example: email numbers 0, 0, 1 for parts 0, 1, 2 give pieces 0,
                // 1, 0.
                int num = currentEmail;
                currentEmail = getEmailNumberFromLabelCount(aggregateSkeletonInfo, i);
                if (num != currentEmail)
                {
                    emailPiece = 0;      // reset pice counter
                }
                var threadFirstLabel = getEmailPartLabelId(aggregateSkeletonInfo, currentEmail, emailPiece);
                // First and last label are the same, so the range filter below keeps only mappings
                // whose main label equals this part's label.
                var threadLastLabel = threadFirstLabel;

                var emailPartEnclosingLabels = new EmailPartEnclosingLabels
                {
                    FirstLabel = threadFirstLabel,
                    LastLabel = threadLastLabel
                };

                subFilterExportResult.ThreadLabels.Add(emailPartEnclosingLabels);
                var sectionsToConvert = new List<TranslatableSection>();
                foreach (var mapping in labelMappings.Where(m => m.MainFilterLabel >= threadFirstLabel && m.MainFilterLabel <= threadLastLabel))
                {
                    // A mapping without a sub-filter label gets an empty target text and
                    // contributes no section to the export.
                    if (mapping.FirstSubFilterLabel == -1)
                    {
                        targetTexts.Add(new SectionExportResult(mapping, string.Empty));
                        continue;
                    }

                    // First throws InvalidOperationException if no remaining section lists this
                    // label among its first meta's part labels.
                    var section = sectionsNotDone.First(s => s.MetaList[0].PartLabels.Contains(mapping.FirstSectionLabel));
                    sectionsToConvert.Add(section);
                    sectionsNotDone.Remove(section);
                }

                // Each part's skeleton sits in its own folder named emailPart followed by the loop
                // index, e.g. emailPart3 for i = 3.
                var emailPartLocation = new FileMakingResult(Path.Combine(docExportInfo.SkeletonStorageDir,
                    "emailPart" + i), "emailPart.html");

                // Both correction steps change sectionsToConvert in place, using data loaded from
                // the part's folder, and must run before the export.
                RemovedSections removedSections =
                    RemovedSections.LoadDataContent(emailPartLocation.BaseDirectory);
                removedSections.CorrectSectionList(sectionsToConvert, labelMappings);

                RemovedBoundingSectionTexts removedBoundingSectionTexts =
                    RemovedBoundingSectionTexts.LoadDataContent(emailPartLocation.BaseDirectory);
                removedBoundingSectionTexts.CorrectSectionList(sectionsToConvert);


                string tempTargetPath;
                // The temporary file lives only for this using block, so its text has to be read
                // back inside it.
                using (TempPathHelper.GetTempFileForScope(out tempTargetPath))
                {
                    ImportExportHelperProvider.Instance.Export(
                        sectionsToConvert,
                        labelMappings,
                        emailPartLocation.SkeletonPath,
                        tempTargetPath,
                        docExportInfo,
                        subFilterName);

                    targetTexts.AddRange(getTargetTexts(tempTargetPath, labelMappings, threadFirstLabel));
                }
                emailPiece++;   // count pieces of one external mail formatting
                // Progress is set to i + 1 after the part, so it reaches MaxProgress at the end.
                docExportInfo.ProgressListener.CurrentProgress = i + 1;
            }

            subFilterExportResult.TargetTexts.AddRange(targetTexts);

            return subFilterExportResult;
        }

        private int getEmailNumberFromLabelCount(AggregateSkeletonInfo aggregateSkeletonInfo, int labelNum)
        {
            // Uses the part index directly as an index into TransUnitMappings; an index past the
            // end throws ArgumentOutOfRangeException.
            return aggregateSkeletonInfo.TransUnitMappings[labelNum].TransEmailUnitId;
        }

        protected int getEmailPartCount(AggregateSkeletonInfo aggregateSkeletonInfo)
        {
            // Counts distinct label ids; e.g. entries with labels 3, 3 and 4 give two parts.
            return aggregateSkeletonInfo.TransUnitMappings.GroupBy(tum => tum.LabelId).Count();
        }

        protected string getSubFilterName()
        {
            // Fully qualified converter name passed to the export helper to pick the HTML
            // sub-filter.
            return "RentaZo.DocConverters.HTML.HTMLConverter";
        }

        protected IEnumerable<SectionExportResult> getTargetTexts(string tempTargetPath,
            List<FilterLabelMapping> labelMappings, int threadFirstLabel)
        {
            var targetTexts = new List<SectionExportResult>();
            var html = fileSystem.File.ReadAllText(tempTargetPath);

            // startIndex points just past the opening section tag built from the label; e.g. a tag
            // found at index 10 that is 25 characters long gives startIndex 35.
            int startIndex = html.IndexOf(string.Format("<section id=\"mmqlabel-{0}\">", threadFirstLabel)) + (string.Format("<section id=\"mmqlabel-{0}\">", threadFirstLabel)).Length;
            // Ends one character before the first closing section tag after the start, so only
            // that section's content is taken.
            int endIndex = html.IndexOf("</section>", startIndex) - 1;

            var actualLabel = threadFirstLabel;
            var mapping = labelMappings.FirstOrDefault(m => m.MainFilterLabel == threadFirstLabel);
            if (mapping == null)
            {
                // When no mapping has this main label, a mapping with -1 for both other labels is
                // used instead.
                mapping = new FilterLabelMapping(threadFirstLabel, -1, -1);
            }

            var textWithTheSameMapping = targetTexts.FirstOrDefault(t => t.LabelMapping.MainFilterLabel == threadFirstLabel);

            // endIndex is inclusive, hence the +1; if the closing tag directly follows the opening
            // tag, e.g. both at 35, endIndex is 34 and the length is 0.
            int length = endIndex - startIndex + 1;
            var text = html.Substring(startIndex, length);
            if (textWithTheSameMapping != null)     // join same mapping
            {
                int key = targetTexts.IndexOf(textWithTheSameMapping);
                targetTexts[key] = new SectionExportResult(mapping, textWithTheSameMapping.Text + text);
            }
            else                                    // else new mapping
            {
                targetTexts.Add(new SectionExportResult(mapping, text));
            }
            return targetTexts;
        }
        protected int getEmailPartLabelId(AggregateSkeletonInfo aggregateSkeletonInfo, int emailId, int i)
        {
            // Takes the entries of the given email in their stored order and returns the label of
            // the i-th one; an email with fewer than i + 1 entries throws
            // ArgumentOutOfRangeException.
            return aggregateSkeletonInfo.TransUnitMappings.Where(tum => tum.TransEmailUnitId == emailId).ToList()[i].LabelId;
        }
    }
}
