/*
 * Declares what a legacy XLIFF importer needs from a policy: reading the header, the file-opening
 * tag and the rows from an XmlTextReader, plus body-start and file-finish steps, document
 * identity, creator tool version and a skip flag.
 */
using System;
using System.Xml;
using RentaZo.Activator.Common;

namespace RentaZo.Migration
{
    internal interface LegacyIXliffImportPolicy
    {
        bool SkipCurrentDoc { get; set; }
        void ResetBeforeNewFileImport();

        Guid DocumentGuid { get; set; }
        String DocNameByImport { get; }
        String CurrentDocName { get; }
        RentaZoVersion CreatorToolVersion { get; }

        void ReadHeader(XmlTextReader xliff);
        void ReadFileOpenLegacyTag(XmlTextReader xliff);
        void StartBodyImport();
        void ReadRow(XmlTextReader xliff);
        void FinishFile();
    }
}
