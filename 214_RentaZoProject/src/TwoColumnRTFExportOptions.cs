/*
 * A serializable set of yes/no switches for the two-column RTF export, each false unless set.
 */
using System;
using System.Xml.Serialization;

namespace RentaZo.Project
{
    [Serializable]
    public class TwoColumnRTFExportOptions
    {
        /// <summary>
        /// XmlSerializer collects XML elements it does not recognise here, so they survive a load
        /// and save.
        /// </summary>
        [XmlAnyElement]
        public System.Xml.XmlElement[] __forwardCompatibleElements;

        public bool ExportAllDocToSingleRTF;
        public bool ExportComment;
        public bool ExportSegStatus;
        public bool ExportLockedSegments;
        public bool FormatTagsWithStyle;
        public bool ExportITagsFullText;
        public bool ExportTwoTargetColumn;
        public bool SecondTargetColumnEmpty;
    }
}
