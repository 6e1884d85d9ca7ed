/*
 * A modal settings form that edits the export path rule of one server export settings object: the
 * source-document, target-document, LiveDocs or customer-portal kind. The constructor checks the
 * settings type, fills a placeholder resolver with the project template's metadata, and builds the
 * list of placeholders that kind may use. It then loads the current rule, that list, a fixed
 * postfix and a kind-specific title into the placeholder control. OnClosing copies the edited rule
 * back into the same settings object only when the form closes with OK. F1 and the Help button
 * open the same help topic.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Utils.PlaceholderResolver;
using RentaZo.Controls;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using Bridarix.Utils;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Project.Dialogs
{
    public partial class AutomatedServerExportSettingsForm : Form
    {
        /// <summary>
        /// The settings object edited in place; OnClosing writes the new rule into it. It stays
        /// null at design time because the constructor returns before assigning it.
        /// </summary>
        private readonly AutomatedActionSettingsBase settings;
        /// <summary>
        /// Holds the project metadata values and is passed with the allowed placeholder list to
        /// GetPlaceholderDescriptors.
        /// </summary>
        private readonly PlaceholderResolver placeholderResolver;

        public AutomatedServerExportSettingsForm(AutomatedActionSettingsBase settings, ProjectTemplateData projectTemplate)
        {
            // Only these three settings families are accepted, and anything else throws before any
            // UI is built. A ServerDocumentExportSettingsBase that is neither the source nor the
            // target kind passes here but still throws further down.
            if (!(settings is ServerDocumentExportSettingsBase) && !(settings is ServerLiveDocsExportSettings) && !(settings is ServerExportDeliveredCustomerPortalFilesSettings))
            {
                throw new ApplicationException("Unexpected case.");
            }
            
            InitializeComponent();

            // In the designer, the form returns before localization and field setup, so no project
            // template is touched.
            if (DesignHelper.IsDesigning())
            {
                return;
            }
            // Replaces the designer texts with localized ones; the window title is overwritten
            // again below for each kind.
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

            this.settings = settings;

            this.placeholderResolver = new PlaceholderResolver(projectTemplate.ProjectLanguages.SourceLanguage, null, true);
            // Each metadata value is registered only when non-empty, so an empty Client leaves the
            // Client placeholder unregistered in the resolver.
            if (!String.IsNullOrEmpty(projectTemplate.GenericProjectMeta.ProjectId))
            {
                placeholderResolver.Add(ProjectTemplatePlaceholderType.ProjectID, projectTemplate.GenericProjectMeta.ProjectId);
            }
            if (!String.IsNullOrEmpty(projectTemplate.GenericProjectMeta.Client))
            {
                placeholderResolver.Add(ProjectTemplatePlaceholderType.Client, projectTemplate.GenericProjectMeta.Client);
            }
            if (!String.IsNullOrEmpty(projectTemplate.GenericProjectMeta.Domain))
            {
                placeholderResolver.Add(ProjectTemplatePlaceholderType.Domain, projectTemplate.GenericProjectMeta.Domain);
            }
            if (!String.IsNullOrEmpty(projectTemplate.GenericProjectMeta.Subject))
            {
                placeholderResolver.Add(ProjectTemplatePlaceholderType.Subject, projectTemplate.GenericProjectMeta.Subject);
            }
            // The naming rule is resolved through the resolver before it is stored as ProjectName.
            // Because this runs last, a naming rule that refers to the Client placeholder gets the
            // client value registered above substituted into the project name.
            if (!String.IsNullOrEmpty(projectTemplate.GenericProjectMeta.NamingRule))
            {
                placeholderResolver.Add(ProjectTemplatePlaceholderType.ProjectName, placeholderResolver.GetReplacedString(projectTemplate.GenericProjectMeta.NamingRule));
            }

            // The list is built in groups, and the order of these calls is the order handed to
            // GetPlaceholderDescriptors.
            var allowedPlaceholders = new List<ProjectTemplatePlaceholderType>();

            // Document-level placeholders apply only to document exports and are listed first.
            if (settings is ServerDocumentExportSettingsBase)
            {
                allowedPlaceholders.AddRange(new List<ProjectTemplatePlaceholderType>
                {
                    ProjectTemplatePlaceholderType.DocumentBaseName,
                    ProjectTemplatePlaceholderType.DocumentExtension,
                    ProjectTemplatePlaceholderType.Workflow,
                    ProjectTemplatePlaceholderType.DocumentTargetExtension
                });
            }

            allowedPlaceholders.AddRange(new List<ProjectTemplatePlaceholderType>
            {
                ProjectTemplatePlaceholderType.ProjectID,
                ProjectTemplatePlaceholderType.Client,
                ProjectTemplatePlaceholderType.Domain,
                ProjectTemplatePlaceholderType.Subject,
                ProjectTemplatePlaceholderType.ProjectName
            });

            // This gives the kinds different counts. Document exports get 4 + 5 + 6 + 6 + 3 = 24
            // placeholders, LiveDocs gets 5 + 1 + 6 = 12, and the customer-portal kind gets 5 + 6
            // = 11.
            if (settings is ServerLiveDocsExportSettings)
            {
                allowedPlaceholders.Add(ProjectTemplatePlaceholderType.PackageNameBasedOnTheDeliveryMethod);
            }
            else if (settings is ServerDocumentExportSettingsBase)
            {
                allowedPlaceholders.AddRange(new List<ProjectTemplatePlaceholderType>
                {
                    ProjectTemplatePlaceholderType.Time,
                    ProjectTemplatePlaceholderType.TimeSecondsSincePosixEpoch,
                    ProjectTemplatePlaceholderType.Hour,
                    ProjectTemplatePlaceholderType.Minute,
                    ProjectTemplatePlaceholderType.CurrentSecond,
                    ProjectTemplatePlaceholderType.NumberofPackages
                });
            }

            allowedPlaceholders.AddRange(new List<ProjectTemplatePlaceholderType>
            {
                ProjectTemplatePlaceholderType.FinishDate,
                ProjectTemplatePlaceholderType.SourceLanguage,
                ProjectTemplatePlaceholderType.TargetLanguages,
                ProjectTemplatePlaceholderType.Year,
                ProjectTemplatePlaceholderType.Month,
                ProjectTemplatePlaceholderType.Day
            });

            // Package placeholders are again limited to document exports.
            if (settings is ServerDocumentExportSettingsBase)
            {
                allowedPlaceholders.AddRange(new List<ProjectTemplatePlaceholderType>
                {
                    ProjectTemplatePlaceholderType.PackageID,
                    ProjectTemplatePlaceholderType.PackageName,
                    ProjectTemplatePlaceholderType.PackageStartDate
                });
            }

            // Each kind sets its own title, postfix and initial rule. The source and target kinds
            // set Postfix before Initialize, while the LiveDocs and customer-portal kinds set it
            // after.
            if (settings is ServerSourceDocumentExportSettings)
            {
                this.Text = RentaZoResourceManager.Instance.GetString("AutomatedServerExportSettingsForm.SourceDocumentExport.Title");
                // The doubled braces in the format string are literal braces, so a localized
                // extension name "Ext" gives the postfix ".{Ext}".
                phcExportPathRule.Postfix = String.Format(".{{{0}}}", ProjectTemplatePlaceholderTypeHelper.GetLocalizedUIString(ProjectTemplatePlaceholderType.DocumentTargetExtension));
                phcExportPathRule.Initialize((settings as ServerSourceDocumentExportSettings).ExportPathRule, ProjectTemplatePlaceholderHelper.GetPlaceholderDescriptors(allowedPlaceholders, placeholderResolver));
            }
            else if (settings is ServerTargetDocumentExportSettings)
            {
                this.Text = RentaZoResourceManager.Instance.GetString("AutomatedServerExportSettingsForm.TargetDocumentExport.Title");
                phcExportPathRule.Postfix = String.Format(".{{{0}}}", ProjectTemplatePlaceholderTypeHelper.GetLocalizedUIString(ProjectTemplatePlaceholderType.DocumentTargetExtension));
                phcExportPathRule.Initialize((settings as ServerTargetDocumentExportSettings).ExportPathRule, ProjectTemplatePlaceholderHelper.GetPlaceholderDescriptors(allowedPlaceholders, placeholderResolver));
            }
            else if (settings is ServerLiveDocsExportSettings)
            {
                this.Text = RentaZoResourceManager.Instance.GetString("AutomatedServerExportSettingsForm.LiveDocsExport.Title");
                phcExportPathRule.Initialize((settings as ServerLiveDocsExportSettings).ExportPathRule, 
                    ProjectTemplatePlaceholderHelper.GetPlaceholderDescriptors(allowedPlaceholders, placeholderResolver));
                // LiveDocs and customer-portal exports always produce a .zip, so a fixed postfix
                // is shown instead of the extension placeholder.
                phcExportPathRule.Postfix = ".zip";
            }
            else if (settings is ServerExportDeliveredCustomerPortalFilesSettings)
            {
                this.Text = RentaZoResourceManager.Instance.GetString("AutomatedServerExportSettingsForm.CustomerPortalExport.Title");
                phcExportPathRule.Initialize((settings as ServerExportDeliveredCustomerPortalFilesSettings).ExportPathRule,
                    ProjectTemplatePlaceholderHelper.GetPlaceholderDescriptors(allowedPlaceholders, placeholderResolver));
                phcExportPathRule.Postfix = ".zip";
            }
            else
            {
                // Reached by a document-export settings object that is neither the source nor the
                // target kind.
                throw new ApplicationException("Unexpected case.");
            }
            // All four kinds share the same instruction text.
            phcExportPathRule.Instruction = RentaZoResourceManager.Instance.GetString("ServerExportActions.ExportPathRule.Instruction");
        }

        /// <summary>
        /// base.OnClosing runs first. After that, the rule is written back only on an OK result, so
        /// any other result leaves the settings unchanged.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            if (this.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                // The same four-way type dispatch as in the constructor picks which ExportPathRule
                // property receives the control's NamingRule.
                if (settings is ServerSourceDocumentExportSettings)
                {
                    (settings as ServerSourceDocumentExportSettings).ExportPathRule = this.phcExportPathRule.NamingRule;
                }
                else if (settings is ServerTargetDocumentExportSettings)
                {
                    (settings as ServerTargetDocumentExportSettings).ExportPathRule = this.phcExportPathRule.NamingRule;
                }
                else if (settings is ServerLiveDocsExportSettings)
                {
                    (settings as ServerLiveDocsExportSettings).ExportPathRule = phcExportPathRule.NamingRule;
                }
                else if (settings is ServerExportDeliveredCustomerPortalFilesSettings)
                {
                    (settings as ServerExportDeliveredCustomerPortalFilesSettings).ExportPathRule = this.phcExportPathRule.NamingRule;
                }
                else
                {
                    throw new ApplicationException("Unexpected case.");
                }
            }
        }

        /// <summary>
        /// F1 is routed to the button handler, and null arguments are passed because that handler
        /// does not use them.
        /// </summary>
        private void AutomatedServerExportSettingsForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            btnHelp_Click(null, null);
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            // Both help entry points open this one fixed topic, whatever the settings kind.
            HelpHelper.ShowHelp("Export-documents-on-server.html");
        }
    }
}
