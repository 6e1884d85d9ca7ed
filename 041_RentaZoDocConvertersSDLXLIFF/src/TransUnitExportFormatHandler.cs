/*
 * Emits the SDLXLIFF g tags that carry character formatting while a segment is exported character
 * by character. TransUnitExportFormatHandler keeps the font format currently in force. When a
 * character's formatting departs from it, the handler opens a new g tag backed by a cf tag
 * definition; it closes the pending g tag before the next change or before inserted elements. Tag
 * and format definitions are looked up in the FileInfo catalogs and added under fresh ids when
 * absent. ForbiddenTagHandler, active only for XLSX, keeps a stack of opened formatting tag ids
 * and remembers the id of a tag closed as the last output, so SetForbiddenTagId can store it on
 * FileInfo for target segments. Characters must be fed in document order, because
 * NeedToInsertCloseTag and the tag stack persist between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.SDLXLIFF
{
    internal class TransUnitExportFormatHandler
    {
        private TransUnitExportFormatHelper formatHelper;
        private WarningHandler warningHandler;
        /// <summary>
        /// Formatting currently in force; it starts from BaseFontFormat.Clone() when a base exists,
        /// otherwise from a default FontFormat.
        /// </summary>
        private FontFormat fontFormat;
        /// <summary>
        /// True when no base format exists, which forces the first formatted character to open a g
        /// tag even if its formatting matches the current default format.
        /// </summary>
        private bool needToInsertStartTag;
        private ForbiddenTagHandler forbiddenTagHandler;
        /// <summary>
        /// True while a g tag opened by this handler is still open, so callers can tell whether a
        /// closing g is still owed.
        /// </summary>
        public bool NeedToInsertCloseTag { get; private set; }

        public TransUnitExportFormatHandler(TransUnitExportFormatHelper formatHelper, WarningHandler warningHandler, Extension ext, bool canContainStartingFormatTag, bool canContainEndingFormatTag)
        {
            this.formatHelper = formatHelper;
            this.warningHandler = warningHandler;

            if (formatHelper.BaseFontFormat != null)
            {
                this.fontFormat = formatHelper.BaseFontFormat.Clone();
                this.needToInsertStartTag = false;
            }
            else
            {
                this.fontFormat = new FontFormat();
                this.needToInsertStartTag = true;
            }
            this.NeedToInsertCloseTag = false;
            this.forbiddenTagHandler = new ForbiddenTagHandler(ext, canContainStartingFormatTag, canContainEndingFormatTag);
        }

        /// <summary>
        /// Sends g inline tags to the g-specific path and every other inline tag to the generic
        /// formatting check.
        /// </summary>
        internal string HandleFormatingExportForITag(SectionChar ch, FileInfo fileInfo)
        {
            if (ch.ITag.Name == "g")
            {
                return this.handleFormatingExportForGTag(ch, fileInfo);
            }
            return this.HandleFormatingExport(ch, fileInfo);
        }
        /// <summary>
        /// When formatting export is off, only the format-change warning check runs and nothing is
        /// returned. Otherwise any g tag this handler opened is closed first, and the current
        /// format is reset to the base or updated from ch. For an opening tag that carries the
        /// catalog value attribute and is not a multi-level bpt, a new tag definition is built, and
        /// ch's id is rewritten to the catalog index found or created for it. The result contains
        /// only the pending close tag, if there is one, never ch itself.
        /// </summary>
        private string handleFormatingExportForGTag(SectionChar ch, FileInfo fileInfo)
        {
            StringBuilder returnValue = new StringBuilder();
            if (!this.formatHelper.ExportFormatting)
            {
                this.warningHandler.CheckForInadequateFormatChange(ch, this.formatHelper.FormattingsImported);
                return string.Empty;
            }
            if (this.NeedToInsertCloseTag)
            {
                returnValue.Append(SDLXLIFFConverter.getStringFromSectionTag(new SectionTag(SectionTag.Types.Close, "g")));
                this.NeedToInsertCloseTag = false;
                this.forbiddenTagHandler.RemoveLastFormattingTagId();
            }
            if (this.formatHelper.BaseFontFormat != null)
            {
                // A g tag that is not a multi-level bpt resets formatting to the base; a
                // multi-level one layers ch's formatting onto the current format.
                if (!fileInfo.IsMultiLevelBptTag(ch.ITag.GetAttribute("id")))
                {
                    this.fontFormat = this.formatHelper.BaseFontFormat.Clone(); ;
                }
                else
                {
                    this.fontFormat.SetNewFontFormat(ch);
                }
            }
            else
            {
                this.fontFormat.SetNewFontFormat(ch);
                // Without a base format, the next formatted character has to open its own g tag.
                this.needToInsertStartTag = true;
            }
            if (ch.ITag.TagType == SectionTag.Types.Open && ch.ITag.GetAttribute(SDLXLIFFContent.MmqSdlxliffCatalogValue) != null && !fileInfo.IsMultiLevelBptTag(ch.ITag.GetAttribute("id")))
            {
                string formatDefinition = null;
                SDLXLIFFTag originalTag = fileInfo.GetTagCatalogEntryById(ch.ITag.GetAttribute("id"), true);
                if (originalTag.HasFormatIdentifier)
                {
                    // For DOCX and XLSX, when the bpt name attribute differs from cf, the original
                    // format identifier is kept and the current format is extended with that
                    // catalog entry. In every other case, a definition built from the default font
                    // plus the entry's other values is looked up or registered.
                    if (originalTag.Bpt.NameAttributeDiffersFromCF() && (fileInfo.OrigFileExt == Extension.DOCX || fileInfo.OrigFileExt == Extension.XLSX))
                    {
                        formatDefinition = originalTag.FormatIdentifier;
                        this.fontFormat = fileInfo.GetFormatCatalogEntry(originalTag.FormatIdentifier).GetNewFontFormat(this.fontFormat);
                    }
                    else
                    {
                        SDLXLIFFFormatDefinition formatDef = new SDLXLIFFFormatDefinition(FontFormat.GetDefaultFont(), fileInfo.GetFormatCatalogEntry(originalTag.FormatIdentifier).OtherValues);
                        formatDefinition = getFormatDefIndex(formatDef, fileInfo);
                    }
                }
                SDLXLIFFTag t = new SDLXLIFFTag(
                    originalTag.RemoveAddedValuesFromOpenTag(ch.ITag.GetAttribute(SDLXLIFFContent.MmqSdlxliffCatalogValue)),
                    originalTag.CloseTagValue,
                    formatDefinition,
                    originalTag.Bpt,
                    originalTag.Ept,
                    FormatingInfoForExtensions.GetBptPropsTag(fileInfo.OrigFileExt, originalTag.Properties, originalTag.Bpt.NameAttributeDiffersFromCF()),
                    originalTag.EptProperties
                );
                string tagDefIndex = getTagDefIndex(t, fileInfo, this.forbiddenTagHandler);
                ch.ITag.SetAttribute("id", tagDefIndex);
            }
            // Keeps the forbidden-tag stack in step with every g tag passing through, whether or
            // not its id was rewritten.
            switch (ch.ITag.TagType)
            {
                case SectionTag.Types.Open:
                    this.forbiddenTagHandler.AddTagIdToStack(ch.ITag.GetAttribute("id"));
                    break;
                case SectionTag.Types.Close:
                    this.forbiddenTagHandler.RemoveLastFormattingTagId();
                    break;
            }
            return returnValue.ToString();
        }

        /// <summary>
        /// Opens a new g tag when a start tag is pending or when ch's formatting differs from the
        /// current format. Any g tag this handler left open is closed first, and the current format
        /// takes on ch's formatting. A tag is then opened only if there is no base format or the
        /// new format differs from it, so a character returning to the base format only closes the
        /// previous tag. The new tag pairs a bpt and an ept named cf with can-hide true, uses
        /// "&lt;/cf&gt;" as its close value, and refers to the format definition index; its catalog
        /// id becomes the g tag's id attribute.
        /// </summary>
        internal string HandleFormatingExport(SectionChar ch, FileInfo fileInfo)
        {
            StringBuilder returnValue = new StringBuilder();
            if (!this.formatHelper.ExportFormatting)
            {
                this.warningHandler.CheckForInadequateFormatChange(ch, this.formatHelper.FormattingsImported);
                return string.Empty;
            }
            if (this.needToInsertStartTag || !fontFormat.HasMatchingFormatting(ch))
            {
                if (this.NeedToInsertCloseTag)
                {
                    returnValue.Append(SDLXLIFFConverter.getStringFromSectionTag(new SectionTag(SectionTag.Types.Close, "g")));
                    this.NeedToInsertCloseTag = false;
                    this.forbiddenTagHandler.RemoveLastFormattingTagId();
                }
                fontFormat.SetNewFontFormat(ch);
                if (this.formatHelper.BaseFontFormat == null || this.formatHelper.BaseFontFormat != null && !fontFormat.Equals(this.formatHelper.BaseFontFormat))
                {
                    needToInsertStartTag = false;
                    SDLXLIFFFormatDefinition formatDef = new SDLXLIFFFormatDefinition(fontFormat, fileInfo.OrigFileExt, this.formatHelper.BaseFontFormat);
                    string formatDefIndex = getFormatDefIndex(formatDef, fileInfo);
                    string openValue = formatDef.BuildOpenTagValue(fileInfo.OrigFileExt);
                    PairTag bpt = new PairTag(PairTag.PairTagType.bpt, new Dictionary<string, string> { { "name", "cf"}, {"can-hide", "true"} });
                    SDLXLIFFTag t = new SDLXLIFFTag(
                        openValue,
                        "</cf>",
                        formatDefIndex,
                        bpt,
                        new PairTag(PairTag.PairTagType.ept, new Dictionary<string, string> { { "name", "cf"}, { "can-hide", "true" } }),
                        FormatingInfoForExtensions.CreateBptPropsTag(fileInfo.OrigFileExt, fontFormat),
                        ""
                    );
                    string tagDefIndex = getTagDefIndex(t, fileInfo, this.forbiddenTagHandler);
                    this.forbiddenTagHandler.AddTagIdToStack(tagDefIndex);
                    SectionTag gTag = new SectionTag(SectionTag.Types.Open, "g");
                    gTag.Attributes.Add(new SectionAttribute("id", tagDefIndex));
                    returnValue.Append(SDLXLIFFConverter.getStringFromSectionTag(gTag));
                    this.NeedToInsertCloseTag = true;
                }
            }
            return returnValue.ToString();
        }

        /// <summary>
        /// Returns the catalog index of an equal format definition, or registers a clone under the
        /// current FormatCatalogId and advances the counter. For example, with FormatCatalogId 7
        /// and no match, the definition is stored as "7" and the counter becomes 8. A null or empty
        /// lookup result is treated as no match.
        /// </summary>
        private string getFormatDefIndex(SDLXLIFFFormatDefinition formatDef, FileInfo fileInfo)
        {
            string ret = fileInfo.GetFormatDefIndex(formatDef);
            if (String.IsNullOrEmpty(ret))
            {
                ret = fileInfo.FormatCatalogId.ToString();
                fileInfo.FormatCatalogId++;
                fileInfo.AddFormatDefToNewCatalog(ret, formatDef.Clone());
            }
            return ret;
        }

        /// <summary>
        /// Same find-or-register scheme for tag definitions, with the forbidden-tag handler passed
        /// to the lookup; a new tag takes its id from GetLastTagCatalogIdAsString before the
        /// counter is increased.
        /// </summary>
        private string getTagDefIndex(SDLXLIFFTag tagDef, FileInfo fileInfo, ForbiddenTagHandler forbiddenTagHandler)
        {
            string ret = fileInfo.GetTagIndex(tagDef, forbiddenTagHandler);
            if (String.IsNullOrEmpty(ret))
            {
                ret = fileInfo.GetLastTagCatalogIdAsString();
                fileInfo.IncreaseTagCatalogId();
                fileInfo.AddTagToNewCatalog(ret, tagDef.Clone());
            }
            return ret;
        }

        /// <summary>
        /// Empty input returns an empty string and changes no state. Otherwise, when formatting is
        /// exported, a g tag this handler left open is closed and needToInsertStartTag is set, so
        /// the next formatted character reopens a tag even if its formatting matches. The
        /// forbidden-tag handler is then told that something other than a closing tag was exported.
        /// With appendElement false, only the close tag, if any, is returned.
        /// </summary>
        internal string HandleFormatingExportForInsertedElement(string insertedElementAsString, bool appendElement = true)
        {
            if (insertedElementAsString.Length > 0)
            {
                StringBuilder returnValue = new StringBuilder();
                if (this.formatHelper.ExportFormatting && this.NeedToInsertCloseTag)
                {
                    returnValue.Append(SDLXLIFFConverter.getStringFromSectionTag(new SectionTag(SectionTag.Types.Close, "g")));
                    this.NeedToInsertCloseTag = false;
                    this.needToInsertStartTag = true;
                    this.forbiddenTagHandler.RemoveLastFormattingTagId();
                }
                this.forbiddenTagHandler.ExportedOtherThanClosingTag();
                if (appendElement)
                {
                    returnValue.Append(insertedElementAsString);
                }
                return returnValue.ToString();
            }
            return string.Empty;
        }

        public void ExportedOtherThanClosingTag()
        {
            forbiddenTagHandler.ExportedOtherThanClosingTag();
        }

        public void RemoveLastFormattingTagId()
        {
            forbiddenTagHandler.RemoveLastFormattingTagId();
        }

        public void SetForbiddenTagId(FileInfo fileInfo, bool isSource)
        {
            forbiddenTagHandler.SetForbiddenTagId(fileInfo, isSource);
        }
    }

    /// <summary>
    /// Active only for XLSX: storage is enabled when the segment can contain an ending format tag,
    /// and avoidance when it can contain a starting one. For other extensions both flags stay
    /// false, so every method does nothing except SetForbiddenTagId, which clears the id for
    /// targets. The avoidance flag is only exposed through its property here.
    /// </summary>
    public class ForbiddenTagHandler
    {
        private static List<Extension> sensitiveExtensionTypes = new List<Extension>() { Extension.XLSX };

        private Stack<string> openedTagStack = new Stack<string>();
        private string lastClosedTagId = String.Empty;
        private bool closingTagWasLast = false;
        private bool forbiddenTagAvoidanceIsNeeded = false;
        public bool ForbiddenTagAvoidanceIsNeeded { get { return forbiddenTagAvoidanceIsNeeded; } set { forbiddenTagAvoidanceIsNeeded = value; } }
        private bool forbiddenTagStorageIsNeeded = false;

        public ForbiddenTagHandler(Extension ext, bool canContainStartingFormatTag, bool canContainEndingFormatTag)
        {
            if (sensitiveExtensionTypes.Contains(ext))
            {
                this.forbiddenTagAvoidanceIsNeeded = canContainStartingFormatTag;
                this.forbiddenTagStorageIsNeeded = canContainEndingFormatTag;
            }
        }

        /// <summary>
        /// Pops the id of the g tag just closed and records a closing tag as the latest output.
        /// Stack.Pop throws on an empty stack, so each call with storage enabled must follow a
        /// matching AddTagIdToStack.
        /// </summary>
        public void RemoveLastFormattingTagId()
        {
            if (this.forbiddenTagStorageIsNeeded)
            {
                this.lastClosedTagId = this.openedTagStack.Pop();
                this.closingTagWasLast = true;
            }
        }

        public void AddTagIdToStack(string id)
        {
            if (this.forbiddenTagStorageIsNeeded)
            {
                this.openedTagStack.Push(id);
                this.ExportedOtherThanClosingTag();
            }
        }

        public void ExportedOtherThanClosingTag()
        {
            if (this.forbiddenTagStorageIsNeeded)
            {
                this.closingTagWasLast = false;
            }
        }

        /// <summary>
        /// Acts only for target segments. It stores the last closed id on fileInfo when a closing
        /// tag was the final output, and clears it otherwise. For example, output ending in a g
        /// close stores that tag's id, while a later opened tag or inserted element resets the
        /// flag, so the id is cleared. Source segments leave fileInfo unchanged.
        /// </summary>
        public void SetForbiddenTagId(FileInfo fileInfo, bool isSource)
        {
            if (!isSource)
            {
                if (this.forbiddenTagStorageIsNeeded && this.closingTagWasLast)
                {
                    fileInfo.SetForbiddenTagId(this.lastClosedTagId);
                }
                else
                {
                    fileInfo.ClearForbiddenTagId();
                }
            }
        }
    }
}
