/*
 * Queues translation memory entries that were confirmed elsewhere and writes them to the primary
 * TM on one background thread, in the order they were queued. Callers enqueue with
 * DelayedConfirmItem, which adds to a shared list under a lock and sets a manual-reset event. The
 * worker thread takes items from the front under the same lock, sleeps on the event when the list
 * is empty, and stops once Shutdown has raised the quit counter. Failures from each write become
 * warning boxes shown through the UI thread, or are passed to the application exception handler,
 * so one failing entry does not stop the thread.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;

using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common;
using RentaZo.Controls;
using System.Runtime.Serialization;
using RentaZo.Security;
using MessageBoxEx = RentaZo.Controls.MessageBoxEx;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Translation
{
	/// <summary>
    /// Adds confirmed entries to the TM on a background thread, one at a time.
	/// </summary>
    internal class DelayedTMConfirmer
	{
        /// <summary>
        /// Stays null, and so does Instance, until Hello has run once; later Hello calls reuse the
        /// same object and its thread.
        /// </summary>
        static DelayedTMConfirmer instance = null;

        public static DelayedTMConfirmer Instance
        {
            get { return instance; }
        }

        public static void Hello()
        {
            if (instance == null)
                instance = new DelayedTMConfirmer();
        }

        /// <summary>
        /// Started by the constructor; as a background thread it does not keep the process alive,
        /// so entries still queued at exit are not written.
        /// </summary>
        Thread thread;

        /// <summary>
        /// Manual-reset: it stays signalled until the worker resets it, so a Set made while the
        /// worker is busy writing is not lost.
        /// </summary>
        ManualResetEvent actionEvent = new ManualResetEvent(false);

        /// <summary>
        /// First-in, first-out queue shared by callers and the worker; every access goes through a
        /// lock on this list.
        /// </summary>
        List<DelayedTMConfirmItem> items = new List<DelayedTMConfirmItem>();

        /// <summary>
        /// Above zero means stop; it is read through Interlocked so the worker sees the write made
        /// by Shutdown on another thread.
        /// </summary>
        int quitSignal = 0;

        private DelayedTMConfirmer()
        {
            this.thread = new Thread(new ThreadStart(threadMethod));
            this.thread.Name = "Delayed TM confirmer";
            this.thread.IsBackground = true;
            this.thread.Start();
        }

        public void DelayedConfirmItem(DelayedTMConfirmItem item)
        {
            lock (this.items)
            {
                items.Add(item);
                // The worker waits on this event only after finding the list empty, so setting it
                // wakes the worker for this item.
                this.actionEvent.Set();
            }
        }

        /// <summary>
        /// Does not wait for the thread: a write in progress finishes, then the worker exits
        /// without taking further items, so anything still queued is not written.
        /// </summary>
        public void Shutdown()
        {
            Interlocked.Increment(ref this.quitSignal);
            this.actionEvent.Set();
        }

        private void threadMethod()
        {
            while (true)
            {
                DelayedTMConfirmItem item = null;
                lock (items)
                {
                    if (items.Count > 0)
                    {
                        item = items[0];
                        items.RemoveAt(0);
                    }
                }

                // Checked after taking an item, so once Shutdown has run, the item just taken is
                // discarded rather than written; Interlocked.Add with zero only reads the counter.
                if (Interlocked.Add(ref this.quitSignal, 0) > 0)
                    break;

                if (item != null)
                {
                    this.doOneItem(item);
                    // Reset comes before the next look at the list, so an item queued during the
                    // write is still found on the next pass, and an item queued after this Reset
                    // sets the event again.
                    this.actionEvent.Reset();
                }
                else
                {
                    // Blocks until DelayedConfirmItem or Shutdown sets the event; the quit check
                    // right after lets Shutdown end the loop without another pass.
                    this.actionEvent.WaitOne();
                    if (Interlocked.Add(ref this.quitSignal, 0) > 0)
                        break;
                }
            }
        }

        /// <summary>
        /// Passes every field of the item to AddEntryToPrimary and catches all exceptions, so no
        /// failure escapes to threadMethod and ends the worker thread. Each warning joins a reason
        /// text and a second resource text with a blank line.
        /// </summary>
        private void doOneItem(DelayedTMConfirmItem item)
        {
            try
            {
                item.TranslationMemoryManager.AddEntryToPrimary(item.Source, item.Target,
                    item.PrecedingSource, item.FollowingSource,
                    item.ContextID, item.TrgLangCode,
                    item.DocumentName, item.SourceIsOriginal, item.Role);
            }
            catch (TMReadOnlyException)
            {
                string msg = RentaZoResourceManager.Instance.GetString("TranslationControl.ConfirmSegment.TMReadOnly");
                string what = RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.DelayedConfirmSegment.Text");
                msg += "\r\n\r\n" + what;
                MessageBoxEx.ShowFromUIThread(msg, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (TMExclusionException)
            {
                string msg = RentaZoResourceManager.Instance.GetString("TranslationControl.ConfirmSegment.TMExclusion");
                string what = RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.DelayedConfirmSegment.Text");
                msg += "\r\n\r\n" + what;
                MessageBoxEx.ShowFromUIThread(msg, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (NotAuthenticatedSecurityException ex)
            {
                // Uses the exception's own message instead of a resource text.
                string msg = ex.Message;             
                string what = RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.DelayedConfirmSegment.Text");
                msg += "\r\n\r\n" + what + "\r\n\r\n";
                MessageBoxEx.ShowFromUIThread(msg, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                // Code 50 gets its own warning text; every other exception is wrapped with the
                // general message and passed to the application exception handler instead of a
                // message box.
                if(ex is TMException && (ex as TMException).Code == 50)
                {
                    string msg = RentaZoResourceManager.Instance.GetString("TranslationControl.ConfirmSegment.TMIsAlreadyInUse");
                    string what = RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.DelayedConfirmSegment.Text");
                    msg += "\r\n\r\n" + what;
                    MessageBoxEx.ShowFromUIThread(msg, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    string msg = RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.DelayedConfirmSegment.GeneralMessage");
                    string what = RentaZoResourceManager.Instance.GetString("Translation.TranslationControl.DelayedConfirmSegment.Text");
                    msg += "\r\n\r\n" + what + "\r\n\r\n";
                    Common.Application.RentazoAppException appEx = new Common.Application.RentazoAppException(msg, ex);
                    Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(appEx, true);
                }
            }
        }

        /// <summary>
        /// Shows a warning box owned by a 1x1 form set to TopMost, so the box opens above other
        /// windows; the cursor is made visible first, and the form is disposed once the box is
        /// closed.
        /// </summary>
        private static void showTopmostWarning(string message)
        {
            MouseCursor.Show();

            using (Form form = new Form())
            {
                form.Size = new Size(1, 1);
                form.StartPosition = FormStartPosition.Manual;
                Rectangle screen = SystemInformation.VirtualScreen;
                form.Location = new Point(screen.Bottom + 10, screen.Right + 10);
                form.Show();
                form.Focus();
                form.BringToFront();
                form.TopMost = true;
                form.ShowInTaskbar = false;
                MessageBox.Show(form, message,
                    AppDefines.AppName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
            }
        }
    }

    /// <summary>
    /// Holds the full argument set for one AddEntryToPrimary call, captured when the entry is
    /// queued and only read afterwards by the worker thread.
    /// </summary>
    internal class DelayedTMConfirmItem
	{
		public readonly IProjectTMManager TranslationMemoryManager;
		public readonly RentaZo.CoreStructures.Segment Source;
		public readonly RentaZo.CoreStructures.Segment Target;		
		public readonly RentaZo.CoreStructures.Segment PrecedingSource;
		public readonly RentaZo.CoreStructures.Segment FollowingSource;
		public readonly string ContextID;
		public readonly string DocumentName;
		public readonly string TrgLangCode;
        public readonly bool SourceIsOriginal;
        /// <summary>
        /// With OptionalField, serialized data that lacks Role can still be deserialized; Role then
        /// keeps its default value.
        /// </summary>
        [OptionalField]
        public readonly Roles Role;

		public DelayedTMConfirmItem(IProjectTMManager tmManager,
			Segment source, Segment target,
			Segment segPre, Segment segPost,
			string contextID, string documentName, string trgLangCode, bool sourceIsOriginal, Roles role)
		{
			this.TranslationMemoryManager = tmManager;
			this.Source             = source;
			this.Target             = target;			
			this.PrecedingSource    = segPre;
			this.FollowingSource    = segPost;
			this.ContextID          = contextID;
			this.DocumentName       = documentName;
			this.TrgLangCode        = trgLangCode;
            this.SourceIsOriginal   = sourceIsOriginal;
            this.Role               = role;
        }
    }
}
