// The dialog that adds or edits one punctuation mark of a language on the QA settings page (in no part of the
// first commit): written from QAConfigPage's calls (a new mark, or an existing one to edit; PunctMark is the
// result when the dialog returns OK).
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Languages;

namespace RentaZo.QA
{
    public class QAPunctuationMarksForm : Form
    {
        private readonly TextBox tbMark = new TextBox { MaxLength = 1, Width = 40 };
        private readonly ComboBox cbMarkType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
        private readonly ComboBox cbSpaceBefore = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
        private readonly ComboBox cbSpaceAfter = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };
        private readonly Button btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
        private readonly Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        public QAPunctuationMarksForm()
            : this(new QAPunctuationMark(' ', PunctuationMarkTypes.Period, SpaceUsage.NoRestriction, SpaceUsage.NoRestriction))
        {
            tbMark.Text = "";
        }

        public QAPunctuationMarksForm(QAPunctuationMark mark)
        {
            Text = "Punctuation mark";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(240, 200);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            cbMarkType.Items.AddRange(Enum.GetValues(typeof(PunctuationMarkTypes)).Cast<object>().ToArray());
            foreach (ComboBox space in new[] { cbSpaceBefore, cbSpaceAfter })
            {
                space.Items.AddRange(new object[] { SpaceUsage.RequiredNormal, SpaceUsage.RequiredNonBreaking, SpaceUsage.NoSpaceAllowed, SpaceUsage.NoRestriction });
            }
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            panel.Controls.AddRange(new Control[] { tbMark, cbMarkType, cbSpaceBefore, cbSpaceAfter, btnOK, btnCancel });
            Controls.Add(panel);

            tbMark.Text = mark.Mark.ToString();
            cbMarkType.SelectedItem = mark.MarkType;
            cbSpaceBefore.SelectedItem = mark.SpaceBefore;
            cbSpaceAfter.SelectedItem = mark.SpaceAfter;
            btnOK.Click += (s, e) =>
            {
                // No mark typed: the dialog stays open.
                if (tbMark.Text.Length != 1)
                {
                    DialogResult = DialogResult.None;
                }
            };
        }

        /// <summary>
        /// The mark as the dialog shows it.
        /// </summary>
        public QAPunctuationMark PunctMark
        {
            get
            {
                return new QAPunctuationMark(tbMark.Text.Length > 0 ? tbMark.Text[0] : ' ',
                    cbMarkType.SelectedItem is PunctuationMarkTypes type ? type : PunctuationMarkTypes.Period,
                    cbSpaceBefore.SelectedItem is SpaceUsage before ? before : SpaceUsage.NoRestriction,
                    cbSpaceAfter.SelectedItem is SpaceUsage after ? after : SpaceUsage.NoRestriction);
            }
        }
    }
}
