/*
 * Exports translated sections back through the plain text sub-filter, one email at a time. Each
 * email's part covers every main label from the lowest to the highest label of that email number.
 * The matching sections are taken from a working copy and corrected with removed-section data from
 * the email's folder. They are then exported to a temporary file using the skeleton in its skl
 * subfolder, and the output lines are mapped back to labels in order. Progress advances once per
 * email.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MSG
{
    internal class PlainTextExporter : SubFilterExporterBase
    {
        public PlainTextExporter()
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
            var sectionsNotDone = new List<TranslatableSection>(sections);
            docExportInfo.ProgressListener.MaxProgress = emailPartCount;
            docExportInfo.ProgressListener.CurrentProgress = 0;
            // The loop index doubles as the email number, so email numbers are expected to run
            // from 0 to count - 1; a number with no entries makes Min throw.
            for (var i = 0; i < emailPartCount; i++)
            {
                var threadFirstLabel = getThreadFirstLabel(aggregateSkeletonInfo, i);
                var threadLastLabel = getThreadLastLabel(aggregateSkeletonInfo, i);

                var emailPartEnclosingLabels = new EmailPartEnclosingLabels
                {
                    FirstLabel = threadFirstLabel,
                    LastLabel = threadLastLabel
                };

                subFilterExportResult.ThreadLabels.Add(emailPartEnclosingLabels);
                var sectionsToConvert = new List<TranslatableSection>();
                // Selects every mapping whose main label lies in the inclusive range, not just the
                // first label.
                foreach (var mapping in labelMappings.Where(m => m.MainFilterLabel >= threadFirstLabel && m.MainFilterLabel <= threadLastLabel))
                {
                    if (mapping.FirstSubFilterLabel == -1)
                    {
                        targetTexts.Add(new SectionExportResult(mapping, string.Empty));
                        continue;
                    }

                    // First throws InvalidOperationException if no remaining section lists this
                    // label in its first meta.
                    var section = sectionsNotDone.First(s => s.MetaList[0].PartLabels.Contains(mapping.FirstSectionLabel));
                    sectionsToConvert.Add(section);
                    sectionsNotDone.Remove(section);
                }

                string subfilterOutputFolderName = getEmailPiecesFolderName(subFilterName);
                // Builds folders such as email2 for i = 2, with the skeleton read from email2/skl.
                var emailPartLocation = Path.Combine(docExportInfo.SkeletonStorageDir, subfilterOutputFolderName + i);
                var skeletonLocation = Path.Combine(emailPartLocation, "skl");

                RemovedSections removedSections =
                    RemovedSections.LoadDataContent(emailPartLocation);
                removedSections.CorrectSectionList(sectionsToConvert, labelMappings);

                RemovedBoundingSectionTexts removedBoundingSectionTexts =
                    RemovedBoundingSectionTexts.LoadDataContent(emailPartLocation);
                removedBoundingSectionTexts.CorrectSectionList(sectionsToConvert);

                string tempTargetPath;
                // The temporary file exists only inside this block, so the lines are read back
                // before it closes.
                using (TempPathHelper.GetTempFileForScope(out tempTargetPath))
                {
                    ImportExportHelperProvider.Instance.Export(
                        sectionsToConvert,
                        labelMappings,
                        skeletonLocation,
                        tempTargetPath,
                        docExportInfo,
                        subFilterName);

                    targetTexts.AddRange(getTargetTexts(tempTargetPath, labelMappings, threadFirstLabel));
                }
                docExportInfo.ProgressListener.CurrentProgress = i + 1;
            }

            subFilterExportResult.TargetTexts.AddRange(targetTexts);

            return subFilterExportResult;
        }

        /// <summary>
        /// Counts distinct email numbers, giving one part per email.
        /// </summary>
        protected int getEmailPartCount(AggregateSkeletonInfo aggregateSkeletonInfo)
        {
            return aggregateSkeletonInfo.TransUnitMappings.GroupBy(tum => tum.TransEmailUnitId).Count();
        }

        protected string getEmailPiecesFolderName(string subFilterName)
        {
            // Returns the same name whatever sub-filter name is passed in.
            return "email";
        }

        protected string getSubFilterName()
        {
            return "RentaZo.DocConverters.PlainText.PlainTextConverter";
        }

        protected IEnumerable<SectionExportResult> getTargetTexts(string tempTargetPath,
            List<FilterLabelMapping> labelMappings, int threadFirstLabel)
        {
            // Empty lines are removed, so a blank output line never takes up a label.
            var lines =
                fileSystem.File.ReadAllText(tempTargetPath)
                    .Split(new[] { "\r\n", "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
            var actualLabel = threadFirstLabel;
            var currentLabelMappings = labelMappings.Where(mapping => mapping.MainFilterLabel == actualLabel);

            var targetTexts = new List<SectionExportResult>();
            // Lines belong to consecutive labels from threadFirstLabel, skipping labels with no
            // sub-filter label: lines for labels 5, 6, 7 come out as lines 0, 1, 2.
            for (var i = 0; i < lines.Length; i++)
            {
                // Skips labels whose mapping has no sub-filter label, since ExportWithSubFilter
                // already gave those an empty text.
                while (labelMappings.Any(m => m.MainFilterLabel == actualLabel && m.FirstSubFilterLabel == -1))
                    actualLabel++;
                // First throws InvalidOperationException if there are more lines than labels with
                // mappings from threadFirstLabel upward.
                var mapping = labelMappings.First(m => m.MainFilterLabel == actualLabel);
                var textWithTheSameMapping =
                    targetTexts.FirstOrDefault(t => t.LabelMapping.MainFilterLabel == actualLabel);
                if (textWithTheSameMapping != null)     // join same mapping
                {
                    int key = targetTexts.IndexOf(textWithTheSameMapping);
                    targetTexts[key] = new SectionExportResult(mapping, textWithTheSameMapping.Text + lines[i]);
                }
                else                                    // else new mapping
                {
                    targetTexts.Add(new SectionExportResult(mapping, lines[i]));
                }
                // Moves to the next label after each line.
                actualLabel++;
            }
            return targetTexts;
        }

        protected int getThreadFirstLabel(AggregateSkeletonInfo aggregateSkeletonInfo, int i)
        {
            // Lowest label id among the entries of email i; throws if the email has no entries.
            return aggregateSkeletonInfo.TransUnitMappings.Where(tum => tum.TransEmailUnitId == i).Select(tum => tum.LabelId).Min();
        }

        protected int getThreadLastLabel(AggregateSkeletonInfo aggregateSkeletonInfo, int i)
        {
            // Highest label id among the entries of email i; together with the lowest it bounds
            // the email's label range.
            return aggregateSkeletonInfo.TransUnitMappings.Where(tum => tum.TransEmailUnitId == i).Select(tum => tum.LabelId).Max();
        }
    }
}
