/*
 * Collects time for three roles, Translator, Reviewer1 and Reviewer2, each a RoleViewModel whose
 * enabled state comes from a constructor flag. ExecuteUpload sends all three together through
 * LTTimelogByRolesUploader and awaits the reply. It then turns the reply's Result string into an
 * UploadResult, and on a partial success that result lists the roles that failed. Timelogs and
 * ExecuteUpload override members of LoggingViewModel.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using RentaZo.Common;
using RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging;
using RentaZo.Translation.LTTimeLogging.Common;
using RentaZo.Translation.LTTimeLogging.Common.Communication;
using RentaZo.Translation.LTTimeLogging.Common.Controls;
using RentaZo.Translation.LTTimeLogging.Common.Helpers;

namespace RentaZo.Translation.LTTimeLogging.ByRoles
{
	public class ByRolesLoggingViewModel : LoggingViewModel
	{
		/// <summary>
		/// Yields one timelog per enabled role, in the fixed order Translator, Reviewer1,
		/// Reviewer2. With no role enabled the list is empty.
		/// </summary>
		protected override IEnumerable<LTTimelog> Timelogs
		{
			get
			{
				List<LTTimelog> result = new List<LTTimelog>();
				if (Translator.Enabled) { result.Add(Translator.CreateTimelog()); }
				if (Reviewer1.Enabled) { result.Add(Reviewer1.CreateTimelog()); }
				if (Reviewer2.Enabled) { result.Add(Reviewer2.CreateTimelog()); }

				return result;
			}
		}

		public RoleViewModel Translator { get; set; }
		public RoleViewModel Reviewer1 { get; set; }
		public RoleViewModel Reviewer2 { get; set; }
		
		/// <summary>
		/// Each role takes its enabled state from the matching flag.
		/// </summary>
		public ByRolesLoggingViewModel(string serverUrl, Guid projectGuid, bool isTranslator, bool isReviewer1, bool isReviewer2)
			: base(serverUrl, projectGuid)
		{
			Translator = new RoleViewModel(1000, isTranslator);
			Reviewer1 = new RoleViewModel(2000, isReviewer1);
			Reviewer2 = new RoleViewModel(3000, isReviewer2);			
		}

		protected override async Task<UploadResult> ExecuteUpload()
		{
			LTTimelogByRolesUploader uploader = new LTTimelogByRolesUploader(serverUrl, BundleInput());
			LTByRolesTimelogUploadResult result = await uploader.RunUploadAsync();

			return BundleResult(result);
		}

		private RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging.LTByRolesTimelog BundleInput()
		{
			// GetUploadTime is called for all three roles, enabled or not. The values go into
			// LTByRolesTimelog by position, in translator, reviewer 1, reviewer 2 order.
			int? tr = Translator.GetUploadTime();
			int? rev1 = Reviewer1.GetUploadTime();
			int? rev2 = Reviewer2.GetUploadTime();

			return new LTByRolesTimelog(tr, rev1, rev2);
		}

		private UploadResult BundleResult(LTByRolesTimelogUploadResult result)
		{
			// Only the exact strings "Success" and "PartialSuccess" are handled here. Any other
			// Result goes to ErrorMessageManager, which throws if TimeLoggingErrors does not treat
			// it as an error.
			if(result.Result == "Success") { return new UploadResult(true, null); }
			if (result.Result == "PartialSuccess") { return new UploadResult(false, CreateRejectionMessage(result)); }
			else { return new UploadResult(false, ErrorMessageManager.GetErrorMessage(result.Result)); }
		}
		
		private string CreateRejectionMessage(LTByRolesTimelogUploadResult result)
		{
			string errorText = RentaZoResourceManager.Instance.GetTrickyString("TimeLogging.Error.Text");
			string failedRolesText = RentaZoResourceManager.Instance.GetTrickyString("TimeLogging.Error.Roles.FailedRoles");
			
			// A role is listed only if the server flagged it and it is enabled locally. For
			// example, if Translator and Reviewer2 failed but Reviewer2 is disabled, only the
			// translator description appears under the header.
			string translatorFailed = (result.TranslatorFailed && Translator.Enabled) ? Translator.RoleDescription : null;
			string reviewer1Failed = (result.Reviewer1Failed && Reviewer1.Enabled) ? Reviewer1.RoleDescription : null;
			string reviewer2Failed = (result.Reviewer2Failed && Reviewer2.Enabled) ? Reviewer2.RoleDescription : null;

			var builder = new StringBuilder();
			builder.AppendLine(errorText);
			builder.AppendLine();
			builder.AppendLine(failedRolesText);
			AppendIfNotNull(builder, translatorFailed);
			AppendIfNotNull(builder, reviewer1Failed);
			AppendIfNotNull(builder, reviewer2Failed);

			return builder.ToString();
		}

		private void AppendIfNotNull(StringBuilder builder, string text)
		{
			if (text == null) { return; }
			
			builder.AppendLine(text);
		}
	}
}
