/*
 * Wraps a JobInfo as an IProgressContext and passes every progress property and log call straight
 * through to it. It also copies warning texts into the Warnings builder, so a caller can read all
 * warnings in one place after the work. Plain and localized warnings are recorded there. Errors
 * and info lines go only to the JobInfo.
 */
using System;
using System.Text;

namespace RentaZo.Common.Job
{
	public class JobProgressContextWithWarningRecorder : IProgressContext
	{
		readonly JobInfo jobInfo;
		/// <summary>
		/// One line per recorded warning, with localized ones already formatted. If this public
		/// field is set to null, HasWarnings returns false, because the lifted comparison of null
		/// with 0 is false.
		/// </summary>
		public StringBuilder Warnings = new StringBuilder();

		public JobProgressContextWithWarningRecorder(JobInfo jobInfo)
		{
			this.jobInfo = jobInfo;
		}

		public int MaxGlobalProgress
		{
			get { return jobInfo.MaxGlobalProgress; }
			set { jobInfo.MaxGlobalProgress = value; }
		}

		public int CurrentGlobalProgress
		{
			get { return jobInfo.CurrentGlobalProgress; }
			set { jobInfo.CurrentGlobalProgress = value; }
		}

		public int MaxProgress
		{
			get { return jobInfo.MaxProgress; }
			set { jobInfo.MaxProgress = value; }
		}

		public int CurrentProgress
		{
			get { return jobInfo.CurrentProgress; }
			set { jobInfo.CurrentProgress = value; }
		}

		public string ProgressSummary
		{
			get { return jobInfo.ProgressSummary; }
			set { jobInfo.ProgressSummary = value; }
		}

		public bool IsCancelled
		{
			get { return jobInfo.IsCancelled; }
		}

		public void StatusNewPhase(string text)
		{
			jobInfo.StatusNewPhase(text);
		}

		public void StatusNewPhase(CommonProgressTexts t)
		{
			jobInfo.StatusNewPhase(t);
		}

		public void LogInfo(string text)
		{
			jobInfo.LogInfo(text);
		}

		public void LogInfoLocalized(ExceptionMessageSources messageSource, string stringID, params object[] args)
		{
			jobInfo.LogInfoLocalized(messageSource, stringID, args);
		}

		public void LogWarning(string text)
		{
			jobInfo.LogWarning(text);
			// The text is recorded only after the JobInfo has logged it, so an exception from that
			// call leaves Warnings unchanged.
			Warnings.AppendLine(text);
		}

		public void LogError(string text)
		{
			// Errors set HasWarning on the JobInfo but are not added to Warnings, so HasWarnings
			// can be false while the JobInfo reports a warning.
			jobInfo.LogError(text);
		}

		public void LogWarningLocalized(ExceptionMessageSources messageSource, string stringID, params object[] args)
		{
			jobInfo.LogWarningLocalized(messageSource, stringID, args);

			// Resolves the text again from the same three sources as JobInfo.GetLocalizedMessage;
			// an unknown source has already thrown in the call above before anything is recorded
			// here.
			var s = "";
			if (messageSource == ExceptionMessageSources.Strings)
				s = RentaZoResourceManager.Instance.GetString(stringID);
			else if (messageSource == ExceptionMessageSources.Resources)
				s = RentaZoResourceManager.Instance.GetResFxString(stringID, null);
			else if (messageSource == ExceptionMessageSources.TrickyStrings)
				s = RentaZoResourceManager.Instance.GetTrickyString(stringID);
			else
				throw new InvalidOperationException("Forgotten message source");
			// With arguments the text is formatted, so "{0} files" with 3 becomes "3 files";
			// without arguments the raw resource text is kept and braces in it are not
			// interpreted.
			if (args != null && args.Length > 0)
{
	Warnings.AppendLine(string.Format(s, args));
				return;
			}
			Warnings.AppendLine(s);
		}

		#region IProgressContext Members

		public bool HasWarnings
		{
			get { return (Warnings?.Length > 0); }
		}

		#endregion
	}
}
