/*
 * Exports a locally stored TM to TMX by feeding the base TMX writer from a TMIterator. WriteBody
 * either uses the supplied query window or builds a session and window from the engine's TM info.
 * It sets both progress maxima to the window's total count and wraps the window in an iterator
 * that lives only while the base body loop runs. The three iterator overrides read the iterator
 * field, so they work only while that loop is active.
 */
using System;
using System.IO;
using System.Text;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.Job;

namespace RentaZo.TranslationMemory.Export
{
    public abstract class LocalTMXExporterBase<TGuiContext> : TMXExporterBase<TGuiContext>
        where TGuiContext : IGuiContext
    {
        protected readonly IQueryWindow queryWindow;
        /// <summary>
        /// Non-null only while base.WriteBody runs inside the using block of WriteBody.
        /// </summary>
        protected TMIterator iterator;
        
        public LocalTMXExporterBase(TMGlobalInfo info, string filePath, IQueryWindow qw, bool chunkMode = false) : base(info, filePath, chunkMode)
        {
            this.queryWindow = qw;
        }

        public LocalTMXExporterBase(TMGlobalInfo info, StreamWriter streamWriter, IQueryWindow qw) : base(info, streamWriter)
        {
            this.queryWindow = qw;
        }

        protected override TMEntry GetCurrent()
        {
            return this.iterator.GetCurrent();
        }

        protected override bool IsEof()
        {
            return this.iterator.IsEof();
        }

        protected override void MoveNext()
        {
            this.iterator.MoveNext();
            // Global progress advances here and the base loop advances CurrentProgress, so both
            // reach the AllCount set in WriteBody when the loop visits every entry.
            this.JobInfo.CurrentGlobalProgress++;
        }

        protected override void WriteBody()
        {
            string description = RentaZoResourceManager.Instance.GetString("JobManagement.JobDescription.TMXExporter");
            description = string.Format(description, this.info.Name);
            this.JobInfo.StatusNewPhase(description);
            this.JobInfo.LogInfo(CommonProgressTexts.Start);

            IQuerySession ownSession = null;
            IQueryWindow ownQueryWindow = this.queryWindow;
            // Stays false for a caller-supplied window, and the session then stays null; both
            // values are handed to the iterator.
            bool ownWindow = false;

            if (ownQueryWindow == null)
            {
                // No query window set, create own.
                TMInfo tmInfo = TMOperationsHelper.GetInfoFromEngine(this.info.Guid, this.info.Directory, true);
                (ownSession, ownQueryWindow) = TMOperationsHelper.CreateQueryWindow(tmInfo);
                ownWindow = true;
            }

            // A supplied non-null window always passes this check, so it can only fail when
            // creating an own window gave no window.
            if (ownQueryWindow == null)
            {
                throw new InvalidDataException("Invalid query window.");
            }

            this.JobInfo.MaxGlobalProgress = this.JobInfo.MaxProgress = ownQueryWindow.AllCount;

            using (TMIterator iter = new TMIterator(ownSession, ownQueryWindow, ownWindow))
            {
                this.iterator = iter;
                base.WriteBody();
                this.iterator = null;
            }

            this.JobInfo.LogInfo(CommonProgressTexts.Done);
        }
    }
}
