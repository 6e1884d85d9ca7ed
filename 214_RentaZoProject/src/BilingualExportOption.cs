/*
 * Serializable settings that pick a bilingual export mode and a file-naming policy, and hold
 * separate option objects for XLIFF, bilingual RTF, two-column RTF and table DOCX output.
 */
using System.Xml;
using System;

namespace RentaZo.Project
{
    [Serializable]
    public class BilingualExportOption
    {
        /// <summary>
        /// XmlSerializer puts XML elements that match no field into this array on load and writes
        /// them back on save, so they are not lost.
        /// </summary>
        [System.Xml.Serialization.XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;

        public BilingualExportModes ExportMode;

        public FileNamingPolicies FileNaming;

        public RentaZo.TranslationEnvironment.BilingualXliffExportOptions Xliff;

        public BilingRTFExportOptions BilingualRtf;

        public TwoColumnRTFExportOptions TwoColumnRtf;

        public RentaZo.Project.ImportExport.TableDocx.TableDocxExportOptions TableDocx;

        public enum FileNamingPolicies
        {
            AppendTargetLang,
            CreateSubfolder,
        }
    }
}
