/*
 * Builds an HTML preview of translatable sections, split into numbered files of at most one
 * hundred trans units each, and saves the stylesheet and the inline-tag table beside them.
 * Consecutive sections whose first meta entry shares a Context form one trans unit. Their source
 * texts and target label placeholders pile up in shared lists and are written as one table once
 * the unit ends. Inline tags in source text are replaced by preview placeholders and recorded in a
 * dictionary that lives across all files, so its numbering runs through the whole preview.
 * CreatePreview catches any exception and reports it as a Failed state.
 */
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Text;

namespace RentaZo.DocConverters.WPMLXLIFF {
    internal static class PreviewGenerator {
        /// <summary>
        /// Trans units per preview file; a trans unit is a run of consecutive sections that share
        /// MetaList[0].Context.
        /// </summary>
        private const int transUnitsPerFile = 100;

        /// <summary>
        /// Never throws: any failure while writing is returned as Failed, with the exception in
        /// previewCreationError, which is null on success.
        /// </summary>
        public static PreviewState CreatePreview(ParagraphBasedImportOptions pbio, List<TranslatableSection> sections, string externalFilePath, out Exception previewCreationError) {
            IFileSystem fs = DocConverterFileSystem.Default;

            try {
                createPreview(pbio, sections, externalFilePath, fs);
                previewCreationError = null;
                return PreviewState.Succeeded;
            } catch (Exception ex) {
                previewCreationError = ex;
                return PreviewState.Failed;
            }
        }

