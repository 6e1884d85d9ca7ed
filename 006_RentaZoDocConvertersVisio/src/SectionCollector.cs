/*
 * Turns the wrapped shapes of all pages into one flat list of translatable sections, and later
 * writes translated sections back. CollectSections walks pages, then top-level shapes, then
 * sub-shapes depth-first. It adds a section for each piece of text the configuration lets in,
 * stores that section's list index in the shape, and writes the remaining background text into the
 * diagram shape. UpdateBasedOnCollectedSections repeats the same walk and reads those indexes, so
 * the translated list must keep the order and count of the collected one.
 */
using System.Collections.Generic;
using System.Linq;
using Aspose.Diagram;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.Visio
{
    /// <summary>
    /// Holds only static methods and keeps no state between calls.
    /// </summary>
    class SectionCollector
    {
        internal static List<TranslatableSection> CollectSections(List<ReadablePage> readablePages, VisioConfiguration config, FormatHandler fHandler)
        {
            List<TranslatableSection> collectedSections = new List<TranslatableSection>();

            foreach (ReadablePage rPage in readablePages)
            {
                foreach (ReadableShape rShape in rPage.ReadableShapes)
                {
                    processRawTextFromShape(rShape, config, fHandler, collectedSections);
                }
            }

            return collectedSections;
        }

        /// <summary>
        /// Label IDs run on across sections: the next one is one past the last part label of the
        /// last meta entry of the last section. A last label of 7 gives 8, and an empty list starts
        /// at 0.
        /// </summary>
        private static int firstAvailabelLabelId(List<TranslatableSection> collectedSections)
        {
            if (collectedSections.Count == 0)
            {
                return 0;
            }
            return collectedSections.Last().MetaList.Last().PartLabels.Last() + 1;
        }

        private static void processRawTextFromShape(ReadableShape shape, VisioConfiguration config, FormatHandler fHandler, List<TranslatableSection> collectedSections)
        {
            // Each of the three layer filters drops the shape only when it is on such a layer and
            // the matching Import setting is off. A dropped shape still has its sub-shapes
            // processed by the final loop, and each sub-shape is judged by its own layer flags.
            if (!(shape.IsPartOfLockedLayer
                && !config.ImportLockedLayers))
            {
                if (!(shape.IsPartOfHiddenLayer
                && !config.ImportHiddenLayers))
                {
                    if (!(shape.IsPartOfNonPrintableLayer
                && !config.ImportNonPrintableLayers))
                    {
                        if ((shape.RawText != null) && (shape.RawText.Length != 0))
                        {
                            SectionTextManager stm = new SectionTextManager(shape.RawText, firstAvailabelLabelId(collectedSections), config);
                            // In this mode, comments and the screen tip are attached to the text
                            // section, so they are ignored for a shape without text.
                            if (config.CommentImport == VisioConfiguration.CommentsImport.AsRenraTorment)
                            {
                                foreach (Annotation comment in shape.Comments)
                                {
                                    stm.AddCommentToImportSection(comment.Comment.Value, config.CommentCategory);
                                }
                            }
                            if (config.ScreenTipsImport == VisioConfiguration.ScreenTipImport.ImportAsRenraTorment)
                            {
                                stm.AddCommentToImportSection(shape.ScreenTip, config.ScreenTipAsRenraTormentCategory);
                            }

                            if (stm.ImportSection != null)
                            {
                                collectedSections.Add(stm.ImportSection);
                            }
                            // Set to -1 when no section was added, so nothing is written back
                            // for this text.
                            shape.TextSectionNumber = stm.ImportSection != null ? collectedSections.Count - 1 : -1;
                            // RawText now holds the background text, which updateRawTextInShape
                            // later passes back in along with the translation.
                            shape.RawText = stm.BackgroundRawText;
                        }

                        // Here each non-empty comment becomes its own section, whether or not the
                        // shape has text. An empty comment gets int.MinValue so that later entries
                        // keep their positions in Comments.
                        if (config.CommentImport == VisioConfiguration.CommentsImport.AsTranslatableContent)
                        {
                            foreach (Annotation comment in shape.Comments)
                            {
                                if (!string.IsNullOrEmpty(comment.Comment.Value))
                                {
                                    SectionTextManager stm = new SectionTextManager(comment.Comment.Value, firstAvailabelLabelId(collectedSections));
                                    collectedSections.Add(stm.ImportSection);
                                    shape.CommentSectionNumbers.Add(collectedSections.Count - 1);
                                    comment.Comment.Value = stm.BackgroundPlainText;
                                }
                                else
                                {
                                    shape.CommentSectionNumbers.Add(int.MinValue);
                                }
                            }
                        }

                        if (config.ScreenTipsImport == VisioConfiguration.ScreenTipImport.ImportAsText)
                        {
                            if (!string.IsNullOrEmpty(shape.ScreenTip))
                            {
                                SectionTextManager stm = new SectionTextManager(shape.ScreenTip, firstAvailabelLabelId(collectedSections));
                                collectedSections.Add(stm.ImportSection);
                                shape.ScreenTipSectionNumber = collectedSections.Count - 1;
                                shape.ScreenTip = stm.BackgroundPlainText;
                            }
                        }

                        // The image name is extracted whenever present; no configuration setting
                        // controls it.
                        if (!string.IsNullOrEmpty(shape.ImageShapeName))
                        {
                            SectionTextManager stm = new SectionTextManager(shape.ImageShapeName, firstAvailabelLabelId(collectedSections));
                            collectedSections.Add(stm.ImportSection);
                            shape.ImageShapeNameSectionNumber = collectedSections.Count - 1;
                            shape.ImageShapeName = stm.BackgroundPlainText;
                        }

                        // Writes the background values into the diagram shape right away.
                        shape.UpdateVisioShapeTextsBasedOnContent(fHandler);
                    }
                }
            }
            foreach (ReadableShape rShape in shape.NestedShapes)
            {
                processRawTextFromShape(rShape, config, fHandler, collectedSections);
            }
        }

        /// <summary>
        /// Walks shapes in the same order as CollectSections and returns the same warnings object
        /// it was given.
        /// </summary>
        internal static ExportWarningSet UpdateBasedOnCollectedSections(List<TranslatableSection> translatedSections, List<ReadablePage> readablePages, FormatHandler fHandler,
            ExportWarningSet warnings)
        {
            foreach (ReadablePage rPage in readablePages)
            {
                foreach (ReadableShape rShape in rPage.ReadableShapes)
                {
                    updateRawTextInShape(rShape, fHandler, translatedSections, warnings);
                }
            }

            return warnings;
        }

        private static void updateRawTextInShape(ReadableShape shape, FormatHandler fHandler, List<TranslatableSection> translatedSections, ExportWarningSet warnings)
        {
            // Both int.MinValue and -1 fail this test, so shapes that were filtered out or
            // produced no section are left alone. No layer check is needed here.
            if (shape.TextSectionNumber >= 0)
            {
                SectionTextManager stm = new SectionTextManager(shape.RawText, translatedSections[shape.TextSectionNumber]);
                shape.RawText = stm.BackgroundRawText;
            }

            for (int i = 0; i < shape.CommentSectionNumbers.Count; i++)
            {
                if (shape.CommentSectionNumbers[i] >= 0)
                {
                    // Comments is rebuilt on each access, and entry i must be the same annotation
                    // as when the number at i was recorded. Annotations must therefore not change
                    // order between the two passes.
                    SectionTextManager stm = new SectionTextManager(shape.Comments[i].Comment.Value, translatedSections[shape.CommentSectionNumbers[i]], warnings);
                    shape.Comments[i].Comment.Value = stm.BackgroundPlainText;
                }
            }

            if (shape.ScreenTipSectionNumber >= 0)
            {
                SectionTextManager stm = new SectionTextManager(shape.ScreenTip, translatedSections[shape.ScreenTipSectionNumber], warnings);
                shape.ScreenTip = stm.BackgroundPlainText;
            }

            if (shape.ImageShapeNameSectionNumber >= 0)
            {
                SectionTextManager stm = new SectionTextManager(shape.ImageShapeName, translatedSections[shape.ImageShapeNameSectionNumber], warnings);
                shape.ImageShapeName = stm.BackgroundPlainText;
            }

            // Applies the merged values to the diagram shape before moving on to sub-shapes.
            shape.UpdateVisioShapeTextsBasedOnContent(fHandler);

            foreach (ReadableShape sshape in shape.NestedShapes)
            {
                updateRawTextInShape(sshape, fHandler, translatedSections, warnings);
            }
        }
    }
}
