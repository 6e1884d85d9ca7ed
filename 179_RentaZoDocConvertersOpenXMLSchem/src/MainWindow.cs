using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.DocConverters.OpenXML.SchemataCreator
{
    /// <summary>
    /// The schema creator's window (missing from the first commit; written from Program.Main, which runs it, and
    /// SchemataCreator): Create reads every *.xsd of the folder, in name order, and writes OpenXMLSchemata.bin to
    /// the working folder. A folder given on the command line is created at once and the window then closes.
    /// </summary>
    internal class MainWindow : Form
    {
        private readonly TextBox txtFolder = new TextBox { Dock = DockStyle.Top };
        private readonly Button btnCreate = new Button { Dock = DockStyle.Top, Text = "Create" };
        private readonly Label lblResult = new Label { Dock = DockStyle.Fill };
        private readonly bool closeWhenDone;

        public MainWindow()
        {
            Text = "Open XML schemata creator";
            Controls.AddRange(new Control[] { lblResult, btnCreate, txtFolder });
            btnCreate.Click += (s, e) => create();
            var args = Environment.GetCommandLineArgs();
            if (args.Length > 1)
            {
                txtFolder.Text = args[1];
                closeWhenDone = true;
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (closeWhenDone)
            {
                Environment.ExitCode = create() ? 0 : 1;
                Close();
            }
        }

        private bool create()
        {
            var ok = false;
            var file = "";
            try
            {
                if (!Directory.Exists(txtFolder.Text))
                {
                    throw new DirectoryNotFoundException("Schema folder not found: " + txtFolder.Text);
                }

                SchemataCreator.StartNew();
                foreach (var fi in new DirectoryInfo(txtFolder.Text).GetFiles("*.xsd").OrderBy(f => f.Name, StringComparer.Ordinal))
                {
                    file = fi.Name + ": ";
                    SchemataCreator.Instance.ProcessFile(fi);
                }

                file = "";
                SchemataCreator.Instance.SerializeSchemata();
                lblResult.Text = "Written: " + Path.GetFullPath("OpenXMLSchemata.bin");
                ok = true;
            }
            catch (Exception ex)
            {
                lblResult.Text = file + (ex is NotHandledSchemaPartException ? "schema part not handled" : ex.Message);
            }

            Console.WriteLine(lblResult.Text);
            return ok;
        }
    }
}
