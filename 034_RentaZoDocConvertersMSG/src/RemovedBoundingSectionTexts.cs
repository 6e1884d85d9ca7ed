using System;
using System.IO.Abstractions;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MSG
{
    /// <summary>
    /// This xml manager class reads and writes xml data in the given storage directory (no subdirectory will be created).
    /// This component stores translatable sections and and removed bounding section texts. these are the actual beginning and end of
    /// translatable sections that are filtered out and not show to the translator. The original section will be reconstructed with 
    /// this. When the translation is exported the filtered out text and the translation will be merged back into the original section.
    /// </summary>
    public class RemovedBoundingSectionTexts
    {
        #region Private classes
        /// <summary>
        /// This class represents the removed text part from a section.
        /// It preserves the original position of the section (its position is
        /// in the full list of sections in the analysis result). Also the original text is stored as well.
        /// This way the original section can be recreated easily when the translation is completed.
        /// </summary>
        private class RemovedTextOfSection
        {
            /// <summary>
            /// The original index of a section - the position into which the recreated original section should be inserted.
            /// </summary>
            public readonly int OriginalPositionInSections;
            /// <summary>
            /// The removed beginning part of the section. These texts together with the translation 
            /// is the exported target text at merge time.
            /// </summary>
            public readonly SectionText StartText;
            /// <summary>
            /// The removed end part of the section. These texts together with the translation 
            /// is the exported target text at merge time.
            /// </summary>
            public readonly SectionText EndText;

            #region Constants
            internal const string Tag_RemovedTextOfSection = "RemovedTextOfSection";
            private const string Tag_StartText = "StartText";
            private const string Tag_EndText = "EndText";
            private const string Attrib_OriginalIndex = "OriginalIndex";
            #endregion Constants

            /// <summary>
            /// The constructor of the class.
            /// </summary>
            /// <param name="originalPositionInSection">The original index of the section- before any bounding text section texts were removed.</param>
            /// <param name="startText">The original beginning section of the sections - before any bounding texts were removed.</param>
            /// <param name="endText">The original end section of the sections - before any bounding texts were removed.</param>
            public RemovedTextOfSection(int originalPositionInSection, SectionText startText, SectionText endText)
            {
                OriginalPositionInSections = originalPositionInSection;
                StartText = startText;
                EndText = endText;
            }
            /// <summary>
            /// Writes the instance to the destinationXML writer as a data xml tag.
            /// </summary>
            /// <param name="dest">The destination xml stream that will store the current instance.</param>
            public void SaveDataContant(XmlWriter dest)
            {

                dest.WriteStartElement(Tag_RemovedTextOfSection);
                dest.WriteAttributeString(Attrib_OriginalIndex, this.OriginalPositionInSections.ToString());
                dest.WriteStartElement(Tag_StartText);
                StartText.SaveDataContent(dest);
                dest.WriteEndElement();
                dest.WriteStartElement(Tag_EndText);
                EndText.SaveDataContent(dest);
                dest.WriteEndElement();
                dest.WriteEndElement();
            }
            /// <summary>
            /// Loads an instance of RemovedTextOfSection form the passed xml data.
            /// </summary>
            /// <param name="orig">The xml reader object from which to read data into the constructed object.</param>
            public static RemovedTextOfSection LoadDataContent(XmlReader orig)
            {
                if (orig.Name != Tag_RemovedTextOfSection || orig.NodeType != XmlNodeType.Element)
                {
                    throw new ApplicationException("Tag RemovedTextOfSection expected during XML data load!");
                }
                string indexStr = orig.GetAttribute(Attrib_OriginalIndex);
                if (indexStr == null)
                {
                    throw new XmlException("Attribute OriginalIndex is missing from tag RemovedTextOfSection!");
                }
                int index;
                if (!int.TryParse(indexStr, out index))
                {
                    throw new XmlException("Attribuite OriginalIndex does not have a valid integger value!");
                }
                SectionText startText = null;
                SectionText endText = null;
                if (orig.IsEmptyElement)
                {
                    throw new XmlException("Tag RemovedTextOfSection can not be empty!");
                }
                else
                {
                    orig.Read();
                    // Reading stops at the first node with this name, which is the closing tag
                    // because these elements do not nest.
                    while (orig.Name != Tag_RemovedTextOfSection && !orig.EOF)
                    {
                        if (orig.NodeType == XmlNodeType.Element)
                        {
                            switch (orig.Name)
                            {
                                case Tag_StartText:
                                    // Each wrapper is expected to hold a SectionText element;
                                    // ReadToFollowing moves to it before it is parsed.
                                    orig.ReadToFollowing("SectionText");
                                    startText = SectionText.LoadDataContent(orig);
                                    break;
                                case Tag_EndText:
                                    orig.ReadToFollowing("SectionText");
                                    endText = SectionText.LoadDataContent(orig);
                                    break;
                            }
                        }
                        orig.Read();
                    }
                    if (orig.Name != Tag_RemovedTextOfSection)
                    {
                        throw new XmlException("Closing RemovedTextOfSection not found!");
                    }
                }
                // Both parts are required; an empty part is stored as an empty SectionText
                // element, never left out.
                if (startText == null)
                {
                    throw new XmlException("Tag RemovedTextOfSection must contain tag StartText!");
                }
                if (endText == null)
                {
                    throw new XmlException("Tag RemovedTextOfSection must contain tag EndText!");
                }
                return new RemovedTextOfSection(index, startText, endText);
            }
        }
        #endregion Private classes

        #region Fields
        private List<RemovedTextOfSection> removedBoundingTexts;
        #endregion Fields

        #region Constants
        /// <summary>
        /// The name of the XML tag in the stored data
        /// </summary>
        internal const string Tag_RemovedBoundingSectionTexts = "RemovedBoundingSectionTexts";
        /// <summary>   
        /// The name of the storage file.
        /// </summary>
        private const string StorageFileName = "RemovedBoundingTexts.xml";

        #endregion Constants

        /// <summary>
        /// The constructor of the class.
        /// </summary>
        public RemovedBoundingSectionTexts()
        {
            this.removedBoundingTexts = new List<RemovedTextOfSection>();
        }

        /// <summary>
        /// Sections are delivered for the translator without bounding texts (beginning and end)
        /// that are not belong to the translation or the content of the sections.
        /// With this method the removed beginning and end text of the original section can be
        /// preserved so that the full section with the translation can be recreated at merge time.
        /// </summary>
        /// <param name="originalSection">he Section that was filtered originally (before it was filtered for the application of translators.</param>
        /// <param name="startIndex">The start index of the section' text at which the removed beginning texts end and the saved content - that will bw translated - starts.</param>
        /// <param name="endIndex">The end index of the section's text at which the saved content - that will bw translated - ends and the end removed bounding section texts starts.</param>
        /// <param name="indexInSections">The index of the section in the original set of sections. It will be the indedx at which the section will be recreated for merge..</param>
        public void AddBoundingOfSectionText(SectionText originalSection, int startIndex, int endIndex, int indexInSections)
        {
            if (originalSection == null)
            {
                throw new ArgumentNullException("originalSection");
            }
            // Both indices may equal the length: endIndex == Length means nothing is cut from the
            // end.
            if (startIndex < 0 || startIndex > originalSection.Length)
            {
                throw new ArgumentOutOfRangeException("startIndex");
            }
            if (endIndex < 0 || endIndex > originalSection.Length)
            {
                throw new ArgumentOutOfRangeException("endIndex");
            }
            if (indexInSections < 0)
            {
                throw new ArgumentOutOfRangeException("indexInSections");
            }
            SectionText startText;
            SectionText endText;

            
            // When start equals end nothing is left to translate, so the whole section is kept as
            // start text and the end text is empty.
            if (startIndex == endIndex)
            {
                startText = originalSection;
                endText = new SectionText();
            }
            else
            {
                if (startIndex == 0)
                {
                    startText = new SectionText();
                } 
                else
                {
                    // For example, with length 20, start 3 and end 15, characters 0..2 become the
                    // start text and 15..19 the end text.
                    startText = originalSection.GetSubTextWithNoEndingStrTag(0, startIndex, 0, 0);
                }

                if (endIndex == originalSection.Length)
                {
                    endText = new SectionText();
                } 
                else
                {
                    endText = originalSection.GetSubTextWithNoEndingStrTag(endIndex, originalSection.Length, 0, 0);
                }
            }

            removedBoundingTexts.Add(new RemovedTextOfSection(indexInSections, startText, endText));
        }

        /// <summary>
        /// On the analysis time the removed content should not be added to the comments (placed on sections). This method
        /// allow to make the modification of section on the final result.
        /// </summary>
        /// <param name="sections">The final set of sections that has been added comments to n analysis time with the boundingsectiontext that was removed.</param>
        public void CorrectSectionList(List<TranslatableSection> sections)
        {
            if (sections == null)
            {
                throw new ArgumentNullException("sections");
            }
            // Each entry replaces the section at its stored position, so the list must still have
            // the original order and count; a position out of range throws.
            foreach (var removedBoundingText in this.removedBoundingTexts)
            {
                TranslatableSection middleSection = sections[removedBoundingText.OriginalPositionInSections];
                sections[removedBoundingText.OriginalPositionInSections] = this.createCorrectedSection(removedBoundingText.StartText, middleSection, removedBoundingText.EndText);
            }
        }

        private TranslatableSection createCorrectedSection(SectionText startText, TranslatableSection middleSection, SectionText endText)
        {
            SectionText sourceText = new SectionText();
            SectionText targetText = new SectionText();

            // Source and target get the same start and end texts; only the middle part differs
            // between them.
            sourceText.AppendSectionText(startText);
            sourceText.AppendSectionText(middleSection.Source);
            sourceText.AppendSectionText(endText);

            targetText.AppendSectionText(startText);
            targetText.AppendSectionText(middleSection.Target);
            targetText.AppendSectionText(endText);

            TranslatableSection newSection = new TranslatableSection(sourceText, targetText, middleSection.SegmentationMode,  middleSection.SplitJoinMode,  true)
            {
                TransAttrMap = middleSection.TransAttrMap.Clone()
            };

            foreach (SectionMeta origMeta in middleSection.MetaList)
            {
                SectionMeta metaMeta = newSection.CreateNewMeta(false, -1, -1, SectionSegmentationMode.Default, SectionSplitJoinMode.Default);
                metaMeta.CopyContentWithoutMatchAndHighlights(origMeta);
                foreach (CommentEntry c in metaMeta.AllComments)
                {
                    // Comments were placed on the trimmed section, so each moves right by the
                    // start text length: position 4 with start text length 10 becomes 14.
                    c.ModifyStarPositionAndLenght(c.StartPosition + startText.Length, c.Length);
                }
            }
            return newSection;
        }

        /// <summary>
        /// Writes the content of the storage to the file. 
        /// </summary>
        /// <remarks>The path is determined according to the storageDirPath and the StorageFileName.</remarks>
        /// <param name="storageDirPath">Poth to the diretoyr in a filessystem where the storage shal be saved.</param>
        public void SaveDataContent(string storageDirPath)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            XmlWriterSettings settings = new XmlWriterSettings
            {
                Indent = true,
                NewLineChars = "\n",
                NewLineHandling = NewLineHandling.Replace
            };
            using (Stream dest = fileSystem.File.Create(Path.Combine(storageDirPath, RemovedBoundingSectionTexts.StorageFileName)))
            {
                using (XmlWriter writer = XmlWriter.Create(dest, settings))
                {
                    this.SaveDataContent(writer);
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// Writes the content to a given XmlWriter object.
        /// </summary>
        /// <param name="dest">Destination to which the data shal be written.</param>
        public void SaveDataContent(XmlWriter dest)
        {
            dest.WriteStartElement(RemovedBoundingSectionTexts.Tag_RemovedBoundingSectionTexts);
            foreach (RemovedTextOfSection removedSection in this.removedBoundingTexts)
            {
                removedSection.SaveDataContant(dest);
            }
            dest.WriteEndElement();
        }

        /// <summary>
        /// Loads the content from a storage directory in the filesystem.
        /// </summary>
        /// <remarks>The path of the file is determined from the directory path and the Constant StorageFileName.</remarks>
        public static RemovedBoundingSectionTexts LoadDataContent(string storageDirPath)
        {
            IFileSystem fileSystem = DocConverterFileSystem.Default;
            // Throws if the storage file does not exist; it must have been written by
            // SaveDataContent into the same directory.
            using (Stream orig = fileSystem.File.OpenRead(Path.Combine(storageDirPath, StorageFileName)))
            {
                using (XmlReader reader = XmlReader.Create(orig))
                {
                    reader.ReadToFollowing(RemovedBoundingSectionTexts.Tag_RemovedBoundingSectionTexts);
                    var retVal = RemovedBoundingSectionTexts.LoadDataContent(reader);
                    reader.Close();
                    return retVal;
                }
            }
        }

        /// <summary>
        /// Loads the content form an XmlReader object.
        /// </summary>
        /// <param name="orig">The data source.</param>
        public static RemovedBoundingSectionTexts LoadDataContent(XmlReader orig)
        {
            RemovedBoundingSectionTexts retVal = new RemovedBoundingSectionTexts();

            if (orig.Name != Tag_RemovedBoundingSectionTexts || orig.NodeType != XmlNodeType.Element)
            {
                throw new XmlException("Tag RemovedBoundingSectionTexts expected during XML data load!");
            }

            // An empty root element gives an empty list.
            if (!orig.IsEmptyElement)
            {
                orig.Read();
                while (orig.Name != RemovedBoundingSectionTexts.Tag_RemovedBoundingSectionTexts && !orig.EOF)
                {
                    // Unknown elements are skipped; only RemovedTextOfSection children are loaded.
                    if (orig.Name == RemovedTextOfSection.Tag_RemovedTextOfSection && orig.NodeType == XmlNodeType.Element)
                    {
                        var rStextOfSection = RemovedTextOfSection.LoadDataContent(orig);
                        retVal.removedBoundingTexts.Add(rStextOfSection);
                    }

                    orig.Read();
                }
                if (orig.Name != Tag_RemovedBoundingSectionTexts)
                {
                    throw new XmlException("Closing RemovedBoundingSectionTexts not found!");
                }
            }

            return retVal;
        }
    }
}
