using Aspose.Email.Mapi;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using Bridarix.Utils;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.MSG
{
    //This class is required by the multimessage import.
    //It handles the processing of subfiles.
    internal class SubFileImporter
    {
        readonly IFileSystem fileSystem;
        string folderPath { get; set; }
        ParagraphBasedImportOptions pbio { get; set; }
        ISegmentMatcherProvider segmentMatcherProvider { get; set; }
        MSGConfiguration configuration {get; set;}
        public MapiMessage originalMessage { get; set; }

        public SubFileImporter(ParagraphBasedImportOptions pbio, string folderPath,
            ISegmentMatcherProvider segmentMatcherProvider, MSGConfiguration config, MapiMessage message)
        {
            this.pbio = pbio;
            this.folderPath = folderPath;
            this.segmentMatcherProvider = segmentMatcherProvider;
            configuration = config;
            originalMessage = message;

            fileSystem = DocConverterFileSystem.Default;
        }

        //This function works just like ImportWithFilter function in the MSGImporter class,
        //except it imports all subfiles into one STF file.
        public List<TranslatableSection> ImportWithSubFilter(List<FileMakingResult> subFileResults)
        {
            Dictionary<string, long> measuredFiles;
            long totalSize = 0;
            //1., Progress Bar -> Total Length:
            long sizeSoFar = 0;
            // Sizes are keyed by file path, so two results with the same FilePath make
            // Dictionary.Add throw before any import starts.
            measuredFiles = measureSubFiles(subFileResults);
            totalSize = measuredFiles.Values.Sum();
            // The byte total is cast to int for the progress bar, so totals above int.MaxValue
            // would wrap around.
            pbio.ProgressListener.MaxProgress = (int)totalSize;
            pbio.ProgressListener.CurrentProgress = 0;

            //2., Get shared configuration
            DocumentConverterConfigurationBase configForImport = getConfigForImport();
            //3., Set up a list for containing import results for each subfile
            List<List<SectionImportResult>> resultsList = new List<List<SectionImportResult>>();
            //4., Set up a list for containing the mapping information for each subfile
            List<FilterLabelMapping> labelMappings = new List<FilterLabelMapping>(); 

            //5., Import subfiles
            int labelId = 0;
            foreach (var subFileResult in subFileResults)
            {
                //Progress informations
                long result = measuredFiles[subFileResult.FilePath];
                
                // Each subfile reports progress only within its own slice of the shared bar, from
                // the bytes counted so far up to that plus its own size. With files of 100 and 250
                // bytes, the second one maps to 100..350.
                PartialProgressContext partialProgress = new PartialProgressContext(pbio.ProgressListener, (int)sizeSoFar, (int)(sizeSoFar + result));
                ParagraphBasedImportOptions paragraphBasedImportOptions = 
                    new ParagraphBasedImportOptions(pbio.FilePath, pbio.CreatePreview, partialProgress, pbio.SkeletonStorageDir,
                        pbio.PreviewStorageDir, pbio.CommonStorageDir, pbio.MustNotEmitBreakingWS, pbio.SourceLangCode, pbio.TargetLangCodes,
                        pbio.AllTargetLanguageCodesInEnvironment, false, pbio.EmbeddedObjectImportTasks);


                // labelId is passed by ref so label numbers keep counting across subfiles instead
                // of restarting at zero for each one.
                var subFileSectionResult = ImportExportHelperProvider.Instance.Import(
                    paragraphBasedImportOptions, configForImport, subFileResult.SkeletonPath, subFileResult.FilePath, segmentMatcherProvider,
                    subFileResult.EmailUnits, null, ref labelId, SectionSegmentationMode.SegmentSource);

                // Sections are cleaned in place before their label mappings are collected, but the
                // mappings of dropped sections are lost along with them.
                removeUnnecessarySections(subFileSectionResult, subFileResult.BaseDirectory);

                foreach(var sectionResult in subFileSectionResult)
                {
                    labelMappings.Add(sectionResult.LabelMapping);
                }

                resultsList.Add(subFileSectionResult);
                sizeSoFar += result;
            }

            // Mappings and sections are written out only after every subfile is imported, so a
            // failure partway through saves no mapping file.
            return writeOutLabelMappings(labelMappings, resultsList);
        }

        /// <summary>
        /// Measures every subfile up front so the progress maximum is known before any import
        /// begins.
        /// </summary>
        private Dictionary<string, long> measureSubFiles(List<FileMakingResult> subFileResults)
        {
            var result = new Dictionary<string, long>();
            foreach (var subFileResult in subFileResults)
            {
                long size = fileSystem.FileInfo.New(subFileResult.FilePath).Length;
                result.Add(subFileResult.FilePath, size);
            }
            return result;
        }

        //After every subfile is processed, write out every label mapping to one STF file.
        private List<TranslatableSection> writeOutLabelMappings(List<FilterLabelMapping> labelMappings,
            List<List<SectionImportResult>> sectionsList)
        {
            var labelMappingStorage = new LabelMappingInfo(labelMappings);
            labelMappingStorage.SaveLabelMappingInfo(folderPath);

            List<TranslatableSection> sections = new List<TranslatableSection>();
            foreach (var result in sectionsList)
            {
                foreach (var section in result)
                {
                    sections.Add(section.Section);
                }
            }

            return sections;
        }

        /// <summary>
        /// Any body type other than plain text, HTML or RTF throws, so callers fail rather than
        /// guessing a tag mode.
        /// </summary>
        bool IsPlainTextImport
        {
            get
            {
                switch (originalMessage.BodyType)
                {
                    case BodyContentType.PlainText:
                        return true;
                    case BodyContentType.Html:
                    case BodyContentType.Rtf:
                        return false;
                    default:
                        throw new NotImplementedException("Unknown body type!");
                }
            }
        }

        /// <summary>
        /// HTML and RTF bodies share the HTML configuration. This must stay in step with
        /// IsPlainTextImport so tag handling matches the chosen configuration.
        /// </summary>
        private DocumentConverterConfigurationBase getConfigForImport()
        {
            switch (originalMessage.BodyType)
            {
                case BodyContentType.PlainText:
                    return configuration.PlainTextConfiguration;
                case BodyContentType.Html:
                case BodyContentType.Rtf:
                    return configuration.HtmlConfiguration;
                default:
                    throw new NotImplementedException("Unknown tree type!");
            }
        }

        /// <summary>
        /// Positions passed to the removal records are indexes in the section list before
        /// filtering, so export can put the removed sections back where they were.
        /// </summary>
        private void removeUnnecessarySections(List<SectionImportResult> sections, string skeletonDirPath)
        {
            var removedSections = new RemovedSections();
            var removedBoundingTexts = new RemovedBoundingSectionTexts();

            if(!IsPlainTextImport)
            {
                //We store the remaining segments in a list,
                //and then replace the sections at once, as the for..in is too sensitive to list modification at real-time.
                List<SectionImportResult> sectionToBeDeleted = new List<SectionImportResult>();

                for (int positionOfSegment = 0; positionOfSegment < sections.Count; ++positionOfSegment)
                {
                    SectionImportResult section = sections[positionOfSegment];
                    //Remove language attribute
                    removeLangAttributeFromSpanTagsAndNormalize(section);

                    //We handle inline formatting ignore here, because the full section is needed,
                    //in case when extracting flagging the headers or non-translatable texts.
                    var sectionToAdd = configuration.IgnoreInlineFormatting ? InlineFormattingIgnore.IgnoreInlineFormatting(section) : section;

                    //Remove bounding texts such as multiple dashes
                    sectionToAdd = removeBoundingTexts(sectionToAdd, removedBoundingTexts, positionOfSegment);

                    // Sections left with no characters after bounding texts are stripped are not
                    // kept for translation, but they are recorded for export.
                    if (sectionToAdd.Section.Source.Chars.Count != 0)
                    {
                        sectionToBeDeleted.Add(sectionToAdd);

                    }
                    else
                    {
                        // The HTML branch records the processed section, while the plain-text
                        // branch records the one as it was before stripping.
                        removedSections.AddRemovedSection(positionOfSegment, sectionToAdd);
                    }
                }

                //Remove unnecessary sections
                sections.Clear();
                sections.AddRange(sectionToBeDeleted);
            }
            else
            {
                //There will be no tags in the text, only bounding texts need to be removed.
                List<SectionImportResult> sectionToBeDeleted = new List<SectionImportResult>();
                for (int i = 0; i < sections.Count; ++i)
                {
                    SectionImportResult section = sections[i];
                    var sectionToAdd = removeBoundingTexts(section, removedBoundingTexts, i);

                    if (sectionToAdd.Section.Source.Chars.Count != 0)
                    {
                        sectionToBeDeleted.Add(sectionToAdd);
                    }
                    else
                    {
                        removedSections.AddRemovedSection(i, section);
                    }
                }
                //Remove unnecessary sections
                sections.Clear();
                sections.AddRange(sectionToBeDeleted);
            }

            // Both records are saved even when nothing was removed, so each subfile's skeleton
            // directory always gets them.
            removedSections.SaveDataContent(skeletonDirPath);
            removedBoundingTexts.SaveDataContent(skeletonDirPath);
        }

        //Handling span tags
        private void removeLangAttributeFromSpanTagsAndNormalize(SectionImportResult section)
        {
            // Lang attributes must be removed first, because the merge pass depends on the tags
            // that this leaves empty.
            List<int> langAttributeRemovablePositions = removeLangAttributeReturnRemovableIndexes(section);
            removePositionsAndAdjustSourceSegEndPoints(langAttributeRemovablePositions, section);
            
            List<int> mergeRemovablePositions = returnRemovableIndexesForSpanTagMerge(section);
            removePositionsAndAdjustSourceSegEndPoints(mergeRemovablePositions, section);
        }
        
        //This function handles removing the lang tag, and returns what positions need to be brushed off
        private List<int> removeLangAttributeReturnRemovableIndexes(SectionImportResult section)
        {
            // One entry per open span that is still unmatched. It says whether that span's closing
            // tag must go too, so nested spans pair up correctly. Closing tags with no opening tag
            // are kept.
            Stack<bool> shouldWeBrushOpeningTag = new Stack<bool>();
            List<int> removeablePositions = new List<int>();
            for (int i = 0; i < section.Section.Source.Chars.Count; ++i)
            {
                SectionChar currentChar = section.Section.Source.Chars[i];
                if (currentChar.ITag?.Name == "span")
                {
                    // Standalone span tags carry no text and are always dropped.
                    if (currentChar.ITag!.TagType == SectionTag.Types.Empty) 
                    {
                        removeablePositions.Add(i);
                    }
                    else if (currentChar.ITag!.TagType == SectionTag.Types.Open)
                    {
                        removeLangAttribute(currentChar.ITag);
                        if (currentChar.ITag.Attributes.Count == 0)
                        {
                            removeablePositions.Add(i);
                            shouldWeBrushOpeningTag.Push(true);
                        } else
                        {
                            shouldWeBrushOpeningTag.Push(false);
                        }
                        
                    }
                    else if (currentChar.ITag!.TagType == SectionTag.Types.Close)
                    {
                        if(shouldWeBrushOpeningTag.Count > 0)
                        {
                            if (shouldWeBrushOpeningTag.Peek())
                            {
                                removeablePositions.Add(i);
                            }
                            shouldWeBrushOpeningTag.Pop();
                        }
                    }
                }
            }
            return removeablePositions;
        }

        //If sometimes not so proper segments can come from STF files, like when lang and another parameter
        //is inserted:
        //<span lang='testlang' class="sth">text</span> <-- In this case "span lang='testlang'"
        //becomes "span" from the above function, and "span class="sth"" stays, so we need to remove the closing tag too:
        //<span>testtext</span></span> <-- can happen, so we have to remove the opening/closing tag pairs.
        private List<int> returnRemovableIndexesForSpanTagMerge(SectionImportResult section)
        {
            Stack<SectionTag> openingPairs = new Stack<SectionTag>();
            List<int> removablePositions = new List<int>();
            //Find the unnecessary final closing tags of non-final segments.
            for (int i = 0; i < section.Section.Source.Chars.Count; ++i)
            {
                SectionChar currentChar = section.Section.Source.Chars[i];
                if (currentChar.ITag?.Name == "span")
                {
                    if (currentChar.ITag!.TagType == SectionTag.Types.Open)
                    {
                        openingPairs.Push(currentChar.ITag);
                    }
                    if (currentChar.ITag!.TagType == SectionTag.Types.Close &&
                        i + 1 < section.Section.Source.Chars.Count)
                    {
                        SectionChar nextChar = section.Section.Source.Chars[i + 1];
                        if (nextChar.ITag?.Name == "span" && nextChar.ITag!.TagType == SectionTag.Types.Open)
                        {
                            // Tags are matched by hash code against the innermost open span. A hit
                            // means the span just closed is reopened at once, so the pair is
                            // removed. The index is then advanced past the opening tag.
                            if(openingPairs.Count > 0 && openingPairs.Peek().GetHashCode() == nextChar.ITag.GetHashCode())
                            {
                                removablePositions.Add(i);
                                removablePositions.Add(i + 1);
                                ++i;
                            }
                        }
                    }
                }
            }
            return removablePositions;
        }

        //This function removes the lang attributes from the tag.
        //It doesn't look for openings or closings.
        private void removeLangAttribute(SectionTag sourceCharTag)
        {
            // Loops backwards so RemoveAt does not shift attributes that are still to be checked.
            // Every lang attribute is removed, including duplicates.
            for (int i = sourceCharTag.Attributes.Count - 1; i >= 0; --i)
            {
                if (sourceCharTag.Attributes[i].Name == "lang")
                {
                    sourceCharTag.Attributes.RemoveAt(i);
                }
            }
            return;
        }

        //Bridge function for removing the positions and shift the sourceSegEndpoints

        private void removePositionsAndAdjustSourceSegEndPoints(List<int> removablePositions, SectionImportResult section)
        {
            // Removes from the end so indexes still to be removed stay valid. Every segment end
            // point after a removed character moves down by one. For example, with end points 5
            // and 9, removing index 3 gives 4 and 8.
            if (removablePositions.Count != 0)
            {
                removablePositions.Sort();
                //We should go from the end, so the element positions behind won't change per removal and iteration
                for (int i = section.Section.Source.Chars.Count - 1; i >= 0; --i)
                {
                    if (removablePositions.Contains(i))
                    {
                        section.Section.Source.Chars.RemoveAt(i);
                        //Adjust it by 1, otherwise there would be a performance drop, as we couldn't return
                        //in the loop below, because we always reduced the other positions but one.
                        for (int sourceSegPosition = section.Section.SourceSegEndPoints.Count - 1; sourceSegPosition >= 0; --sourceSegPosition)
                        {
                            if (i < section.Section.SourceSegEndPoints[sourceSegPosition])
                            {
                                --section.Section.SourceSegEndPoints[sourceSegPosition];
                            }
                        }
                    }
                }
            }
        }

        //Bounding text (e.g. mustn't be translated multiple dashes or underscores).
        //Strip the bounding characters from the segments and save them for export
        private SectionImportResult removeBoundingTexts(SectionImportResult importResult, RemovedBoundingSectionTexts boundingTexts, int originalPosition)
        {
            // Builds a new section instead of editing the old one. The target, modes and attribute
            // map carry over, and metas are copied without matches or highlights.
            var bulletSequences = configuration.ListBulletSequences();

            var sourceSection = extractBoundingTexts(importResult.Section.Source, boundingTexts, originalPosition, bulletSequences);
            var returnValue = new TranslatableSection(sourceSection, importResult.Section.Target, importResult.Section.SegmentationMode, 
                importResult.Section.SplitJoinMode, true);
            
            returnValue.TransAttrMap = importResult.Section.TransAttrMap;
            foreach (var meta in importResult.Section.MetaList)
            {
                var newMeta = returnValue.CreateNewMeta(false, -1, -1, SectionSegmentationMode.Default, SectionSplitJoinMode.Default);
                newMeta.CopyContentWithoutMatchAndHighlights(meta);
            }

            return new SectionImportResult(importResult.LabelMapping, returnValue);
        }

        //It deletes any trailing length of dashes or underscores at the beginning and the end of the file.
        //It doesn't matter if txt or html. 
        private SectionText extractBoundingTexts(SectionText section, RemovedBoundingSectionTexts boundingTexts, int originalPosition, List<string> bulletSequences)
        {
            BoundingTextFinder boundingTextFinder = new BoundingTextFinder(bulletSequences);

            var limits = IsPlainTextImport ? boundingTextFinder.GetBoundedTextLimits_WithoutConsideringITags(section)
                : boundingTextFinder.GetBoundedTextLimits_ConsideringITags(section);

            // The stripped parts are recorded before the section is cut, so export can add them
            // back at originalPosition.
            boundingTexts.AddBoundingOfSectionText(section, limits.StartIndex, limits.EndIndex, originalPosition);
            
            // Equal start and end limits mean the whole section is bounding text, so the section
            // becomes empty and is dropped by the caller.
            if (limits.StartIndex == limits.EndIndex) //This means whole section needs to be deleted 
            {
                section = new SectionText();
            }
            else
            {
                section = section.GetSubTextWithNoEndingStrTag(limits.StartIndex, limits.EndIndex, 0, 0);
            }

            return section;
        }
    }
}
