/*
 * Imports a MultiTerm file locally into an existing termbase, writing entries through an
 * ITBImportHandler. The base MultiTermImporter drives the parsing and calls back into AddEntry and
 * the two language hooks. Creating a termbase or updating meta definitions throws, so only
 * existing-termbase imports work. DoJob prepares the import, uses the supplied handler or opens
 * its own, and runs the import. It then commits or cancels depending on whether the job was
 * cancelled, and releases only a handler it opened itself.
 */
using System;using Bridarix.Utils;
using System.Collections.Generic;
using RentaZo.Termbase.Common;
using RentaZo.Controls.Job;

namespace RentaZo.Termbase.GUI.Import
{
    public class MultitermLocalImporterJob : MultiTermImporter<IGuiContextProgressForm>
    {
        #region Fields

        private ITBImportHandler importHandler;
        #endregion

        #region Constructor
        public MultitermLocalImporterJob(TBGlobalInfo tbInfo, ITBImportHandler importHandler, String filePath, bool underscorize, bool autoExpandMultiplePicklist)
            : base(tbInfo, filePath, null, underscorize, autoExpandMultiplePicklist)
        {
            this.importHandler = importHandler;
        }
        #endregion

        #region Base class implementation

        /// <summary>
        /// Not used in client mode.
        /// </summary>
        protected override TBGlobalInfo CreateTB(TBCreateInfo tbinfo)
        {
            throw new InvalidOperationException("This type of import only supports importing into an existing TB.");
        }

        /// <summary>
        /// Not used in the client.
        /// </summary>
        protected override TBGlobalInfo UpdateTBMetaDefinitions(TBMetaDefinitionData metaDefinitions)
        {
            throw new NotImplementedException("Not used in the client");
        }

        protected override void AddLanguagesToTBBeforeImport(List<string> newLangs)
        {
            // Before the import starts, new languages are saved straight through TBFunctions
            // rather than through the import handler.
            if (tbInfo == null) throw new InvalidOperationException("Use ctor that sets tbInfo first.");
            tbInfo.Languages.AddRange(newLangs.ToArray());
            TBFunctions.UpdateProperties(tbInfo);
        }

        protected override void AddLanguagesToTB(List<string> newLangs)
        {
            // Pending entries are committed before the language list changes, so entries written
            // so far are stored under the old definition before UpdateTb applies the new one.
            importHandler.Commit(); // to be kosher, we commit what we have so far.
            tbInfo.Languages.AddRange(newLangs.ToArray());
            importHandler.UpdateTb(tbInfo);
        }
        protected override void AddEntry(TBEntry tbEntry)
        {
            importHandler.AddEntry(tbEntry);
        }
        #endregion
        #region Job members

        public override void DoJob()
        {
            MultiTermImportResult result = new MultiTermImportResult();
            try
            {
                // Progress is reset to a 0-100 scale for both the current and the global bar.
                jobInfo.CurrentGlobalProgress = 0;
                jobInfo.CurrentProgress = 0;
                jobInfo.MaxProgress = 100;
                jobInfo.MaxGlobalProgress = 100;

                this.Prepare();

                // Records whether this job opened the handler, which decides whether it must
                // release it in the finally block.
                bool ownHandler = false;

                if (importHandler == null)
                {
                    TBDirectAccessHelper.InitTBImportHandler(tbInfo, out importHandler, /*forUpdate*/ false);
                    ownHandler = true;
                }
                try
                {
                    this.ImportIntoTB();
                }
                finally
                {
                    // Runs even when ImportIntoTB throws: entries already added are then committed
                    // unless the job was cancelled, in which case they are discarded.
                    if (importHandler != null)
                    {
                        if (this.jobInfo.IsCancelled)
                            importHandler.Cancel();
                        else
                            importHandler.Commit();
                    }

                    // A handler supplied by the caller stays open; only one created above is
                    // released here.
                    if (ownHandler)
                        TBDirectAccessHelper.UnInitTBImportHandler(tbInfo, ref importHandler);
                }

                
            }
            catch (Exception err)
            {
                // The exception is stored on the local result and then rethrown, so the assignment
                // to Result below is skipped on failure.
                result.Exception = err;
                throw;
            }
            // Reached only on success; on failure Result keeps whatever value it had before.
            Result = result;
        }

        protected override void onGUIContextAttached()
        {
            GuiContext.MakeProgressFormHideable();
            base.onGUIContextAttached();
        }
        #endregion
    }
}
