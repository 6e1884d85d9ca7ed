/*
 * Starts NGTM conversion from the user interface, either for one TM with a hideable progress
 * window or for a list through the batch job. The single-TM path picks a local or remote converter
 * from the TM's location and engine type, and shows any failure in a message box. The batch path
 * leaves error reporting to the batch job's summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows.Forms;

using RentaZo.Common.Remoting;
using Bridarix.Utils;
using RentaZo.Common.Job;
using RentaZo.Common;



using RentaZo.Security;
using RentaZo.Common.ResFx;

using RentaZo.Controls;
using RentaZo.Controls.Job;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.NGTMConvert;





namespace RentaZo.TranslationMemory.GUI.NGTMConvert
{
    public static class NGTMConverterExecuter
    {
        public static void Convert(System.Windows.Forms.Form ownerForm, TMGlobalInfo info)
        {
            Convert(ParentForm.CreateParentForm(ownerForm), info);                
        }

        /// <summary>
        /// A null info throws before the try block and reaches the caller. Every later failure,
        /// including the unsupported-type checks, is caught and only shown in a message box.
        /// </summary>
        public static void Convert(IParentForm ownerForm, TMGlobalInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException();
            }

            try
            {                          
                if (ownerForm == null)
                {
                    // also message box later on can look better if it has an owner

                    ownerForm = ThreadParentFormHelper.CurrentThreadsParentForm;
                }
                if (info.IsLocal())
                {
                    if (info.TMEngineType != TMEngineType.TMEngine)
                    {
                        throw new InvalidOperationException("The version of the selected TM is not supported in this operation.");
                    }

                    var con = new LocalNGTMConverter(info);
                    ClientJobExecuter.ExecuteWithHideableProgress(con, ownerForm, true);                  
                }
                else
                {
                    // Any TM that is not local takes this path and is treated as remote, whereas
                    // the batch job tests IsRemote and skips other kinds.
                    if (info.TMType == TMType.ExternalTerminology)
                    {
                        throw new NotSupportedException("This operation is not supported for Language Terminal resources.");
                    }

                    if (info.TMEngineType != TMEngineType.TMEngine)
                    {
                        throw new InvalidOperationException("The version of the selected TM is not supported in this operation.");
                    }

                    var con = new RemoteNGTMConverter(info);
                    ClientJobExecuter.ExecuteWithHideableProgress(con, ownerForm, true);                    
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "NGTMConverterExecuter Exception");
            }
        }


        /// <summary>
        /// Returns false for an empty list without starting a job; otherwise it returns the
        /// executor's result. Errors are not shown as dialogs because the batch job records each
        /// TM's outcome in its summary.
        /// </summary>
        public static bool ConvertInBatch(Form ownerForm, IEnumerable<TMGlobalInfo> tmInfos)
        {
            // not using InvokeRequired      
            if (!tmInfos.Any())
            {
                return false;
            }
                                
            var batchJob = new NGTMConverterBatchJob<IGuiContextProgressForm>(tmInfos);                        
            var res = ClientJobExecuter.ExecuteWithHideableProgress(batchJob, ownerForm, dontShowErrors: true);
            return res;
        }       
    }
}
