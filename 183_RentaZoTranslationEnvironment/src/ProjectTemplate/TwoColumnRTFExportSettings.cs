/*
 * Holds the options of the two-column RTF export action: the flags from
 * TwoColumnRTFExportSettingsBase plus three output location fields. The constructor sets the
 * location defaults after the base constructor has set the flag defaults. Clone and IsTheSame each
 * cover the base flags and the three location fields.
 */
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.ProjectTemplate;

[System.Serializable]
public class TwoColumnRTFExportSettings : TwoColumnRTFExportSettingsBase
{
    public bool RelativePath;

    public string TargetFolderPath;

    public bool RecreateFolderStructure;

    public TwoColumnRTFExportSettings() : this( AutomatedActionScopes.Documents ) { }

    public TwoColumnRTFExportSettings( AutomatedActionScopes scope ) : base(scope)
    {
        RelativePath = true;
        // This value is looked up from resources on every construction, so Clone also performs
        // this lookup before its initializer overwrites the value.
        TargetFolderPath = RentaZoResourceManager.Instance.GetString( "AutomatedExportTargetFolderSettingsControl.TwoColumnRTF.DefaultFolder" );
        RecreateFolderStructure = false;
    }

    public override AutomatedActionSettingsBase Clone() => new TwoColumnRTFExportSettings(Scope)
    {
        ExportAllDocToSingleRTF = ExportAllDocToSingleRTF,
        ExportComment = ExportComment,
        ExportSegStatus = ExportSegStatus,
        ExportLockedSegments = ExportLockedSegments,
        FormatTagsWithStyle = FormatTagsWithStyle,
        ExportITagsFullText = ExportITagsFullText,
        ExportTwoTargetColumn = ExportTwoTargetColumn,
        SecondTargetColumnEmpty = SecondTargetColumnEmpty,

        RelativePath = RelativePath,
        TargetFolderPath = TargetFolderPath,
        RecreateFolderStructure = RecreateFolderStructure
    };

    public override bool IsTheSame( AutomatedActionSettingsBase originalData )
    {
        TwoColumnRTFExportSettings settingsToCompare = originalData as TwoColumnRTFExportSettings;
        // Only another TwoColumnRTFExportSettings can compare as the same.
        if( settingsToCompare == null )
            return false;

        // Both the base comparison and the location comparison are computed in full before they
        // are combined.
        bool IsCommonPartTheSame = base.IsTheSame(originalData);
        bool IsSpecialPartTheSame = RelativePath == settingsToCompare.RelativePath
           && TargetFolderPath == settingsToCompare.TargetFolderPath
           && RecreateFolderStructure == settingsToCompare.RecreateFolderStructure;
        return  IsCommonPartTheSame
            &&  IsSpecialPartTheSame;
    }


}
