/*
 * Lets the user edit server reviewer change report settings: whether the report is exported to a
 * file, and the export path rule built from project placeholders. The main constructor builds a
 * placeholder resolver from the project template, copies the server and project users into name
 * pairs, and loads the given settings into the checkbox and the path rule control. The checkbox
 * toggles the path control on and off. When the dialog closes with OK, the closing handler writes
 * the control values back into the same settings object the constructor stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common.Utils.PlaceholderResolver;
using RentaZo.Controls;
using RentaZo.Networking.Common.Security;
using RentaZo.Project.Dialogs.Reports;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Utils.Gui;

namespace RentaZo.Project.Dialogs
{
    public partial class AutomatedServerCreateReviewerChangeReportSettingsForm : Form
    {
        public struct DocumentEditingUser
        {
            public readonly string UserName;
            public readonly string FullName;

            public DocumentEditingUser(string userName, string fullName)
            {
                UserName = userName;
                FullName = fullName;
            }
        }

        /// <summary>
        /// Holds the languages and metadata values that the path rule control uses to describe and
        /// preview the placeholders.
        /// </summary>
        private readonly PlaceholderResolver placeholderResolver;
        private DocumentEditingUser[] serverUsers;
        private DocumentEditingUser[] projectUsers;
        private ServerCreateReviewerChangeReportSettings serverSettings;

        /// <summary>
        /// Limits which placeholders the path rule control offers; the resolver only gets values
        /// for the metadata placeholders that the constructor adds.
        /// </summary>
        private readonly List<ProjectTemplatePlaceholderType> availablePlaceholdersForProject = new List<ProjectTemplatePlaceholderType>
        {
            ProjectTemplatePlaceholderType.ProjectID,
            ProjectTemplatePlaceholderType.Client,
            ProjectTemplatePlaceholderType.Domain,
            ProjectTemplatePlaceholderType.Subject,
            ProjectTemplatePlaceholderType.ProjectName,
            ProjectTemplatePlaceholderType.SourceLanguage,
            ProjectTemplatePlaceholderType.TargetLanguages,
            ProjectTemplatePlaceholderType.FirstTargetLanguage2,
            ProjectTemplatePlaceholderType.FirstTargetLanguage3,
            ProjectTemplatePlaceholderType.FirstTargetLanguage2TaskTarget,
            ProjectTemplatePlaceholderType.FirstTargetLanguage3TaskTarget,
            ProjectTemplatePlaceholderType.TargetLanguage,
            ProjectTemplatePlaceholderType.User,
            ProjectTemplatePlaceholderType.UserNameWithoutDomain,
            ProjectTemplatePlaceholderType.FullName,
            ProjectTemplatePlaceholderType.FirstName,
            ProjectTemplatePlaceholderType.LastName
        };

        public AutomatedServerCreateReviewerChangeReportSettingsForm()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent so the controls already exist when their texts are
            // localized.
            ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        public AutomatedServerCreateReviewerChangeReportSettingsForm(
            ServerCreateReviewerChangeReportSettings settings,
            ProjectTemplateData projectTemplate,
            UserInfoCollection serverUsers
        ) : this()
        {
            placeholderResolver = new PlaceholderResolver(
                projectTemplate.ProjectLanguages.SourceLanguage,
                projectTemplate.ProjectLanguages.TargetLanguages,
                true
            );

            // Empty metadata values are skipped, so those placeholders get no value in the
            // resolver.
            if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.ProjectId))
            {
                placeholderResolver.Add(
                    ProjectTemplatePlaceholderType.ProjectID,
                    projectTemplate.GenericProjectMeta.ProjectId
                );
            }

            if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.Client))
            {
                placeholderResolver.Add(
                    ProjectTemplatePlaceholderType.Client,
                    projectTemplate.GenericProjectMeta.Client
                );
            }

            if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.Domain))
            {
                placeholderResolver.Add(
                    ProjectTemplatePlaceholderType.Domain,
                    projectTemplate.GenericProjectMeta.Domain
                );
            }

            if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.Subject))
            {
                placeholderResolver.Add(
                    ProjectTemplatePlaceholderType.Subject,
                    projectTemplate.GenericProjectMeta.Subject
                );
            }

            // Comes after the four Add calls so that any ProjectID, Client, Domain or Subject
            // placeholders inside the naming rule are already resolvable when the project name is
            // expanded.
            if (!string.IsNullOrEmpty(projectTemplate.GenericProjectMeta.NamingRule))
            {
                placeholderResolver.Add(
                    ProjectTemplatePlaceholderType.ProjectName,
                    placeholderResolver.GetReplacedString(projectTemplate.GenericProjectMeta.NamingRule)
                );
            }

            this.serverUsers = serverUsers
                .Select(x => new DocumentEditingUser(x.UserName, x.FullName))
                .ToArray();

            projectUsers = projectTemplate.Users.ProjectUsers
                .ConvertAll(x => new DocumentEditingUser(x.UserName, x.FullName))
                .ToArray();

            serverSettings = settings;
            // Setting Checked to true raises CheckedChanged, which enables the path control from
            // its designer default of disabled. With false, no event fires and the control stays
            // disabled.
            chbExportReportToFile.Checked = settings.ExportToFile;

            // The path control gets the stored rule and the placeholder descriptors built from the
            // allowed list and the resolver.
            phcExportPathRule.Initialize(
                serverSettings.ExportPathRule,
                ProjectTemplatePlaceholderHelper.GetPlaceholderDescriptors(availablePlaceholdersForProject, placeholderResolver)
            );
        }

        private void chbExportReportToFile_CheckedChanged(object sender, EventArgs e)
        {
            // Inverts the enabled state rather than copying Checked, so it stays in step only
            // because both the checkbox and the path control start unchecked and disabled. For
            // example, checked then unchecked gives enabled then disabled.
            phcExportPathRule.Enabled = !phcExportPathRule.Enabled;
        }

        private void txbWordWeight_Leave(object sender, EventArgs e)
        {
            var box = sender as TextBox;
            float weightValue;
            ReportControlsHelper.IsValidWeightValue(box.Text, out weightValue);
            // The parse result is written back with two decimal places, formatted in the current
            // culture.
            box.Text = weightValue.ToString("F2");
        }

        private void AutomatedServerExportReviewerChangeReportSettingsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Only an OK result writes back; Cancel or any other close leaves serverSettings as it
            // was.
            if (DialogResult == DialogResult.OK)
            {
                // ReportSettings is reset to the default each time rather than taken from any
                // control.
                serverSettings.ReportSettings = ReviewerChangeReportCreationSettings.Default;
                serverSettings.ExportToFile = chbExportReportToFile.Checked;
                serverSettings.ExportPathRule = phcExportPathRule.NamingRule;
            }
        }
    }
}
