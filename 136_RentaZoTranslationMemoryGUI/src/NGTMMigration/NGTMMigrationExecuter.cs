/*
 * Entry points that start NGTM migration from a WinForms form. One TM runs as a single local or
 * remote job with a progress form, and its errors are shown in a message box. A batch runs as an
 * NGTMMigrationBatchJob.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.Remoting;
using RentaZo.Common.ResFx;
using RentaZo.Common.ResFx.Heavy;
using RentaZo.Common.Resources;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.NGTMMigration;
using RentaZo.Security;
using RentaZo.Controls.Security;
using RentaZo.Controls.ResFx;


namespace RentaZo.TranslationMemory.GUI.NGTMMigration
{
	public static class NGTMMigrationExecuter
	{
		public static void Migrate(Form ownerForm, TMGlobalInfo info)
		{
			// Wraps the WinForms form in a parent form object and passes it to the private
			// overload.
			Migrate(ParentForm.CreateParentForm(ownerForm), info);
		}
		
		/// <summary>
		/// Migrates one TM and shows error messages if needed
		/// </summary>
		private static void Migrate(IParentForm ownerForm, TMGlobalInfo info)
		{
			//first we check args
			if(info == null)
			{
				// Thrown before the try, so a null info reaches the caller and is not shown as a
				// message box.
				throw new ArgumentNullException();
			}
			
			try
			{
				// A null owner falls back to the current thread's parent form.
				if (ownerForm == null)
					ownerForm = ThreadParentFormHelper.CurrentThreadsParentForm;
				
				// The unsupported cases throw into the catch below, so the user sees them as a
				// message box.
				if(info.TMEngineType == TMEngineType.OldEngine)
				{
					throw new System.NotSupportedException("This operation is not supported for non-NGTM TMs.");
				}
				if( info.TMType == TMType.LanguageTerminal)
				{
					throw new System.NotSupportedException("This operation is not supported for Language Terminal resources.");
				}
				// Local TMs run without a per-item progress object, and every other TM runs as a
				// remote migration.
				var job = info.IsLocal()
					? (NGTMMigrationBase<IGuiContextProgressForm>) new LocalNGTMMigration(info, null)
					: new RemoteNGTMMigration(info);
				ClientJobExecuter.ExecuteWithProgressForm(job, ownerForm);
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show(e.Message, "NGTM Migration exception occurred");
			}
		}

		public static bool MigrateInBatch(Form ownerForm, IEnumerable<TMGlobalInfo> tmInfos)
		{
			// An empty list returns false without creating a job.
			if(!tmInfos.Any()){
				return false;
			}

			var batchJob = new NGTMMigrationBatchJob<IGuiContextProgressForm>(tmInfos);
			ClientJobExecuter.ExecuteWithProgressForm(batchJob, ownerForm);

			// Reports whether the batch job finished running, not whether each TM was migrated.
			return ((IJobInfoProvider)batchJob).JobInfo.IsExecutionFinished;
		}
	}
}
