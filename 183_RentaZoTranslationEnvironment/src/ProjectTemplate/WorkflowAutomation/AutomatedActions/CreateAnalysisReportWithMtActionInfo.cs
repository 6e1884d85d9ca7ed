/*
 * Wraps CreateAnalysisReportWithMtSettings as an automated action of type
 * CreateAnalysisReportWithMT. Cloning and HTML rendering are both passed on to the settings
 * object.
 */
using System;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions;

[Serializable]
public class CreateAnalysisReportWithMtActionInfo : AutomatedActionInfo
{
    public CreateAnalysisReportWithMtActionInfo()
    {
    }

    public override AutomatedActionTypes Type => AutomatedActionTypes.CreateAnalysisReportWithMT;

    public CreateAnalysisReportWithMtActionInfo( Guid actionId, CreateAnalysisReportWithMtSettings settings )
        : base( actionId, settings ) 
    { }

    /// <summary>
    /// The new action info keeps this ActionId and gets a separate copy of the settings from
    /// Settings.Clone.
    /// </summary>
    public override AutomatedActionInfo Clone()
    {
        CreateAnalysisReportWithMtSettings settingsClone = Settings.Clone() as CreateAnalysisReportWithMtSettings;
        return new CreateAnalysisReportWithMtActionInfo( ActionId, settingsClone );
    }


    /// <summary>
    /// Settings must be a CreateAnalysisReportWithMtSettings, because the as-cast gives null for
    /// any other type.
    /// </summary>
    public override string GetSettingsAsHtml( AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext ) => 
        ( Settings as CreateAnalysisReportWithMtSettings ).GetSettingsAsHtml( renderingParameters, renderingContext );
}
