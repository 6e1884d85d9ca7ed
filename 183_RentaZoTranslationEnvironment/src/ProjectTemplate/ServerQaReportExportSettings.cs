/*
 * Holds the settings of a server-side action that exports QA reports: whether QA runs first,
 * whether locked rows are included, whether reports are saved on the server and under which path
 * rule, and which user groups or extra addresses receive them. Clone builds a new instance with
 * the same scope and copies every field declared here, giving the address list its own copy.
 * IsTheSame checks the base settings and then each of these fields, treating a missing address
 * list as empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Common;
using Bridarix.Utils;
using RentaZo.TranslationEnvironment.Common;
using System.Runtime.Serialization;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
    /// <summary>
    /// Settings of the export automatic action above the server.
    /// </summary>
    [Serializable]
    public class ServerQAReportExportSettings : AutomatedActionSettingsBase
    {
        /// <summary>
        /// New instances start with true, but an object deserialized from data that lacks this
        /// field gets false, because deserialization does not run field initializers.
        /// </summary>
        [OptionalField]
        public bool RunQA = true;

        /// <summary>
        /// OptionalField lets data saved without this field still load; the list is then null,
        /// which is why Clone and IsTheSame replace a null list with an empty one.
        /// </summary>
        [OptionalField]
        public List<string> AdditionalAddresses = new List<string>();

        [OptionalField]
        public bool SaveReportsOnServer = true;

        /// <summary>
        /// Unlike RunQA and SaveReportsOnServer, this flag and the send and save flags below
        /// default to false.
        /// </summary>
        [OptionalField]
        public bool IncludeLockedRows;

        /// <summary>
        /// Path rule of the exported report.
        /// </summary>
        public string ExportPathRule;

        [OptionalField]
        public bool SendReportToTranslatorUsers;

        [OptionalField]
        public bool SendReportToReviewer1Users;

        [OptionalField]
        public bool SendReportToReviewer2Users;

        [OptionalField]
        public bool SendReportToProjectManagers;

        [OptionalField]
        public bool SendSeparateReportsPerTranslator;

        [OptionalField]
        public bool SaveSeparateReportsPerTranslator;

        /// <summary>
        /// Export QA report settings.
        /// </summary>
        public ServerQAReportExportSettings() : this(AutomatedActionScopes.Documents) { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="scope">Scope of the action.</param>
        public ServerQAReportExportSettings(AutomatedActionScopes scope)
            : base(scope)
        {
            // Default rule: a folder name from the resource manager, then placeholders for project
            // name and time, in the shape folder\project-year-month-day_hour-minute.
            ExportPathRule = String.Format("{0}\\{1}-{2}-{3}-{4}_{5}-{6}",
                RentaZoResourceManager.Instance.GetTrickyString("FolderName.QAReports"),
                ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.ProjectName),
                ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.TwoDigitYear),
                ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Month),
                ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Day),
                ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Hour),
                ProjectTemplatePlaceholderTypeHelper.GetPlaceholderString(ProjectTemplatePlaceholderType.Minute)
                );
        }

        /// <summary>
        /// Clone this setting settings object.
        /// </summary>
        /// <returns>New copy of this class.</returns>
        public override AutomatedActionSettingsBase Clone()
        {
            // Scope is passed to the constructor, which sets the default path rule; the
            // initializer then overwrites it with this object's rule.
            return new ServerQAReportExportSettings(Scope)
            {
                RunQA = RunQA,
                IncludeLockedRows = IncludeLockedRows,
                ExportPathRule = this.ExportPathRule,
                SendReportToTranslatorUsers = this.SendReportToTranslatorUsers,
                SendReportToReviewer1Users = this.SendReportToReviewer1Users,
                SendReportToReviewer2Users = this.SendReportToReviewer2Users,
                SendReportToProjectManagers = this.SendReportToProjectManagers,
                AdditionalAddresses = (this.AdditionalAddresses ?? new List<string>()).Select(a => a).ToList(),
                SendSeparateReportsPerTranslator = this.SendSeparateReportsPerTranslator,
                SaveReportsOnServer = this.SaveReportsOnServer,
                SaveSeparateReportsPerTranslator = this.SaveSeparateReportsPerTranslator
            };
        }

        /// <summary>
        /// Check the identity of 2 settings objects.
        /// </summary>
        /// <param name="originalData">Compared settings object.</param>
        /// <returns>True, we are identical.</returns>
        public override bool IsTheSame(AutomatedActionSettingsBase originalData)
        {
            ServerQAReportExportSettings originalSettings = originalData as ServerQAReportExportSettings;
            // Settings read from older data may hold no address list; it counts as empty.
            List<string> addresses = AdditionalAddresses ?? new List<string>();
            // The ?. stops this line from throwing when originalData is null or another settings
            // type; the null check below then returns false.
            List<string> originalAddresses = originalSettings?.AdditionalAddresses ?? new List<string>();

            // Address lists are compared without regard to order: ["x","y"] against ["y","x"] has
            // equal counts of 2, and each entry is found in the other list, so they match.
            return originalSettings != null &&
                base.IsTheSame(originalData) &&
                RunQA == originalSettings.RunQA &&
                IncludeLockedRows == originalSettings.IncludeLockedRows &&
                ExportPathRule == originalSettings.ExportPathRule &&
                SendReportToTranslatorUsers == originalSettings.SendReportToTranslatorUsers &&
                SendReportToReviewer1Users == originalSettings.SendReportToReviewer1Users &&
                SendReportToReviewer2Users == originalSettings.SendReportToReviewer2Users &&
                SendReportToProjectManagers == originalSettings.SendReportToProjectManagers &&
                (addresses.Count == originalAddresses.Count &&
                    addresses.All(a => originalAddresses.Contains(a))) &&
                SendSeparateReportsPerTranslator == originalSettings.SendSeparateReportsPerTranslator &&
                SaveReportsOnServer == originalSettings.SaveReportsOnServer &&
                SaveSeparateReportsPerTranslator == originalSettings.SaveSeparateReportsPerTranslator;
        }

        /// <summary>
        /// Export should be always configured with a specified path. Empty is not an option.
        /// </summary>
        public override bool IsEmpty
        {
            get { return false; }
        }
    }
}
