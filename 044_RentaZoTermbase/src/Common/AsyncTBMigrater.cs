/*
 * Runs a termbase conversion delegate on a background worker behind a progress form. The
 * constructor is private, so AsyncConvert is the only entry point: it builds a migrater, hands
 * convert to the base class runner, then waits for the progress form to close.
 */
using System;
using System.Windows.Forms;
using RentaZo.Common;
namespace RentaZo.Termbase.Common.Legacy
{

	public class AsyncTBMigrater : AsyncProcessingBase
	{
		TBGlobalInfo tbinfo;
		TBConvert tbConvert;

		AsyncTBMigrater(Form owner, TBGlobalInfo tbinfo, TBConvert tbConvert)
			: base(owner)
		{
			this.tbinfo = tbinfo;
			this.tbConvert = tbConvert;
		}

		~AsyncTBMigrater()
		{
			GC.SuppressFinalize(this);
		}

		protected void setMaxProgressForBoth(int maxProgress)
		{
			setMaxProgressForAll(maxProgress);
			setMaxProgress(maxProgress);
		}

		protected void stepProgress()
		{
			stepProgress(false);
		}

		void convert()
		{
			resetProgress(true);
			updateProgressLabelText(
				string.Format(RentaZoResourceManager.Instance.GetString("Migration.ProgressForm.LabelTextFormatTB"), tbinfo.Name));
			// The delegate reports its total through setMaxProgressForBoth, which sets the overall
			// and the current bar to the same maximum; one more step follows once it returns.
			tbConvert(tbinfo, new SetMaxProgress(setMaxProgressForBoth), new StepProgress(stepProgress));
			stepProgress(false);
		}

		public static void AsyncConvert(Form owner, TBGlobalInfo tbinfo, TBConvert tbConvert)
		{
			AsyncTBMigrater migrater = new AsyncTBMigrater(owner, tbinfo, tbConvert);
			migrater.execInBackgroundWithProgress(new SimpleProcessingDelegate(migrater.convert),
				RentaZoResourceManager.Instance.GetString("Migration.ProgressForm.CaptionTB"));
			migrater.waitForClosingProgressForm();
		}
	}
}
