/*
 * Wraps XTranslateSettings as an automated action of type XTranslate. HTML rendering is handed to
 * the settings. Clone builds a new info with the same ActionId and cloned settings, and it relies
 * on Settings being an XTranslateSettings for the as-cast to succeed.
 */
using System;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate;

[System.Serializable]
public class XTranslateActionInfo : AutomatedActionInfo
{
    public XTranslateActionInfo() {}

    public XTranslateActionInfo( Guid actionId, XTranslateSettings settings ) : base( actionId, settings ) { }

    public override string GetSettingsAsHtml( AutomatedActionHtmlRenderingParameters renderingParameters, AutomatedActionHtmlRenderingContext renderingContext ) => 
        ( Settings as XTranslateSettings ).GetSettingsAsHtml(renderingParameters, renderingContext);

    public override AutomatedActionTypes Type => AutomatedActionTypes.XTranslate;

    public override AutomatedActionInfo Clone() => new XTranslateActionInfo(ActionId, Settings.Clone() as XTranslateSettings);
}
