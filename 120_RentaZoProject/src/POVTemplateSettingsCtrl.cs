/*
 * Renders the project's parent template as static HTML inside an HTML control, and supplies
 * attribute values by branching on the requested snippet part name, reading values from
 * snippetVars. Names it does not recognise go to the base class, and link clicks are reported as
 * handled without doing anything.
 */
using System.Windows.Forms;

using RentaZo.Controls;

using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project
{
    internal class POVTemplateSettingsCtrl : HtmlControl
    {

        private readonly ProjectDocument projectDocument;

        public POVTemplateSettingsCtrl(ProjectDocument projectDocument) : base("povTemplateSettings")
        {
            this.projectDocument = projectDocument;
        }

        override protected string EmitHtml()
        {
            // With no parent template, the control shows an empty page.
            if (this.projectDocument.TemplateManager.ParentTemplate != null)
            {
                return this.projectDocument.TemplateManager.ParentTemplate.SaveAsStaticHTML(this.projectDocument.ProjectInfo.CoreInfo.ParentTemplateName,
                        ProjectTemplateViewModes.None, false, true, false);
            }
            else
            {
                return "";
            }
        }

        override protected string EmitSubSnippet(string subPartName)
        {
            // There are no sub-snippets, so every sub-part name yields an empty string.
            return "";
        }

        override protected string EmitAttSnippet(string subPartName)
        {
            if (subPartName == "showHideActionSettingsLinkId")
            {
                // For example, an actionId of 7 gives "showHideSettings_7".
                return "showHideSettings_" + snippetVars["actionId"];
            }
            else if (subPartName == "commandHangerStyle")
            {
                // The cast needs a bool under "actionTriggerIsEnabled"; a value of any other type
                // makes it throw.
                if (((bool)snippetVars["actionTriggerIsEnabled"]))
                    return "h2-command-hanger";
                else
                    return "h2-command-hanger-disabled";
            }
            else if (subPartName == "contentDivStyle")
            {
                if (((bool)snippetVars["actionTriggerIsEnabled"]))
                    return "content-div";
                else
                    return "content-div-disabled";
            }
            else if (subPartName == "enableDisableCategoryCheckBoxId")
            {
                return "cbEnableDisable_" + snippetVars["actionTrigger"];
            }
            return base.EmitAttSnippet(subPartName);
        }

        public override bool HandleLinkClick(string linkId, HtmlElementEventArgs e)
        {
            // Returning true for every link id marks each click as handled, but no action is
            // taken.
            return true;
        }
    }
}
