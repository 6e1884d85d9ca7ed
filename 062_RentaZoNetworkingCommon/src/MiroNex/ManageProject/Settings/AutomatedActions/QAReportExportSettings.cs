/*
 * Immutable settings for an automated action that can run QA and export or send the resulting
 * report. Recipients are chosen by four role switches plus a list of extra addresses. Separate
 * flags decide per-translator reports for sending and for saving on the server. All values come in
 * through the constructor, and the scope goes to AutomatedActionSettingsBase.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RentaZo.Networking.Common.MiroNex.ManageProject.Settings.AutomatedActions {
	[DataContract]
	public class QAReportExportSettings : AutomatedActionSettingsBase {
		[DataMember] public readonly bool RunQA;
		[DataMember] public readonly bool IncludeLockedRows;
		[DataMember] public readonly string ExportPathRule;
		[DataMember] public readonly bool SendReportToTranslatorUsers;
		[DataMember] public readonly bool SendReportToReviewer1Users;
		[DataMember] public readonly bool SendReportToReviewer2Users;
		[DataMember] public readonly bool SendReportToProjectManagers;
		/// <summary>
		/// The list is stored by reference, so later changes to the caller's list show through this
		/// field; readonly only blocks reassignment of the field.
		/// </summary>
		[DataMember] public readonly List<string> AdditionalAddresses;
		/// <summary>
		/// Splitting reports per translator is set independently for sending and for saving.
		/// </summary>
		[DataMember] public readonly bool SendSeparateReportsPerTranslator;
		[DataMember] public readonly bool SaveReportsOnServer;
		[DataMember] public readonly bool SaveSeparateReportsPerTranslator;

		public QAReportExportSettings(AutomatedActionScope scope, bool runQA, bool includeLockedRows, string exportPathRule, bool sendReportToTranslatorUsers, bool sendReportToReviewer1Users, bool sendReportToReviewer2Users, bool sendReportToProjectManagers, List<string> additionalAddresses, bool sendSeparateReportsPerTranslator, bool saveReportsOnServer, bool saveSeparateReportsPerTranslator) : base(scope) {
			this.RunQA = runQA;
			this.IncludeLockedRows = includeLockedRows;
			this.ExportPathRule = exportPathRule;
			this.SendReportToTranslatorUsers = sendReportToTranslatorUsers;
			this.SendReportToReviewer1Users = sendReportToReviewer1Users;
			this.SendReportToReviewer2Users = sendReportToReviewer2Users;
			this.SendReportToProjectManagers = sendReportToProjectManagers;
			this.AdditionalAddresses = additionalAddresses;
			this.SendSeparateReportsPerTranslator = sendSeparateReportsPerTranslator;
			this.SaveReportsOnServer = saveReportsOnServer;
			this.SaveSeparateReportsPerTranslator = saveSeparateReportsPerTranslator;
		}
	}
}
