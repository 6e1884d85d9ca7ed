/*
 * Asks the user whether Language Terminal data for the chosen documents should be kept or removed
 * when they are deleted or reimported. The mode given to the constructor decides which info label,
 * radio button pair and OK button are shown, and which window caption is used. The four radio
 * buttons do not check themselves, so their Click handlers check the clicked one and clear the
 * other three. A shared CheckedChanged handler enables the OK button once a choice exists. The
 * caller reads KeepDataOnLT after the dialog closes.
 */
using Bridarix.Utils;
using RentaZo.Common;
using DesignHelper = RentaZo.Common.DesignHelper;
using RentaZo.Controls;
using RentaZo.Project.ServerProject;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.Project.ServerProject
{
    public partial class ConfirmDeleteDocumentOnLTForm : Form
    {
        /// <summary>
        /// Chosen once in the constructor. KeepDataOnLT uses it to decide which radio button it
        /// reads.
        /// </summary>
        private readonly Modes mode;

        public enum Modes
        {
            Delete,
            Reimport
        }

        /// <summary>
        /// Initializes a new instance of the ConfirmDeleteDocumentOnLTForm class.
        /// </summary>
        /// <param name="mode">Determines the controls that are visible and with which text they are initialized.</param>
        public ConfirmDeleteDocumentOnLTForm(Modes mode, IEnumerable<string> documentNames)
        {
            InitializeComponent();
            // In the designer this returns before localization and mode setup, so the mode field
            // keeps its default value of Delete.
            if (DesignHelper.IsDesigning()) return;

            // Must run before the string.Format below, because the format uses whatever question
            // text is set here as its template.
            ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

            this.mode = mode;

            lblDeleteInfo.Visible = mode == Modes.Delete;
            lblReimportInfo.Visible = mode == Modes.Reimport;

            rbDeleteKeep.Visible = mode == Modes.Delete;
            rbReimportKeep.Visible = mode == Modes.Reimport;
            rbDeleteRemove.Visible = mode == Modes.Delete;
            rbReimportRemove.Visible = mode == Modes.Reimport;

            btnDelete.Visible = mode == Modes.Delete;
            btnReimport.Visible = mode == Modes.Reimport;

            // The default branch is reached only by an integer cast to Modes that is not a defined
            // member.
            switch(mode)
            {
                case Modes.Delete:
                    Text = RentaZoResourceManager.Instance.GetString("ConfirmDeleteDocumentOnLTForm.Caption.Delete");
                    break;
                case Modes.Reimport:
                    Text = RentaZoResourceManager.Instance.GetString("ConfirmDeleteDocumentOnLTForm.Caption.Reimport");
                    break;
                default:
                    throw new Exception("Unexpected case.");
            }

            // Fills the count into the question template. For six names, "{0} documents" becomes
            // "6 documents".
            lblQuestion.Text = string.Format(lblQuestion.Text, documentNames.Count());

            // Lists at most four names, one per line, and adds a line with "..." when there are
            // more. Six names give four lines plus "..."; exactly four names give no ellipsis.
            lblDocuments.Text = string.Format("{0}{1}", string.Join(Environment.NewLine, documentNames.Take(4)), documentNames.Count() > 4 ? Environment.NewLine + "..." : string.Empty);
        }

        /// <summary>
        /// Reads the Keep button of the active mode, so it is false when Remove was chosen or
        /// nothing was chosen. The OK buttons stay disabled until a choice exists, so an OK result
        /// implies one of them is checked.
        /// </summary>
        public bool KeepDataOnLT
        {
            get
            {
                switch(mode)
                {
                    case Modes.Delete:
                        return rbDeleteKeep.Checked;
                    case Modes.Reimport:
                        return rbReimportKeep.Checked;
                    default:
                        throw new Exception("Unexpected case.");
                }
            }
        }

        /// <summary>
        /// Shared by all four radio buttons. The hidden pair is never checked, so only the visible
        /// OK button can become enabled.
        /// </summary>
        private void rbKeepOrRemove_CheckedChanged(object sender, EventArgs e)
        {
            btnDelete.Enabled = rbDeleteKeep.Checked || rbDeleteRemove.Checked;
            btnReimport.Enabled = rbReimportKeep.Checked || rbReimportRemove.Checked;
        }

        /// <summary>
        /// AutoCheck is off, so this handler checks the button itself and clears all others,
        /// including the hidden pair. This keeps at most one of the four checked. Each change
        /// raises CheckedChanged.
        /// </summary>
        private void rbDeleteKeep_Click(object sender, EventArgs e)
        {
            if (!rbDeleteKeep.Checked)
            {
                rbDeleteKeep.Checked = true;
                rbDeleteRemove.Checked = rbReimportKeep.Checked = rbReimportRemove.Checked = false;
            }
        }

        private void rbDeleteRemove_Click(object sender, EventArgs e)
        {
            if (!rbDeleteRemove.Checked)
            {
                rbDeleteRemove.Checked = true;
                rbDeleteKeep.Checked = rbReimportKeep.Checked = rbReimportRemove.Checked = false;
            }
        }

        private void rbReimportKeep_Click(object sender, EventArgs e)
        {
            if (!rbReimportKeep.Checked)
            {
                rbReimportKeep.Checked = true;
                rbDeleteKeep.Checked = rbDeleteRemove.Checked = rbReimportRemove.Checked = false;
            }
        }

        private void rbReimportRemove_Click(object sender, EventArgs e)
        {
            if (!rbReimportRemove.Checked)
            {
                rbReimportRemove.Checked = true;
                rbDeleteKeep.Checked = rbDeleteRemove.Checked = rbReimportKeep.Checked = false;
            }
        }
    }
}
