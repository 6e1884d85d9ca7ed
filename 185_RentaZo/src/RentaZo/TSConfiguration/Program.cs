using System;
using System.Windows.Forms;
using RentaZo.TSConfiguration.AutoUpdate;

namespace RentaZo.TSConfiguration
{
    // The program's start (not in the first commit): shows its config page and applies it on closing. A page that
    // refuses its changes (its validation) keeps the window open unless the user drops them, as the settings forms
    // leave a page; errors go to the desktop program's exception handler, as its start installs it.
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            // The handler's message boxes find their owner through this proxy, as the desktop program's start sets it.
            Bridarix.Utils.UIThreadInvokeServiceProxy.Instance = new RentaZo.Controls.UIThreadInvokeServiceWrapper();
            Bridarix.Utils.Application.ExceptionHandler.InitializeInstance(new RentaZo.Controls.Application.ExceptionHandler());
            Application.ThreadException += (s, e) => Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(e.Exception, true);
            var page = new TSAutoUpdateConfigPage { Dock = DockStyle.Fill, Text = "Terminal Server auto-update" };
            var form = new Form { Text = "Terminal Server configuration", ClientSize = page.Size };
            form.Controls.Add(page);
            form.Load += (s, e) => page.Init();
            form.FormClosing += (s, e) =>
            {
                page.Apply();
                e.Cancel = !page.ValidateLeavePage();
            };
            Application.Run(form);
        }
    }
}
