/*
 * Wraps a TwoColumnRTFExportSettings instance as an automated action of type TwoColumnRTFExport.
 * HTML rendering is passed to the settings, and cloning copies the settings while keeping the
 * ActionId.
 */
using System;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate;

[System.Serializable]
public class TwoColumnRTFExportActionInfo : AutomatedActionInfo
{
    public TwoColumnRTFExportActionInfo() {}

    public TwoColumnRTFExportActionInfo(Guid actionId, TwoColumnRTFExportSettings settings)
        : base(actionId, settings) { }

    /// <summary>
    /// Expects Settings to be a TwoColumnRTFExportSettings, because the as-cast yields null for any
    /// other type.
    /// </summary>
    public override string GetSettingsAsHtml( AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext ) =>
        (Settings as TwoColumnRTFExportSettings).GetSettingsAsHtml( renderingParameters, renderingContext );

    public override AutomatedActionTypes Type => AutomatedActionTypes.TwoColumnRTFExport;

    public override AutomatedActionInfo Clone()
    {
        TwoColumnRTFExportSettings settingsClone = Settings.Clone() as TwoColumnRTFExportSettings;
        return new TwoColumnRTFExportActionInfo(ActionId, settingsClone);
    }
}
