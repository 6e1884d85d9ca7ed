/*
 * Binds a return-to-source action to its ReturnToSourceSettings and reports the ReturnToSource
 * action type. It renders no settings HTML, and Clone keeps the action id.
 */
using System;
using RentaZo.TranslationEnvironment.ProjectTemplate.WorkflowAutomation.AutomatedActions.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    [Serializable]
    public class ReturnToSourceActionInfo : AutomatedActionInfo
    {
        public ReturnToSourceActionInfo() { }

        public ReturnToSourceActionInfo( Guid actionId, ReturnToSourceSettings settings)
            : base(actionId, settings)
        { }


        public override string GetSettingsAsHtml(AutomatedActionHtmlRenderingParameters renderingParameters,
            AutomatedActionHtmlRenderingContext renderingContext)
        {
            // These settings hold no options of their own, so there is nothing to render and an
            // empty string is returned.
            return string.Empty;
        }

        public override AutomatedActionTypes Type
        {
            get { return AutomatedActionTypes.ReturnToSource; }
        }


        public override AutomatedActionInfo Clone()
        {
            // The copy keeps ActionId and gets settings through Settings.Clone, which only carries
            // the scope.
            return new ReturnToSourceActionInfo(this.ActionId, this.Settings.Clone() as ReturnToSourceSettings);
        }
    }
}
