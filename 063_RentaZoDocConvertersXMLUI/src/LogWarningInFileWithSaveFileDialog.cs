/*
 * Shows a save-file dialog for a warning message and writes that message to the file the user
 * picks. LogWarning keeps the message in a field, then asks the UI-thread service to run the
 * dialog on the UI thread; if no service is available, nothing is shown. When the user confirms a
 * file, the dialog's FileOk event calls LogFileSelected, which writes the stored message to that
 * file.
 */
using System.Text;
using Bridarix.Utils;
using System.Windows.Forms;
using RentaZo.Common;
using System.IO;
using System.ComponentModel;

namespace RentaZo.DocConverters.XML.UI
{
    class LogWarningInFileWithSaveFileDialog:ILogWarningInFileWithSaveFileDialog
    {
        /// <summary>
        /// Holds only the most recent message, because each LogWarning call overwrites it before
        /// the dialog is shown.
        /// </summary>
        private string errorlog = "";

        public void LogWarning(string message)
        {
            errorlog = message;
            // get thread's parent form
            IUIThreadInvokeService uiThreadInvokeService = Bridarix.Utils.UIThreadInvokeServiceProxy.Instance;
            if (uiThreadInvokeService == null)
                return;
          
            uiThreadInvokeService.InvokeInMainFormIfNotInUIThread(delegate
            {
                // show the save file dialog
                SaveFileDialog saveFileDialog = new SaveFileDialog();
               
                // The file is written in this handler, so cancelling the dialog writes nothing.
                saveFileDialog.FileOk +=new CancelEventHandler(LogFileSelected);

                saveFileDialog.Filter = RentaZoResourceManager.Instance.GetString("RentaZoXmlReader.LogFiles") + "|*.txt";
                saveFileDialog.DefaultExt = "txt";

                saveFileDialog.ShowDialog(Bridarix.Utils.UIThreadInvokeServiceProxy.Instance.CurrentThreadsParentForm);
            });
        }

        void LogFileSelected(object sender, CancelEventArgs e)
        {
            // write output
            SaveFileDialog dlg = sender as SaveFileDialog;
            if (dlg != null)
            {
                // OpenFile creates or overwrites the chosen file, and the using blocks close the
                // file once the single line is written.
                using (Stream stream = dlg.OpenFile())
                {
                    if (stream != null)
                    {
                        using (StreamWriter sw = new StreamWriter(stream))
                        {
                            sw.WriteLine(this.errorlog);
                        }
                    }
                }
            }
        }
    }
}
