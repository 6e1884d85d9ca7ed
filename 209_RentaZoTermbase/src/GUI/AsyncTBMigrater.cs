/*
 * Runs a termbase conversion in the background behind a progress form. AsyncConvert builds an
 * instance that holds the termbase and the conversion delegate, hands its convert method to the
 * base class's background runner, and then waits for the progress form to close. The delegate
 * reports its progress through the two callbacks that convert passes to it.
 */
using System;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls.Async;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.GUI;

public class AsyncTBMigrater : AsyncProcessingBase
{
	private TBGlobalInfo tbinfo;

	private TBConvert tbConvert;

	private AsyncTBMigrater(Form owner, TBGlobalInfo tbinfo, TBConvert tbConvert)
		: base(owner)
	{
		this.tbinfo = tbinfo;
		this.tbConvert = tbConvert;
	}

	~AsyncTBMigrater()
	{
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Passed to the conversion as its SetMaxProgress callback, so the overall bar and the current
	/// bar get the same maximum.
	/// </summary>
	protected void setMaxProgressForBoth(int maxProgress)
	{
		setMaxProgressForAll(maxProgress);
		setMaxProgress(maxProgress);
	}

	protected void stepProgress()
	{
		stepProgress(false);
	}

	private void convert()
	{
		resetProgress(resetAll: true);
		updateProgressLabelText(string.Format(RentaZoResourceManager.Instance.GetString("Migration.ProgressForm.LabelTextFormatTB"), tbinfo.Name));
		tbConvert(tbinfo, new SetMaxProgress(setMaxProgressForBoth), new StepProgress(stepProgress));
		stepProgress();
	}

	public static void AsyncConvert(Form owner, TBGlobalInfo tbinfo, TBConvert tbConvert)
	{
		AsyncTBMigrater asyncTBMigrater = new AsyncTBMigrater(owner, tbinfo, tbConvert);
		asyncTBMigrater.execInBackgroundWithProgress(asyncTBMigrater.convert, RentaZoResourceManager.Instance.GetString("Migration.ProgressForm.CaptionTB"));
		// Waits for the progress form to close before returning.
		asyncTBMigrater.waitForClosingProgressForm();
	}

	public static void Convert(TBGlobalInfo tbinfo, Form owner)
	{
		AsyncConvert(owner, tbinfo, TBOperationsHelper.Convert);
	}
}
