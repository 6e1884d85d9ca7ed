/*
 * Holds the options of the table DOCX export action: the flags inherited from
 * TableDocxExportSettingsBase plus where the output goes. The location options are the target
 * folder, whether that folder is relative, and whether the folder structure is recreated. Clone
 * and IsTheSame both extend the base field set with these three location properties.
 */
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.ProjectTemplate;

[System.Serializable]
public class TableDocxExportSettings : TableDocxExportSettingsBase
{
    public TableDocxExportSettings() : this( AutomatedActionScopes.Documents ) { }

    public TableDocxExportSettings( AutomatedActionScopes scope ) : base( scope )
    {
    }

    public bool RelativePath { get; set; } = true;

    public bool RecreateFolderStructure { get; set; }

    /// <summary>
    /// The default folder name comes from a resource lookup each time an instance is constructed,
    /// including inside Clone.
    /// </summary>
    public string TargetFolderPath { get; set; } = RentaZoResourceManager.Instance.GetString( "AutomatedExportTargetFolderSettingsControl.TableDocx.DefaultFolder" );

    /// <summary>
    /// Every property must be listed here, because one that is left out gets its constructor
    /// default in the copy instead of the source value.
    /// </summary>
    public override AutomatedActionSettingsBase Clone() => new TableDocxExportSettings( Scope )
    {
        ExportAllDocToSingleDocx = ExportAllDocToSingleDocx,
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
        if ( originalData is not TableDocxExportSettings settingsToCompare )
            return false;

        return base.IsTheSame( originalData )
            && RelativePath == settingsToCompare.RelativePath
            && TargetFolderPath == settingsToCompare.TargetFolderPath
            && RecreateFolderStructure == settingsToCompare.RecreateFolderStructure;
    }


}