        private static void createPreview(ParagraphBasedImportOptions pbio, List<TranslatableSection> sections, string externalFilePath, IFileSystem fileSystem) {
            // Shared by every file written, so placeholder keys continue from one file to the
            // next.
            Dictionary<string, ExITagPreviewInfo> itpis = new Dictionary<string, ExITagPreviewInfo>();

            int fileIndex = 0;
            int transUnitInFileIndex = 0;
            int sectionLocalIndex = 0;
            // Number of distinct contexts, used as the total number of trans units for the file
            // loop and for progress.
            int allRowsCount = sections.Select(s => s.MetaList[0].Context).Distinct().Count();

            List<string> sources = new List<string>();
            List<string> targets = new List<string>();

            // One pass per file: 250 trans units make doc0, doc1 and doc2, and the loop stops
            // because 300 is not below 250.
            while (fileIndex * transUnitsPerFile < allRowsCount) {
                string filePath = Path.Combine(pbio.PreviewStorageDir, "doc" + fileIndex + ".htmlp");

                using (FileSystemStream fsStream = fileSystem.File.Create(filePath)) {
                    using (StreamWriter writer = new StreamWriter(fsStream, Encoding.UTF8, 16384)) {
                        openPreviewFile(writer);

                        // Only the first file gets the escaped external path as a heading link.
                        if (fileIndex == 0 && externalFilePath != null) {
                            writer.Write("<h2><a href=\"{0}\" target=\"_blank\">{0}</a></h2>", SecurityElement.Escape(externalFilePath));
                        }

                        // sectionLocalIndex is never reset, so each file resumes at the section
                        // where the previous one stopped.
                        while (sectionLocalIndex < sections.Count) {
                            bool isNextSameTransUnit = false;
                            // The last section has no successor, so it always ends its trans unit.
                            if (sectionLocalIndex < sections.Count - 1) {
                                isNextSameTransUnit = sections[sectionLocalIndex].MetaList[0].Context == sections[sectionLocalIndex + 1].MetaList[0].Context;
                            }

                            addSectionToPreview(writer, sections[sectionLocalIndex], itpis, sources, targets, isNextSameTransUnit);
                            sectionLocalIndex++;

                            if (!isNextSameTransUnit) {
                                transUnitInFileIndex++;

                                // Progress is mapped into the 70 to 95 percent band.
                                pbio.ProgressListener.CurrentProgress = WPMLImportHelpers.ProgressToPercent(fileIndex * transUnitsPerFile + transUnitInFileIndex, allRowsCount, 70, 95);

                                // Breaking out disposes the writer and lets the outer loop open
                                // the next file.
                                if (transUnitInFileIndex >= transUnitsPerFile || sectionLocalIndex == sections.Count) {
                                    fileIndex++;
                                    transUnitInFileIndex = 0;

                                    closePreviewFile(writer);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // The stylesheet name matches the link that openPreviewFile writes.
            copyPreviewCssToFolder(pbio.PreviewStorageDir, fileSystem);
            saveITagTransformationTable(pbio.PreviewStorageDir, itpis);
        }

        private static void openPreviewFile(StreamWriter sw) {
            // AutoFlush stays off; output is flushed after the header and again after the closing
            // tags.
            sw.AutoFlush = false;
            sw.WriteLine("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Transitional//EN\" \"http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd\">");
            sw.WriteLine("<html xmlns=\"http://www.w3.org/1999/xhtml\">");
            sw.WriteLine("<head>");
            sw.WriteLine("\t<meta content=\"text/html; charset=utf-8\" http-equiv=\"Content-Type\" />");
            sw.WriteLine("\t<link href=\"wpmlPreview.css\" rel=\"stylesheet\" type=\"text/css\" />");
            sw.WriteLine("</head>");
            sw.WriteLine("<body>");
            sw.Flush();
        }

        private static void closePreviewFile(StreamWriter sw) {
            sw.WriteLine("</body>");
            sw.WriteLine("</html>");
            sw.Flush();
        }

        /// <summary>
        /// sources and targets belong to the caller and collect every section of the current trans
        /// unit. The table is written and the lists are cleared only when isNextSameTransUnit is
        /// false.
        /// </summary>
        private static void addSectionToPreview(StreamWriter writer, TranslatableSection section, Dictionary<string, ExITagPreviewInfo> itpis, List<string> sources, List<string> targets, bool isNextSameTransUnit) {
            string text = sectionTextAsString(section.Source, itpis);
            sources.Add(text);
            foreach (int label in section.MetaList[0].PartLabels) {
                // Labels are shifted to zero-based, so label 3 is written as data-labIdx="2" with
                // the text LAB2.
                int transUnitLabel = label - 1;
                targets.Add(String.Format("<span data-labIdx=\"{0}\">LAB{1}</span>", transUnitLabel, transUnitLabel));
            }
            // Sections within one trans unit are separated by a line break in both rows.
            if (isNextSameTransUnit) {
                sources.Add("<br/>");
                targets.Add("<br/>");
                return;
            }

            string sourceHeader = RentaZoResourceManager.Instance.GetString("WPMLXLIFFConverter.Preview.Source");
            string targetHeader = RentaZoResourceManager.Instance.GetString("WPMLXLIFFConverter.Preview.Target");
            string idHeader = RentaZoResourceManager.Instance.GetString("WPMLXLIFFConverter.Preview.ID");

            StringBuilder sectionBuilder = new StringBuilder();
            writer.Write("<p>");
            writer.Write("<table>");
            writer.Write("<tr class=\"source\">");
            writer.Write("<td class=\"left\">{0}</td>", sourceHeader);
            foreach (string src in sources) {
                sectionBuilder.Append(src);
            }
            // Source text is already escaped by sectionTextAsString, so it is written as is.
            writer.Write("<td class=\"right\">{0}</td>", sectionBuilder.ToString());
            writer.Write("</tr>");

            sectionBuilder.Clear();
            writer.Write("<tr class=\"target\">");
            writer.Write("<td class=\"left\">{0}</td>", targetHeader);
            foreach (string trg in targets) {
                sectionBuilder.Append(trg);
            }
            writer.Write("<td class=\"right\">{0}</td></tr>", sectionBuilder.ToString());
            writer.Write("<tr class=\"other\">");
            writer.Write("<td>{0}</td>", idHeader);
            // The context is escaped before it is shown in the ID row.
            writer.Write("<td class=\"right\">{0}</td></tr>", SecurityElement.Escape(section.MetaList[0].Context));
            writer.Write("</table></p>\r\n");

            sources.Clear();
            targets.Clear();
        }

        /// <summary>
        /// Plain characters are escaped one by one; each inline tag becomes its preview placeholder
        /// and is registered in itpis.
        /// </summary>
        private static string sectionTextAsString(SectionText sectionText, Dictionary<string, ExITagPreviewInfo> itpis) {
            StringBuilder sb = new StringBuilder();
            foreach (SectionChar sectionChar in sectionText.Chars) {
                if (sectionChar.ITag != null) {
                    ExITag exITag = new ExITag(InlineTagHelper.ConvertTagType(sectionChar.ITag.TagType), 0);
                    exITag.Name = sectionChar.ITag.Name;
                    List<ExAttr> exAttributes = new List<ExAttr>();
                    foreach (SectionAttribute sectionAttribute in sectionChar.ITag.Attributes) {
                        ExAttr exAttr = new ExAttr();
                        exAttr.TextHolderSegment = sectionAttribute.IsTranslatable ? -2 : -1;
                        exAttr.Name = sectionAttribute.Name;
                        exAttr.Value = sectionAttribute.Value;
                        exAttributes.Add(exAttr);
                    }
                    exITag.Attributes = exAttributes.ToArray();
                    // The index passed is itpis.Count, the same number used as the key below, so
                    // keys run 0, 1, 2 in order of appearance.
                    ExITagPreviewInfo itpi = new ExITagPreviewInfo(exITag, false, itpis.Count);
                    string tagPlaceholder = SectionTag.GetPreviewKeyForSectionTag(sectionChar.ITag);
                    itpi.HTMLValue = tagPlaceholder;
                    itpis.Add(itpis.Count.ToString(), itpi);
                    sb.Append(tagPlaceholder);
                } else {
                    sb.Append(SecurityElement.Escape(sectionChar.Char.ToString()));
                }
            }
            return sb.ToString();
        }

        private static void copyPreviewCssToFolder(string path, IFileSystem fileSystem) {
            // The stylesheet is an embedded resource that is copied into the preview folder,
            // replacing any existing file.
            using (Stream cssFileStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.DocConverters.WPMLXLIFF.Resources.wpmlPreview.css"))
            using (FileSystemStream fsStream = fileSystem.FileStream.New(Path.Combine(path, "wpmlPreview.css"), FileMode.Create, FileAccess.Write)) {
                cssFileStream.CopyTo(fsStream);
            }
        }

        private static void saveITagTransformationTable(string previewDir, Dictionary<string, ExITagPreviewInfo> itpis) {
            // Built from every placeholder recorded across all preview files.
            ITagPreviewInformationCreator itpic = new ITagPreviewInformationCreator(itpis);
            itpic.SaveITagTransformationTable(previewDir);
        }
    }
}
