/*
 * Binds a put-up-for-first-accept action to its PutUpForFirstAcceptSettings and reports the
 * PutUpForFirstAccept action type. HTML rendering is handed on to the settings. Clone keeps the
 * action id and copies the settings.
 */
using System;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    [Serializable]
    public class PutUpForFirstAcceptActionInfo : AutomatedActionInfo
    {
        public PutUpForFirstAcceptActionInfo() { }

        public PutUpForFirstAcceptActionInfo(Guid actionId, PutUpForFirstAcceptSettings settings)
            : base(actionId, settings)
        {
        }


        public override string GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters,
            AutomatedActionHtmlRenderingContext renderingContext)
        {
            // The as cast relies on Settings holding a PutUpForFirstAcceptSettings, which the
            // typed constructor ensures.
            return (this.Settings as PutUpForFirstAcceptSettings).GetSettingsAsHtml(renderingParameters);
        }

        public override AutomatedActionTypes Type
        {
            get { return AutomatedActionTypes.PutUpForFirstAccept; }
        }


        /// <summary>
        /// Settings.Clone copies each role entry as well, so the new action shares no role or user
        /// lists with the original.
        /// </summary>
        public override AutomatedActionInfo Clone()
        {
            return new PutUpForFirstAcceptActionInfo(this.ActionId, this.Settings.Clone() as PutUpForFirstAcceptSettings);
        }
    }
}
