/*
 * Defines the shared export flags of the two-column RTF export settings as public fields, with
 * defaults set in the constructor. Comments, segment status, tag styling and locked segments start
 * on, and the other four start off. IsTheSame checks the type, then the base comparison, then all
 * eight flags, and IsEmpty is always false.
 */
namespace RentaZo.TranslationEnvironment.ProjectTemplate;

[System.Serializable]
public abstract class TwoColumnRTFExportSettingsBase : AutomatedActionSettingsBase
{
    public bool ExportAllDocToSingleRTF;

    public bool ExportComment;

    public bool ExportSegStatus;

    public bool ExportLockedSegments;

    public bool FormatTagsWithStyle;

    public bool ExportITagsFullText;

    public bool ExportTwoTargetColumn;

    public bool SecondTargetColumnEmpty;

    /// <summary>
    /// A derived constructor runs after this one, so it can override any of these defaults.
    /// </summary>
    public TwoColumnRTFExportSettingsBase( AutomatedActionScopes scope ) : base(scope)
    {
        ExportComment = true;
        ExportSegStatus = true;
        ExportTwoTargetColumn = false;
        SecondTargetColumnEmpty = false;
        FormatTagsWithStyle = true;
        ExportITagsFullText = false;
        ExportAllDocToSingleRTF = false;
        ExportLockedSegments = true;
    }

    public override bool IsTheSame( AutomatedActionSettingsBase originalData )
    {
        TwoColumnRTFExportSettingsBase settingsToCompare = originalData as TwoColumnRTFExportSettingsBase;
        if( settingsToCompare == null )
            return false;

        // The && chain stops at the first difference, and base.IsTheSame is evaluated before any
        // flag. A new flag must be added both here and to the derived Clone.
        bool IsCommonPartTheSame = base.IsTheSame( originalData ) && ExportAllDocToSingleRTF == settingsToCompare.ExportAllDocToSingleRTF &&  ExportComment == settingsToCompare.ExportComment &&
                                      ExportSegStatus == settingsToCompare.ExportSegStatus && ExportLockedSegments == settingsToCompare.ExportLockedSegments &&
                                      FormatTagsWithStyle == settingsToCompare.FormatTagsWithStyle && ExportITagsFullText == settingsToCompare.ExportITagsFullText &&
                                      ExportTwoTargetColumn == settingsToCompare.ExportTwoTargetColumn && SecondTargetColumnEmpty == settingsToCompare.SecondTargetColumnEmpty;
        return IsCommonPartTheSame;
    }

    public override bool IsEmpty => false;

}
