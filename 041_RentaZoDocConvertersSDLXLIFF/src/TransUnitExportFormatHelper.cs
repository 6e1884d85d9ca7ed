/*
 * Decides, per segment, whether formatting is exported and which base font format applies.
 * ExportFormatting requires both that formatting was imported and that the file's formatting needs
 * importing. Only then is the base format looked up for the processed trans unit, the mid and the
 * source or target side. BaseFontFormat stays null when export is off or the trans unit has no
 * stored info.
 */
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.SDLXLIFF
{
    internal class TransUnitExportFormatHelper
    {
        public bool FormattingsImported;
        public bool ExportFormatting;
        public FontFormat BaseFontFormat { get; private set; }

        public TransUnitExportFormatHelper(bool formattingsImported, FileInfoList fileInfoList, int fileTagIndex, FileInfo fileInfo, string midWithoutSuffix, bool isSource)
        {
            this.FormattingsImported = formattingsImported;
            this.ExportFormatting = this.FormattingsImported && fileInfo.FormatingNeedsToBeImported;
            if (this.ExportFormatting && fileInfoList.TransUnitInfoListContainsKey(fileInfo.ProcessedTuId, fileTagIndex))
            {
                this.BaseFontFormat = fileInfoList.GetTransUnitInfoListEntry(fileInfo.ProcessedTuId, fileTagIndex).GetFormatForSegment(midWithoutSuffix, isSource);
            }
            else
            {
                this.BaseFontFormat = null;
            }
        }

    }
}
