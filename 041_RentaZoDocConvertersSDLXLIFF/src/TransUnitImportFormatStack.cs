/*
 * Tracks the font format in effect while a trans unit is imported, using a list as a stack whose
 * last entry is the current format. Each opening g tag pushes its catalog format layered onto the
 * current one, and each closing tag pops it. Nested tags therefore accumulate formatting, and
 * leaving a tag restores the outer format. SetBaseTULevelFormatting replaces the whole list with a
 * single base entry built from context definitions and previously open g tags, discarding anything
 * pushed so far.
 */
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.DocConverters.SDLXLIFF
{
    public class TransUnitImportFormatStack
    {
        private List<FontFormat> fontFormatList;

        /// <summary>
        /// Starts with one default format, so GetActualFontFormat works before any base is set.
        /// </summary>
        public TransUnitImportFormatStack()
        {
            fontFormatList = new List<FontFormat>();
            fontFormatList.Add(new FontFormat());
        }

        /// <summary>
        /// Builds the base by applying each context's format definition in list order, then each
        /// previous g tag's format, each one layered onto the result so far. A missing cxt-def,
        /// fmt-def or tag entry raises a warning and is skipped; a context without a format id is
        /// skipped silently. The new list holds exactly that one entry.
        /// </summary>
        public void SetBaseTULevelFormatting(List<string> cxtIdList, FileInfo fileInfo, List<string> previousGTagIdList, WarningHandler warningHandler)
        {
            fontFormatList = new List<FontFormat>();
            FontFormat baseFormat = new FontFormat();
            foreach (string cxtId in cxtIdList)
            {
                if (!fileInfo.CxtCatalogContainsKey(cxtId))
                {
                    warningHandler.DefElementNotFoundWarn("cxt-def", cxtId);
                    continue;
                }
                SDLXLIFFCxtElement cxt = fileInfo.GetCxtCatalogEntry(cxtId);
                if (string.IsNullOrEmpty((cxt.FmtId)))
                {
                    continue;
                }
                if (!fileInfo.FormatCatalogContainsKey(cxt.FmtId))
                {
                    warningHandler.DefElementNotFoundWarn("fmt-def", cxt.FmtId);
                    continue;
                }
                baseFormat = fileInfo.GetFormatCatalogEntry(cxt.FmtId).GetNewFontFormat(baseFormat);
            }
            foreach (string id in previousGTagIdList)
            {
                if (!fileInfo.TagIdPresentInCatalog(id, true))
                {
                    warningHandler.TagNotFoundWarn("g", id);
                    continue;
                }
                SDLXLIFFTag t = fileInfo.GetTagCatalogEntryById(id, true);
                if (t.HasFormatIdentifier)
                {
                    if (fileInfo.FormatCatalogContainsKey(t.FormatIdentifier))
                    {
                        baseFormat = fileInfo.GetFormatCatalogEntry(t.FormatIdentifier).GetNewFontFormat(baseFormat);
                    }
                    else
                    {
                        warningHandler.DefElementNotFoundWarn("fmt-def", t.FormatIdentifier);
                    }
                }
            }
            fontFormatList.Add(baseFormat);
        }

        /// <summary>
        /// The pushed entry is the tag's catalog format applied on top of the current top entry; no
        /// presence checks or warnings are made here.
        /// </summary>
        public void OpenTagPairFound(FileInfo fileInfo, string id)
        {
            this.fontFormatList.Add(
                fileInfo.GetFormatCatalogEntry(
                    fileInfo.GetTagCatalogEntryById(id, true).FormatIdentifier
                    ).GetNewFontFormat(this.fontFormatList.Last<FontFormat>())
            );
        }

        /// <summary>
        /// Removes the top entry of the stack. Calling it more times than OpenTagPairFound empties the list, and
        /// GetActualFontFormat then throws.
        /// </summary>
        public void CloseTagPairFound()
        {
            this.fontFormatList.RemoveAt(this.fontFormatList.Count - 1);
        }

        /// <summary>
        /// Returns the top entry without removing it.
        /// </summary>
        public FontFormat GetActualFontFormat()
        {
            return this.fontFormatList.Last<FontFormat>();
        }
    }
}
