/*
 * Adds translation comments to exported DOCX content in two passes. InjectInlineTags walks each
 * segment's comments and filters them by category against the export settings. It gives each
 * remaining comment a numeric id above those already in use, inserts a pair of cmt inline tags
 * around the commented text, and shifts the segment's insertion and deletion ranges to make room
 * for the two new tags. It returns the comments keyed by those ids. ExportComments then writes one
 * w:comment element per entry into the comments part, creating that part and registering it in the
 * package content types and document relationships when it doesn't exist yet. The dictionary keys
 * are what link each inline tag pair to its comment element.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using System.Xml;
using RentaZo.CoreStructures;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.DOCX.Properties;
using static RentaZo.DocConverterFramework.Sdk.DocumentExportInfo;

namespace RentaZo.DocConverters.DOCX
{
    internal static class ExportCommentsHelper
    {
        /// <summary>
        /// Changes segmentedText in place: each segment whose status entry has comments gets its
        /// tag list rebuilt with cmt tags. foundCommentIds grows with every id handed out, so a
        /// later call continues numbering after them. status is indexed in step with segmentedText
        /// and needs at least as many entries.
        /// </summary>
        internal static Dictionary<int, ExRowComment> InjectInlineTags(ExSegmentCollection segmentedText, ExTranslationStatusCollection status, List<string> foundCommentIds, CommentExportBehaviourInfo commentExportBehaviour)
        {
            var resultSet = new Dictionary<int, ExRowComment>();
            // Numbering continues after the largest id already found: for found ids 0 and 3 it
            // starts at 4, and with none it starts at 0. int.Parse throws if a found id is not an
            // integer.
            int id = (foundCommentIds.Count == 0) ? 0 : foundCommentIds.Select(foundId => int.Parse(foundId)).Max() + 1;

            for(int i = 0; i < segmentedText.Count; i++)
            {
                if (status[i].Comments.Count > 0)
                {
                    // The last tag is held back as the end-of-line marker and appended again after
                    // sorting, so it stays last; a segment with comments must therefore have at
                    // least one tag.
                    var newTags = segmentedText[i].Tags.Take(segmentedText[i].Tags.Count - 1).ToList();
                    var endOfLineTag = segmentedText[i].Tags[segmentedText[i].Tags.Count - 1];

                    // Processing by start offset makes ids increase from left to right within a
                    // segment.
                    foreach (var comment in status[i].Comments.OrderBy(c => c.Start))
                    {
                        // A continue inside this switch moves on to the next comment of the
                        // foreach, so a category switched off in the settings gets no id and no
                        // tags; a category outside the four known values throws.
                        switch(comment.Comment.Category)
                        {
                            case (byte)CommentCategory.Information:
                                if(!commentExportBehaviour.ExportInfoLevelComments) continue;
                                break;
                            case (byte)CommentCategory.Warning:
                                if (!commentExportBehaviour.ExportWarningLevelComments) continue;
                                break;
                            case (byte)CommentCategory.Error:
                                if (!commentExportBehaviour.ExportErrorLevelComments) continue;
                                break;
                            case (byte)CommentCategory.Other:
                                if (!commentExportBehaviour.ExportOtherLevelComments) continue;
                                break;
                            default:
                                throw new ApplicationException("Unexpected case");
                        }

                        var startTagAttrs = new ExAttr[]{
                            new ExAttr{Name = "id", Value = id.ToString(), TextHolderSegment = -1},
                            new ExAttr{Name = "transform", Value = "open" , TextHolderSegment = -1}};
                        var endTagAttrs = new ExAttr[]{
                            new ExAttr{Name = "id", Value = id.ToString(), TextHolderSegment = -1 },
                            new ExAttr{Name = "transform", Value = "close" , TextHolderSegment = -1}};

                        // Every comment that passes the category filter consumes an id and is
                        // returned, whether or not tags are inserted for it below.
                        resultSet.Add(id, comment);
                        foundCommentIds.Add(id.ToString());
                        id++;

                        if(comment.Comment.AppliesTo == CommentAppliesTo.SourceRange)
                        {
                            // comment.Start and Length count each existing tag as one position,
                            // while tag positions count text only; subtracting the tags before the
                            // start and before the end converts the range. Example: tags at text
                            // positions 2 and 5, comment start 1, length 6: no tag lies before 1
                            // and two lie before 7, so the open tag goes at 1 and the close tag at
                            // 1 + (6 - 2) = 5.
                            var tagOffsetBeforeCommentStart = GetTagCountBefore(segmentedText[i].Tags, comment.Start.Value);
                            var tagOffsetBeforeCommentEnd = GetTagCountBefore(segmentedText[i].Tags, comment.Start.Value + comment.Length);
                            var startTagPosition = comment.Start.Value - tagOffsetBeforeCommentStart;
                            var tagLength = comment.Length - (tagOffsetBeforeCommentEnd - tagOffsetBeforeCommentStart );

                            // A range that covers only existing tags leaves no text to mark, so
                            // nothing is inserted.
                            if(tagLength > 0)
                            {
                                newTags.Add(new ExITag(ExITagType.Open, startTagPosition) { Name = "cmt", Attributes = startTagAttrs });
                                newTags.Add(new ExITag(ExITagType.Close, startTagPosition + tagLength) { Name = "cmt", Attributes = endTagAttrs });
                                AdjustChangeTrackRanges(segmentedText[i], comment.Start.Value, comment.Start.Value + comment.Length);
                            }
                        }
                        else
                        {
                            // A comment not bound to a source range marks the whole segment text,
                            // from 0 up to the end-of-line tag.
                            newTags.Add(new ExITag(ExITagType.Open, 0) { Name = "cmt", Attributes = startTagAttrs });
                            newTags.Add(new ExITag(ExITagType.Close, endOfLineTag.pos) { Name = "cmt", Attributes = endTagAttrs });
                            AdjustChangeTrackRanges(segmentedText[i], 0, endOfLineTag.pos);
                        }
                    }

                    // OrderBy is stable, so tags sharing a position keep insertion order: existing
                    // tags first, then each comment's open tag before its close tag.
                    segmentedText[i].Tags = newTags.OrderBy(t => t.pos).ToList();
                    segmentedText[i].Tags.Add(endOfLineTag);
                }
            }

            return resultSet;
        }

        /// <summary>
        /// Replaces each insertion and deletion range of the segment with one that accounts for the
        /// open tag at tagStart and the close tag at tagEnd.
        /// </summary>
        static void AdjustChangeTrackRanges(ExSegment segment, int tagStart, int tagEnd) {
            for (int j = 0; j < segment.Insertions.Length; j++)
            {
                segment.Insertions[j] = CreateAdjustedChangeTrackRange(segment.Insertions[j], tagStart, tagEnd);
            }

            for(int j = 0; j < segment.Deletions.Length; j++)
            {
                segment.Deletions[j] = CreateAdjustedChangeTrackRange(segment.Deletions[j], tagStart, tagEnd);
            }
        }

        static ChangeTrackRange CreateAdjustedChangeTrackRange(ChangeTrackRange range, int tagStart, int tagEnd)
        {
            // Each branch counts how many of the two new tags land before or inside the range.
            // Both before: the start moves by 2, so with tagStart 5 and tagEnd 10 a range starting
            // at 12 moves to 14.
            if (range.Start.Value >= tagEnd)
            {
                return new ChangeTrackRange(range.Start + 2, range.Length, range.Author, range.TimeStamp);
            }

            // Open tag before the range, close tag inside it: start moves by 1 and length grows by
            // 1.
            if (range.Start.Value >= tagStart && range.Start.Value < tagEnd && range.LastPositionInRange.Value > tagEnd)
            {
                return new ChangeTrackRange(range.Start + 1, range.Length + 1, range.Author, range.TimeStamp);
            }

            // Range lies between the two tags, so only the open tag precedes it and just the start
            // moves.
            if (range.Start.Value >= tagStart && range.LastPositionInRange.Value <= tagEnd)
            {
                return new ChangeTrackRange(range.Start + 1, range.Length, range.Author, range.TimeStamp);
            }

            // Range contains both tags: same start, length grows by 2.
            if (range.Start.Value < tagStart && range.LastPositionInRange.Value > tagEnd)
            {
                return new ChangeTrackRange(range.Start, range.Length + 2, range.Author, range.TimeStamp);
            }

            // Range contains only the open tag: with tagStart 5 and tagEnd 10, a range from 3
            // ending at 7 keeps start 3 and grows by 1. Ranges ending at or before tagStart fall
            // through unchanged.
            if (range.Start.Value < tagStart && range.LastPositionInRange.Value > tagStart && range.LastPositionInRange.Value <= tagEnd)
            {
                return new ChangeTrackRange(range.Start, range.Length + 1, range.Author, range.TimeStamp);
            }

            return range;
        }

        /// <summary>
        /// Tag i is treated as sitting at pos + i in a stream where every earlier tag takes one
        /// position. With tag positions 2 and 5 they sit at 2 and 6, so pos 6 counts one tag and
        /// pos 7 counts two.
        /// </summary>
        static int GetTagCountBefore(List<ExTag> tags, int pos)
        {
            int resultCount = 0;
            for (int i = 0; i < tags.Count; i++)
                if (tags[i].pos + i < pos) resultCount++;

            return resultCount;
        }

        /// <summary>
        /// Appends one w:comment per dictionary entry to the comments part, using the key as w:id
        /// so it matches the cmt tags from InjectInlineTags. The file is read, extended and written
        /// back whole through the converter's file system abstraction.
        /// </summary>
        internal static void ExportComments(
            string commentFilePath,
            bool commentFileExist, 
            Dictionary<int, ExRowComment> rowComments,
            DOCXConverter docxConverter)
        {
            var wNamespace = @"http://schemas.openxmlformats.org/wordprocessingml/2006/main";

            // A new comments part starts from the template resource and is registered in
            // [Content_Types].xml at the package root, two directory levels up, and in the
            // document relationships beside it; an existing part is taken as already registered.
            if (!commentFileExist)
            {
                docxConverter.FileSystem.File.WriteAllText(commentFilePath, Properties.Resources.DefaultCommentFile, Encoding.UTF8);
                ExtendContentTypes(Path.GetDirectoryName(Path.GetDirectoryName(commentFilePath)), docxConverter.FileSystem);
                ExtendRelations(Path.GetDirectoryName(commentFilePath), docxConverter);
            }

            // Create a new Xml Document from the file
            var commentFileDoc = new XmlDocument { XmlResolver = null };

            using (var stream = docxConverter.FileSystem.File.OpenRead(commentFilePath))
            {
                // With XmlResolver set to null, no external resources referenced by the XML are
                // fetched while loading.
                commentFileDoc.Load(stream);
            }

            // Create a namespacemanager and add the required namespaces
            var namespaceManager = new XmlNamespaceManager(commentFileDoc.NameTable);
            namespaceManager.AddNamespace("w", wNamespace);

            // The root must be w:comments in the WordprocessingML namespace; otherwise this is
            // null and the first AppendChild below throws.
            var commentFileNode = commentFileDoc.SelectSingleNode("w:comments", namespaceManager);

            foreach(var info in rowComments)
            {
                // Create a new comment node
                XmlNode newCommentNode = commentFileDoc.CreateNode(XmlNodeType.Element, "w", "comment", wNamespace);

                // Append the new comment attributes with the required id value
                XmlAttribute idAttr = commentFileDoc.CreateAttribute("w", "id", wNamespace);
                idAttr.Value = info.Key.ToString();
                newCommentNode.Attributes.Append(idAttr);

                XmlAttribute authorAttr = commentFileDoc.CreateAttribute("w", "author", wNamespace);
                // Author and initials attributes are always written; they stay empty when
                // CreatorUser is null or empty, and initials otherwise hold its first character
                // only.
                if (!string.IsNullOrEmpty(info.Value.Comment.CreatorUser))
                {
                    authorAttr.Value = info.Value.Comment.CreatorUser;
                }
                newCommentNode.Attributes.Append(authorAttr);

                XmlAttribute dateAttr = commentFileDoc.CreateAttribute("w", "date", wNamespace);
                dateAttr.Value = info.Value.Comment.CreationTime.AsLocalDateTime().ToString("yyyy-MM-ddTHH:mm:ssZ", System.Globalization.CultureInfo.InvariantCulture);
                newCommentNode.Attributes.Append(dateAttr);

                XmlAttribute initialsAttr = commentFileDoc.CreateAttribute("w", "initials", wNamespace);
                if (!string.IsNullOrEmpty(info.Value.Comment.CreatorUser))
                {
                    initialsAttr.Value = info.Value.Comment.CreatorUser.Substring(0, 1);
                }
                newCommentNode.Attributes.Append(initialsAttr);

                // Each comment body is one paragraph: a paragraph style, a styled run holding
                // w:annotationRef, then a run whose w:t carries the comment text, which InnerText
                // escapes for XML.
                XmlNode paragraphNode = commentFileDoc.CreateNode(XmlNodeType.Element, "w", "p", wNamespace);

                XmlNode pPrNode = commentFileDoc.CreateNode(XmlNodeType.Element, "w", "pPr", wNamespace);
                XmlNode pStyleNode = commentFileDoc.CreateNode(XmlNodeType.Element, "w", "pStyle", wNamespace);
                XmlAttribute pStyleAttr = commentFileDoc.CreateAttribute("w", "val", wNamespace);
                pStyleAttr.Value = "Jegyzetszveg";
                pStyleNode.Attributes.Append(pStyleAttr);
                pPrNode.AppendChild(pStyleNode);
                paragraphNode.AppendChild(pPrNode);

                XmlNode runNode = commentFileDoc.CreateNode(XmlNodeType.Element, "w", "r", wNamespace);
                XmlNode rPrNode = commentFileDoc.CreateNode(XmlNodeType.Element, "w", "rPr", wNamespace);
                XmlNode rStyleNode = commentFileDoc.CreateNode(XmlNodeType.Element, "w", "rStyle", wNamespace);
                XmlAttribute rStyleAttr = commentFileDoc.CreateAttribute("w", "val", wNamespace);
                rStyleAttr.Value = "Jegyzethivatkozs";
                rStyleNode.Attributes.Append(rStyleAttr);
                rPrNode.AppendChild(rStyleNode);
                runNode.AppendChild(rPrNode);

                XmlNode annooatioRefNode = commentFileDoc.CreateNode(XmlNodeType.Element, "w", "annotationRef", wNamespace);
                runNode.AppendChild(annooatioRefNode);
                paragraphNode.AppendChild(runNode);

                XmlNode commentRunNode = commentFileDoc.CreateNode(XmlNodeType.Element, "w", "r", wNamespace);
                XmlNode commentTextNode = commentFileDoc.CreateNode(XmlNodeType.Element, "w", "t", wNamespace);
                commentTextNode.InnerText = info.Value.Comment.Text;
                commentRunNode.AppendChild(commentTextNode);
                paragraphNode.AppendChild(commentRunNode);

                newCommentNode.AppendChild(paragraphNode);
                commentFileNode.AppendChild(newCommentNode);
            }

            using (var stream = docxConverter.FileSystem.File.Create(commentFilePath))
            {
                commentFileDoc.Save(stream);
            }
        }

        /// <summary>
        /// Adds an Override declaring /word/comments.xml as a comments part; it runs only right
        /// after the part was created and appends without looking for an existing entry.
        /// </summary>
        private static void ExtendContentTypes(string workingDirectory, System.IO.Abstractions.IFileSystem fileSystem)
        {
            var contentTypeNamespace = @"http://schemas.openxmlformats.org/package/2006/content-types";

            var documentPath = Path.Combine(workingDirectory, "[Content_Types].xml");
            // Create a new Xml Document from the file
            var contentTypeDoc = new XmlDocument { XmlResolver = null };

            using (var stream = fileSystem.File.OpenRead(documentPath))
            {
                contentTypeDoc.Load(stream);
            }

            // Create a namespacemanager and add the required namespaces
            var namespaceManager = new XmlNamespaceManager(contentTypeDoc.NameTable);

            namespaceManager.AddNamespace("ct", contentTypeNamespace);
            var stylesNode = contentTypeDoc.SelectSingleNode("ct:Types", namespaceManager);
            // Created in the content-types namespace without a prefix so it matches the default
            // namespace of Types; its attributes are unqualified.
            XmlNode newStyleNode = contentTypeDoc.CreateNode(XmlNodeType.Element, "Override", contentTypeNamespace);

            XmlAttribute contentAttr = contentTypeDoc.CreateAttribute("ContentType");
            contentAttr.Value = "application/vnd.openxmlformats-officedocument.wordprocessingml.comments+xml";
            newStyleNode.Attributes.Append(contentAttr);

            XmlAttribute styleNameAttr = contentTypeDoc.CreateAttribute("PartName");
            styleNameAttr.Value = @"/word/comments.xml";
            newStyleNode.Attributes.Append(styleNameAttr);

            stylesNode.AppendChild(newStyleNode);

            using (var stream = fileSystem.File.Create(documentPath))
            {
                contentTypeDoc.Save(stream);
            }
        }

        private static void ExtendRelations(string workingDirectory, DOCXConverter docxConverter)
        {
            var relationshipsNamespace = @"http://schemas.openxmlformats.org/package/2006/relationships";

            // The relationships file sits under _rels next to the document part and is named after
            // what ChangeDocumentName returns for document.xml.
            var documentPath = Path.Combine(workingDirectory, "_rels", docxConverter.ChangeDocumentName("document.xml") + ".rels");
            // Create a new Xml Document from the file
            var relationshipDoc = new XmlDocument { XmlResolver = null };

            using (var stream = docxConverter.FileSystem.File.OpenRead(documentPath))
            {
                relationshipDoc.Load(stream);
            }

            // Create a namespacemanager and add the required namespaces
            var namespaceManager = new XmlNamespaceManager(relationshipDoc.NameTable);

            namespaceManager.AddNamespace("rs", relationshipsNamespace);
            var stylesNode = relationshipDoc.SelectSingleNode("rs:Relationships", namespaceManager);

            var maxId = 0;

            // The highest numeric rId suffix gives the new relationship an unused id: with rId1
            // and rId7 present it becomes rId8. Each child must be an element and each rId suffix
            // an integer, or the cast or int.Parse throws.
            foreach (XmlElement node in stylesNode.ChildNodes)
            {
                if (node.HasAttribute("Id") && node.GetAttribute("Id").StartsWith("rId"))
                {
                    var actId = int.Parse(node.GetAttribute("Id").Substring(3));
                    if (actId > maxId)
                        maxId = actId;
                }
            }

            XmlNode newStyleNode = relationshipDoc.CreateNode(XmlNodeType.Element, "Relationship", relationshipsNamespace);

            XmlAttribute styleNameAttr = relationshipDoc.CreateAttribute("Target");
            // The target is relative to the document part's folder, where the comments part was
            // created.
            styleNameAttr.Value = "comments.xml";
            newStyleNode.Attributes.Append(styleNameAttr);

            XmlAttribute contentAttr = relationshipDoc.CreateAttribute("Type");
            contentAttr.Value = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/comments";
            newStyleNode.Attributes.Append(contentAttr);

            XmlAttribute idAttr = relationshipDoc.CreateAttribute("Id");
            idAttr.Value = string.Format("rId{0}", maxId + 1);
            newStyleNode.Attributes.Append(idAttr);

            stylesNode.AppendChild(newStyleNode);

            using (var stream = docxConverter.FileSystem.File.Create(documentPath))
            {
                relationshipDoc.Save(stream);
            }
        }
    }
}
