/*
 * Runs one translation-memory conversion delegate in the background behind a progress form and
 * reports whether it succeeded. AsyncConvert builds an instance that holds the TM info and the
 * converter. It hands convert to execInBackgroundWithProgress, blocks in
 * waitForClosingProgressForm, and then reads the success flag that convert set. convert gives the
 * converter two callbacks so it can report its maximum and current progress back to the form.
 */
namespace RentaZo.TranslationMemory
{
	using System;
	using System.Windows.Forms;
	using RentaZo.Common;
	using RentaZo.TranslationMemory.Common;
	using RentaZo.Controls;

    public class AsyncTMMigrater : AsyncProcessingBase
    {
        // Members

        TMGlobalInfo tminfo;
        TMConvert tmConvert;
        /// <summary>
        /// Written by convert and read by AsyncConvert only after waitForClosingProgressForm
        /// returns; it stays false if convert never reaches the assignment.
        /// </summary>
        bool success = false;


        // Constructor & Destructor

        AsyncTMMigrater( Form owner, TMGlobalInfo tminfo, TMConvert tmConvert )
            : base(owner)
        {
            this.tminfo = tminfo;
            this.tmConvert = tmConvert;
        }

        ~AsyncTMMigrater()
        {
            System.GC.SuppressFinalize(this);
        }


        // Helper method

        protected void setMaxProgressForBoth( int maxProgress )
        {
            // The converter reports one maximum, and it is applied to both the overall and the
            // current progress.
            setMaxProgressForAll(maxProgress);
            setMaxProgress(maxProgress);
        }


        protected void setProgress( int newProgress )
        {
            // we do not really would like to show global progress
            // (because we know nothing how far are we)
            setBothProgresses(newProgress, GlobalProgress, false);
        }



        // This method is to be executed in background  
        void convert()
        {

            resetProgress(true);	// no need to reset GlobalProgress

            this.updateProgressLabelText(
                string.Format(RentaZoResourceManager.Instance.GetString("Migration.ProgressForm.LabelTextFormatTM"),
                tminfo.Name));

            // The converter drives the progress display only through these two callbacks, and its
            // boolean result is kept for AsyncConvert.
            success =
                tmConvert(
                    tminfo,
                    new SetMaxProgress( setMaxProgressForBoth ),
                    new SetProgress( setProgress )
                );

            stepProgress(false);		// global progress increment

        }


        public static bool AsyncConvert( Form owner, TMGlobalInfo tminfo, TMConvert tmConvert )
        {
            AsyncTMMigrater asyncTMMigrater = new AsyncTMMigrater( owner, tminfo, tmConvert );
            
            asyncTMMigrater.execInBackgroundWithProgress( 
                        new SimpleProcessingDelegate( asyncTMMigrater.convert ),
                        RentaZoResourceManager.Instance.GetString("Migration.ProgressForm.CaptionTM")
                        );

            // Waiting here is what makes reading success on the next line meaningful, since
            // convert sets it on the background side.
            asyncTMMigrater.waitForClosingProgressForm();

            return asyncTMMigrater.success;

        }

    }
}
