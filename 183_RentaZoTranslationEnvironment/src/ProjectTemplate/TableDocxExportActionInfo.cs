/*
 * Wraps a TableDocxExportSettings instance as an automated action. The action info reports its
 * action type, renders its settings as HTML by passing them to the settings' own
 * GetSettingsAsHtml, and clones itself by cloning the settings.
 */
using System;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate;

[System.Serializable]
public class TableDocxExportActionInfo : AutomatedActionInfo
{
    public TableDocxExportActionInfo() { }

    public TableDocxExportActionInfo(Guid actionId, TableDocxExportSettings settings)
        : base(actionId, settings)
    { }

    public override string GetSettingsAsHtml( AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext ) => 
        (Settings as TableDocxExportSettings).GetSettingsAsHtml( renderingParameters, renderingContext );

    public override AutomatedActionTypes Type => AutomatedActionTypes.TableDocxExport;

    /// <summary>
    /// The copy keeps the same ActionId and gets its own cloned settings object.
    /// </summary>
    public override AutomatedActionInfo Clone()
    {
        TableDocxExportSettings settingsClone = Settings.Clone() as TableDocxExportSettings;
        return new TableDocxExportActionInfo(ActionId, settingsClone);
    }
}
