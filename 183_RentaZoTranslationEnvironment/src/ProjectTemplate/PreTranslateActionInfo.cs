/*
 * Binds a pre-translate action to its PreTranslateSettings, reports the PreTranslate action type
 * and produces copies with the same action id. HTML rendering is handed on to the settings object.
 */
using System;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    [Serializable]
    public class PreTranslateActionInfo : AutomatedActionInfo
    {
        public PreTranslateActionInfo() { }

        public PreTranslateActionInfo(Guid actionId, PreTranslateSettings settings)
            : base(actionId, settings)
        {
        }


        public override string GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters,
            AutomatedActionHtmlRenderingContext renderingContext)
        {
            // The as cast relies on Settings holding a PreTranslateSettings, which the typed
            // constructor ensures. Only renderingParameters is passed on.
            return (this.Settings as PreTranslateSettings).GetSettingsAsHtml(renderingParameters);
        }

        public override AutomatedActionTypes Type => AutomatedActionTypes.PreTranslate;

        public override AutomatedActionInfo Clone()
        {
            // The copy keeps ActionId but gets its own settings through Settings.Clone, so editing
            // one action's settings does not change the other's.
            return new PreTranslateActionInfo(ActionId, this.Settings.Clone() as PreTranslateSettings);
        }
    }
}
