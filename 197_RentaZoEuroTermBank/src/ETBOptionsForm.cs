using System;
using System.Windows.Forms;
using RentaZo.EuroTermBank.ETBWebService;

namespace RentaZo.EuroTermBank
{
    /// <summary>
    /// The plug-in's options dialog: the minimum rank a term bank hit needs to be offered (the only setting Settings keeps);
    /// OK stores it. Written from its caller (ETBDirector.ShowOptionsForm); no part holds it.
    /// </summary>
    internal class ETBOptionsForm : Form
    {
        private readonly Settings settings;
        private readonly Service service;
        private readonly NumericUpDown nudMinimumRank = new NumericUpDown { Minimum = 0, Maximum = 100, Left = 160, Top = 12, Width = 60 };

        public ETBOptionsForm(Settings settings, Service service)
        {
            this.settings = settings;
            this.service = service;
            Text = "EuroTermBank";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(240, 80);
            Controls.Add(new Label { Text = "Minimum rank:", Left = 12, Top = 14, Width = 140 });
            nudMinimumRank.Value = Math.Max(nudMinimumRank.Minimum, Math.Min(nudMinimumRank.Maximum, settings.MinimumRank));
            Controls.Add(nudMinimumRank);
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 72, Top = 46, Width = 75 };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 153, Top = 46, Width = 75 };
            ok.Click += (s, e) => { settings.MinimumRank = (int)nudMinimumRank.Value; settings.Save(); };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
