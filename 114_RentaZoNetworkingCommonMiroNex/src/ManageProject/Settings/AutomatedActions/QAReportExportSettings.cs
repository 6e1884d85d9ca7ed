/*
 * Settings for an automated QA report export: whether to run QA, whether locked rows are included,
 * the export path rule, which user groups receive the report, any additional addresses, and
 * whether reports are split per translator when sent or saved. The scope goes to
 * AutomatedActionSettingsBase, and the constructor sets everything else once.
 */
using RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions.Enums;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions
{
    [DataContract]
    public class QAReportExportSettings : AutomatedActionSettingsBase
    {
        [DataMember]
        public bool RunQA { get; private set; }
        [DataMember]
        public bool IncludeLockedRows { get; private set; }
        [DataMember]
        public string ExportPathRule { get; private set; }
        [DataMember]
        public bool SendReportToTranslatorUsers { get; private set; }
        [DataMember]
        public bool SendReportToReviewer1Users { get; private set; }
        [DataMember]
        public bool SendReportToReviewer2Users { get; private set; }
        [DataMember]
        public bool SendReportToProjectManagers { get; private set; }
        /// <summary>
        /// The caller's list is kept by reference, not copied, so changes made to it after
        /// construction appear in these settings; it may also be null.
        /// </summary>
        [DataMember]
        public List<string> AdditionalAddresses { get; private set; }
        [DataMember]
        public bool SendSeparateReportsPerTranslator { get; private set; }
        [DataMember]
        public bool SaveReportsOnServer { get; private set; }
        [DataMember]
        public bool SaveSeparateReportsPerTranslator { get; private set; }

        /// <summary>
        /// Eleven positional values follow the scope, in the same order as the properties. The
        /// sending and saving options are separate, so SendSeparateReportsPerTranslator and
        /// SaveSeparateReportsPerTranslator must each be set on their own.
        /// </summary>
        public QAReportExportSettings(AutomatedActionScope scope, bool runQA, bool includeLockedRows, string exportPathRule, bool sendReportToTranslatorUsers,
            bool sendReportToReviewer1Users, bool sendReportToReviewer2Users, bool sendReportToProjectManagers,
            List<string> additionalAddresses, bool sendSeparateReportsPerTranslator, bool saveReportsOnServer, bool saveSeparateReportsPerTranslator)
            : base(scope)
        {
            RunQA = runQA;
            IncludeLockedRows = includeLockedRows;
            ExportPathRule = exportPathRule;
            SendReportToTranslatorUsers = sendReportToTranslatorUsers;
            SendReportToReviewer1Users = sendReportToReviewer1Users;
            SendReportToReviewer2Users = sendReportToReviewer2Users;
            SendReportToProjectManagers = sendReportToProjectManagers;
            AdditionalAddresses = additionalAddresses;
            SendSeparateReportsPerTranslator = sendSeparateReportsPerTranslator;
            SaveReportsOnServer = saveReportsOnServer;
            SaveSeparateReportsPerTranslator = saveSeparateReportsPerTranslator;
        }
    }
}
