/*
 * Turns a prepared preview file into the HTML a browser displays. PrepareAndReadPreviewFile first
 * rejects oversized files. When source and target text directions differ, it switches to a copy
 * with inverted direction attributes. It then writes a copy carrying a base element that points at
 * the file's folder, guarded by an empty .repl marker so that step runs once.
 * getPreviewHtmlWithLabelReplacements streams that copy through RentaZoXmlReader, swaps the
 * content of labelled spans for text from the data provider, and works out whether external
 * content may load. PreparePreviewResult carries the HTML and that flag back to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.CoreStructures;

using File = System.IO.File;

namespace RentaZo.Controls.PreviewFramework.InternalPreview
{
    public static class PreviewFileHelper
    {
        /// <summary>
        /// Name of the empty marker element written right after every span or tspan start tag that
        /// carries data-labIdx, just ahead of its replacement text.
        /// </summary>
        public const string RentaZoContentLocationIndicatorTagName = "mmqlab";
        public const string RentaZoContentLocationIndicatorTagPair = "<" + RentaZoContentLocationIndicatorTagName + "></" + RentaZoContentLocationIndicatorTagName + ">";
        /// <summary>
        /// Processing instruction that enables external content when the reader reports a comment
        /// token whose full text equals this string; it must come before any iframe, object or
        /// embed tag for those tags to count.
        /// </summary>
        public const string AllowExternalContentLoadToken = "<?mmqpreviewsetting allowexternalcontentload?>";

        /// <summary>
        /// Throws PreviewFileSizeExceededException for files over the size limit; a file that does
        /// not exist passes this check.
        /// </summary>
        public static PreparePreviewResult PrepareAndReadPreviewFile(string fileName, DocumentPreviewDataProvider dataProvider)
        {
            if (PreviewFileSizeExceededException.IsLimitExceeded(fileName))
            {
                throw new PreviewFileSizeExceededException();
            }

            bool sourceRTL = dataProvider.SourceRTL;
            bool targetRTL = dataProvider.TargetRTL;
            // Only when the two directions differ is the inverted-direction copy with the .htmlq
            // extension used; it is written once and then reused for as long as it exists.
            if (sourceRTL != targetRTL)
            {
                string fileNameInvData = Path.ChangeExtension(fileName, "htmlq");
                if (!File.Exists(fileNameInvData))
                {
                    HtmlPreviewBidiHelper.WriteFileWithInvertDirectionAttributes
                        (fileName, fileNameInvData,
                        sourceRTL, targetRTL);
                }
                fileName = fileNameInvData;
            }
            // Dropping the last character turns a name ending in .htmlq into one ending in .html,
            // e.g. C:\p\doc.htmlq gives C:\p\doc.html and the marker C:\p\doc.repl.
            string fileNameWithoutPQ = fileName.Substring(0, fileName.Length - 1);
            string replacementDataFile = Path.ChangeExtension(fileNameWithoutPQ, ".repl");
            // The empty .repl file marks the .html copy as already written; while it exists the
            // copy is reused as it is, and deleting it makes the next call rebuild the copy.
            if (!File.Exists(replacementDataFile))
            {
                if (File.Exists(fileNameWithoutPQ))
                    File.Delete(fileNameWithoutPQ);
                writeFileWithBaseString(fileName, fileNameWithoutPQ);
                FileStream fs = File.Create(replacementDataFile);
                fs.Close();
            }
            // Label replacements are applied on every call, so the result shows the data
            // provider's current values even when the files on disk are reused.
            return getPreviewHtmlWithLabelReplacements(fileNameWithoutPQ, dataProvider);
        }

        /// <summary>
        /// This function is executed after getting the .htmlq file, 
        /// it sets the base url so the images contained in the .htmlq file are
        /// referenced in absolute rather than relative form
        /// </summary>
        /// <param name="fileName">The name of the file to be processed</param>
        /// <param name="fileNameWithoutPQ">The name of the file without the PQ extension</param>
        private static void writeFileWithBaseString(string fileName, string fileNameWithoutPQ)
        {
            string folderName = Path.GetDirectoryName(fileName);
            string baseString = "<base href=\"file:///" + folderName + "/\">";
            // Set once a head tag has been seen or inserted, so no further head element is
            // synthesized after that.
            bool headIsDefined = false;

            using (StreamWriter sw = new StreamWriter(fileNameWithoutPQ,
                false,
                Encoding.UTF8))
            {
                using (StreamReader sr = new StreamReader(fileName, Encoding.UTF8))
                using (RentaZoXmlReader xmlReader = new RentaZoXmlReader(sr))
                {
                    while (!xmlReader.EOF)
                    {
                        xmlReader.Read();

                        // Every token, tag or not, is copied through unchanged; the only additions
                        // are the base element insertions below.
                        if (xmlReader.State == RentaZoXmlReaderStates.Tag)
                        {
                            RentaZoXmlITag tag = xmlReader.Tag;
                            string tagName = tag.Name.ToLowerInvariant();
                            if (tagName == "head")
                            {
                                // Handle the head tag
                                headIsDefined = true;
                                // A head start tag is copied and then followed by the base
                                // element; a head end tag is only copied.
                                if (tag.Type != RentaZoXmlITagType.EndTag)
                                    sw.Write(xmlReader.FullValue);
                                else
                                {
                                    sw.Write(xmlReader.FullValue);
                                    continue;
                                }
                                // A self-closing head is copied without a base element, and
                                // because headIsDefined is already set, no base element is added
                                // later either.
                                if (tag.Type == RentaZoXmlITagType.StartMonoTag) continue;

                                sw.Write(baseString);
                                continue;
                            }
                            else
                            {
                                // When body, div or p is reached before any head, a synthesized
                                // head holding the base element is written just before that tag; a
                                // document with none of these tags and no head gets no base
                                // element at all.
                                if (!headIsDefined && (tagName == "body" || tagName == "div" ||
                                    tagName == "p"))
                                {
                                    sw.Write("<head>" + baseString + "</head>");
                                    headIsDefined = true;
                                }
                            }
                        }
                        sw.Write(xmlReader.FullValue);
                    }
                }
            }
        }

        /// <summary>
        /// Tags that can load external content; meeting one counts as unsafe content only after the
        /// allow token has been read.
        /// </summary>
        private static List<string> externalContentTags = new List<string>() { "iframe", "object", "embed" };

        /// <summary>
        /// Streams the file token by token into resultHtml. While afterLabTag is set, text tokens
        /// are dropped, so the original text of a labelled span is replaced by the helper's text;
        /// tags inside the span are still copied. The flag clears at the next span or tspan token
        /// that is not a start tag, which may be the end tag of a nested span.
        /// </summary>
        private static PreparePreviewResult getPreviewHtmlWithLabelReplacements(string fileName, DocumentPreviewDataProvider dataProvider)
        {
            RentaZoLabelReplacementHelper replacementHelper = new RentaZoLabelReplacementHelper(dataProvider);
            StringBuilder resultHtml = new StringBuilder();
            bool allowLoad = false;
            bool hasUnsafeContent = false;
            bool afterLabTag = false;
            using (StreamReader sr = new StreamReader(fileName, Encoding.UTF8))
            using (RentaZoXmlReader xmlReader = new RentaZoXmlReader(sr))
            {
                while (!xmlReader.EOF)
                {
                    xmlReader.Read();
                    if (xmlReader.State == RentaZoXmlReaderStates.Text)
                    {
                        if (!afterLabTag)
                        {
                            resultHtml.Append(xmlReader.FullValue);
                        }
                        continue;
                    }
                    if (xmlReader.State == RentaZoXmlReaderStates.Tag)
                    {
                        RentaZoXmlITag tag = xmlReader.Tag;
                        string tagName = tag.Name.ToLowerInvariant();
                        if (tagName == "span" || tagName == "tspan")
                        {
                            if (tag.Type == RentaZoXmlITagType.StartTag)
                            {
                                // Attribute names are matched exactly and case-sensitively; a
                                // value that is not a number makes Convert.ToInt32 throw.
                                RentaZoXmlAttr labIdxAttr = tag.Attributes
                                   .Where(a => a.Name == "data-labIdx")
                                   .FirstOrDefault();
                                if (labIdxAttr != null)
                                {
                                    int labIdx = Convert.ToInt32(labIdxAttr.Value);
                                    // Output order for a labelled span is its start tag, the empty
                                    // marker pair, then the replacement, e.g. <span
                                    // data-labIdx="5"><mmqlab></mmqlab> followed by the
                                    // replacement text for label 5.
                                    resultHtml.Append(xmlReader.FullValue);
                                    resultHtml.Append(RentaZoContentLocationIndicatorTagPair);
                                    resultHtml.Append(replacementHelper.GetReplacementForStructuralLabel(labIdx));
                                    afterLabTag = true;
                                    continue;
                                }
                                else if(tagName == "span")
                                {
                                    // Only span, not tspan, takes data-mqTag content; the
                                    // provider's content is added after the start tag while the
                                    // span's own text is kept, because afterLabTag stays unset.
                                    RentaZoXmlAttr tagAttr = tag.Attributes
                                        .Where(a => a.Name == "data-mqTag")
                                        .FirstOrDefault();
                                    if (tagAttr != null)
                                    {
                                        resultHtml.Append(xmlReader.FullValue);
                                        resultHtml.Append(dataProvider.GetTagContentForPreview(tagAttr.Value));
                                        continue;
                                    }
                                }
                            }
                            else
                            {
                                afterLabTag = false;
                            }
                        }
                        else
                          if(allowLoad && !hasUnsafeContent && externalContentTags.Contains(tagName))
                        { 
                            hasUnsafeContent = true;
                        }
                    }
                    else if (xmlReader.State == RentaZoXmlReaderStates.Comment)
                    {
                        // The token comment itself is still copied into the output by the append
                        // below.
                        if (xmlReader.FullValue == AllowExternalContentLoadToken)
                            allowLoad = true;
                    }
                    resultHtml.Append(xmlReader.FullValue);
                }
            }
            // External loading is reported only when the token was found and at least one
            // external-content tag came after it.
            return new(resultHtml.ToString(), allowLoad && hasUnsafeContent);
        }
    }
    /// <summary>
    /// Immutable pair of the finished preview HTML and whether the browser should allow navigation
    /// so external content can load.
    /// </summary>
    public class PreparePreviewResult
    {
        public readonly string PreviewHtml;
        public readonly bool AllowExternalContentLoad;

        public PreparePreviewResult(string previewHtml, bool allowExternalContentLoad)
        {
            this.PreviewHtml = previewHtml;
            this.AllowExternalContentLoad = allowExternalContentLoad;
        }
    }
}
