/*
 * Binds a pre-translate-with-AI action to its PreTranslateWithAiSettings and reports the
 * PreTranslateWithAI action type. Copies keep the same action id and get their own settings
 * object. HTML rendering is handed on to the settings.
 */
using System;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    [Serializable]
    public class PreTranslateWithAiActionInfo : AutomatedActionInfo
    {
        public PreTranslateWithAiActionInfo() { }

        public PreTranslateWithAiActionInfo(Guid actionId, PreTranslateWithAiSettings settings)
            : base(actionId, settings)
        {
        }

        public override AutomatedActionTypes Type => AutomatedActionTypes.PreTranslateWithAI;

        /// <summary>
        /// The copy keeps ActionId, and Settings.Clone gives it settings that are separate from the
        /// original's.
        /// </summary>
        public override AutomatedActionInfo Clone()
        {

            return new PreTranslateWithAiActionInfo(
                this.ActionId,
                this.Settings.Clone() as PreTranslateWithAiSettings
            );
        }

        public override string GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters,
            AutomatedActionHtmlRenderingContext renderingContext)
        {
            // The as cast relies on Settings being a PreTranslateWithAiSettings, which the typed
            // constructor ensures. Only the rendering parameters are passed on.
            return (Settings as PreTranslateWithAiSettings).GetSettingsAsHtml(renderingParameters);
        }
    }
}
