using System;
using System.Windows.Forms;
using RentaZo.TSConfiguration.AutoUpdate;

namespace RentaZo.TSConfiguration
{
    // The program's start (not in the first commit): shows its config page and applies it on closing.
    static class Program
    {
        [STAThread]
        static void Main()
        {
            var page = new TSAutoUpdateConfigPage { Dock = DockStyle.Fill };
            var form = new Form { Text = "Terminal Server configuration", ClientSize = page.Size };
            form.Controls.Add(page);
            form.Load += (s, e) => page.Init();
            form.FormClosing += (s, e) => page.Apply();
            Application.Run(form);
        }
    }
}
