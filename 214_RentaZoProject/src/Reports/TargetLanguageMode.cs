/*
 * Chooses how target languages spread over report files: one per file, all in one, or selected
 * languages with one file each.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace RentaZo.Project.Reports
{
    public enum TargetLanguageMode
    {
        [XmlEnum("ReportContentLanguages.Mode.OnePerFile")]
        [Description("One language per file (Default)")]
        OnePerFile,

        /// <summary>
        /// The XML name ends in AllInFile while the member is AllInOne, so XML reads and writes go
        /// by the XmlEnum string.
        /// </summary>
        [XmlEnum("ReportContentLanguages.Mode.AllInFile")]
        [Description("All languages in one file")]
        AllInOne,

        [XmlEnum("ReportContentLanguages.Mode.SelectedFile")]
        [Description("Selected languages - one file per language")]
        SelectedSeparate
    }
}
