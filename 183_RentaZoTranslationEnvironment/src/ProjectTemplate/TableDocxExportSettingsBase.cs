/*
 * Holds the common export flags of the table DOCX export settings, with their defaults: comments,
 * segment status, locked segments and tag styling start on, and the rest start off. IsTheSame
 * compares every flag after the type check and the base comparison, and IsEmpty is always false.
 */
namespace RentaZo.TranslationEnvironment.ProjectTemplate;

[System.Serializable]
public abstract class TableDocxExportSettingsBase : AutomatedActionSettingsBase
{
    protected TableDocxExportSettingsBase( AutomatedActionScopes scope ) : base( scope ) { }

    public bool ExportAllDocToSingleDocx { get; set; }

    public bool ExportComment { get; set; } = true;

    public bool ExportSegStatus { get; set; } = true;

    public bool ExportLockedSegments { get; set; } = true;

    public bool FormatTagsWithStyle { get; set; } = true;

    public bool ExportITagsFullText { get; set; }

    public bool ExportTwoTargetColumn { get; set; }

    public bool SecondTargetColumnEmpty { get; set; }


    /// <summary>
    /// Returns false for any object that is not a TableDocxExportSettingsBase before it compares
    /// any flag. The &amp;&amp; chain stops at the first difference, and a derived class adds its
    /// own fields on top.
    /// </summary>
    public override bool IsTheSame( AutomatedActionSettingsBase originalData ) => originalData is TableDocxExportSettingsBase settingsToCompare
        && base.IsTheSame( originalData )
        &&  ExportAllDocToSingleDocx == settingsToCompare.ExportAllDocToSingleDocx
        &&  ExportComment == settingsToCompare.ExportComment
        &&  ExportSegStatus == settingsToCompare.ExportSegStatus
        &&  ExportLockedSegments == settingsToCompare.ExportLockedSegments
        &&  FormatTagsWithStyle == settingsToCompare.FormatTagsWithStyle
        &&  ExportITagsFullText == settingsToCompare.ExportITagsFullText
        &&  ExportTwoTargetColumn == settingsToCompare.ExportTwoTargetColumn
        &&  SecondTargetColumnEmpty == settingsToCompare.SecondTargetColumnEmpty;
    

    public override bool IsEmpty => false;

}
