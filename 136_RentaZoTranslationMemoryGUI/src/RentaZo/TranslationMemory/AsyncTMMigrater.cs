using System;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI;

namespace RentaZo.TranslationMemory
{
	/// <summary>
	/// The newer form of 169's AsyncTMMigrater (left out there: it takes a TMGlobalInfo, which this part's TMConvert does
	/// not), as 209's AsyncTBMigrater is of 044's, written from its callers: TMResourceControl converts a local TM of an
	/// older version (registering it, or adding it to a project) through Convert(TMInfo, Form).
	/// Runs one memory's conversion on a background thread behind a progress form and keeps the conversion's result.
	/// </summary>
	public class AsyncTMMigrater : AsyncProcessingBase
	{
		private readonly TMInfo tminfo;
		private readonly TMConvert tmConvert;
		/// <summary>
		/// Stays false unless the conversion delegate returns true, so a conversion that never completes reports failure.
		/// </summary>
		private bool success = false;

		private AsyncTMMigrater(Form owner, TMInfo tminfo, TMConvert tmConvert)
			: base(owner)
		{
			this.tminfo = tminfo;
			this.tmConvert = tmConvert;
		}

		/// <summary>
		/// The conversion reports one maximum, so it is set for both the overall bar and the current bar.
		/// </summary>
		protected void setMaxProgressForBoth(int maxProgress)
		{
			setMaxProgressForAll(maxProgress);
			setMaxProgress(maxProgress);
		}

		/// <summary>
		/// Only the current bar moves: how far the whole conversion is, is not known.
		/// </summary>
		protected void setProgress(int newProgress)
		{
			setBothProgresses(newProgress, GlobalProgress, false);
		}

		// Runs in the background.
		private void convert()
		{
			resetProgress(true);
			updateProgressLabelText(string.Format(RentaZoResourceManager.Instance.GetString("Migration.ProgressForm.LabelTextFormatTM"), tminfo.Name));
			success = tmConvert(tminfo, setMaxProgressForBoth, setProgress);
			// The global bar advances one step per converted memory.
			stepProgress(false);
		}

		/// <summary>
		/// Blocks until the progress form has closed, so the conversion has finished when this returns.
		/// </summary>
		public static bool AsyncConvert(Form owner, TMInfo tminfo, TMConvert tmConvert)
		{
			AsyncTMMigrater asyncTMMigrater = new AsyncTMMigrater(owner, tminfo, tmConvert);
			asyncTMMigrater.execInBackgroundWithProgress(asyncTMMigrater.convert, RentaZoResourceManager.Instance.GetString("Migration.ProgressForm.CaptionTM"));
			asyncTMMigrater.waitForClosingProgressForm();
			return asyncTMMigrater.success;
		}

		/// <summary>
		/// Converts a local TM to the current version (LocalTMMigration); true when it is converted.
		/// </summary>
		public static bool Convert(TMInfo tminfo, Form owner)
		{
			return AsyncConvert(owner, tminfo, LocalTMMigration.Convert);
		}
	}
}
