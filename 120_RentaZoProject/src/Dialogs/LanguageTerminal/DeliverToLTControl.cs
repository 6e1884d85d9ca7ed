/*
 * Groups the Language Terminal delivery choices as checkboxes inside a one-column table docked to
 * fill the control, exposing each checkbox's state as a Deliver property and letting the host hide
 * the return-package row, which also resizes the control.
 */
using RentaZo.Utils.Gui;
using Bridarix.Utils.GUI;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.Project.Dialogs.LanguageTerminal
{
    public class DeliverToLTControl : UserControl
    {
        private IContainer components;
        private CheckBox cbBilinguals;
        private CheckBox cbSourceDocuments;
        private CheckBox cbExportedTranslations;
        private Label lblMessage;
        private TableLayoutPanel tableLayoutPanel1;
        private CheckBox cbReturnPackage;
        /// <summary>
        /// Starts true because the return-package checkbox starts visible; the setter relies on the
        /// two agreeing.
        /// </summary>
        private bool returnPackageOptionVisible = true;

        public DeliverToLTControl()
        {
            InitializeComponent();
            ControlLocalizerBase.ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Hidden from the designer and its serializer, so a hosting form's InitializeComponent
        /// never writes these states; they are set in code at run time.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public bool DeliverBilinguals
        {
            get
            {
                return cbBilinguals.Checked;
            }
            set
            {
                cbBilinguals.Checked = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public bool DeliverExportedTranslations
        {
            get
            {
                return cbExportedTranslations.Checked;
            }
            set
            {
                cbExportedTranslations.Checked = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public bool DeliverReturnPackage
        {
            get
            {
                return cbReturnPackage.Checked;
            }
            set
            {
                cbReturnPackage.Checked = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public bool DeliverSourceDocuments
        {
            get
            {
                return cbSourceDocuments.Checked;
            }
            set
            {
                cbSourceDocuments.Checked = value;
            }
        }

        public bool IsDeliverReturnPackageOptionVisible
        {
            get
            {
                return returnPackageOptionVisible;
            }
            set
            {
                // The early return keeps the height change from being applied twice: two calls
                // with false would otherwise shrink the control by two rows.
                if (returnPackageOptionVisible == value)
                {
                    return;
                }

                returnPackageOptionVisible = value;
                cbReturnPackage.Visible = value;
                // Height moves by the checkbox's height, 17 as laid out in the designer, so the
                // default 160 becomes 143 when hidden and returns to 160 when shown.
                if (value)
                {
                    Height += cbReturnPackage.Height;
                }
                else
                {
                    Height -= cbReturnPackage.Height;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Exported translations starts checked and the others unchecked; the message row is fixed
        /// at 60 pixels and the return-package row at 20.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeliverToLTControl));
            cbBilinguals = new System.Windows.Forms.CheckBox();
            cbSourceDocuments = new System.Windows.Forms.CheckBox();
            cbExportedTranslations = new System.Windows.Forms.CheckBox();
            lblMessage = new System.Windows.Forms.Label();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            cbReturnPackage = new System.Windows.Forms.CheckBox();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            cbBilinguals.Location = new System.Drawing.Point(25, 109);
            cbBilinguals.Margin = new System.Windows.Forms.Padding(25, 3, 3, 3);
            cbBilinguals.Name = "cbBilinguals";
            cbBilinguals.Size = new System.Drawing.Size(426, 17);
            cbBilinguals.TabIndex = 3;
            cbBilinguals.Text = "Bilingual files (*.mqxlz)";
            cbBilinguals.UseVisualStyleBackColor = true;
            cbSourceDocuments.Location = new System.Drawing.Point(25, 86);
            cbSourceDocuments.Margin = new System.Windows.Forms.Padding(25, 3, 3, 3);
            cbSourceDocuments.Name = "cbSourceDocuments";
            cbSourceDocuments.Size = new System.Drawing.Size(426, 17);
            cbSourceDocuments.TabIndex = 2;
            cbSourceDocuments.Text = "Source documents";
            cbSourceDocuments.UseVisualStyleBackColor = true;
            cbExportedTranslations.Checked = true;
            cbExportedTranslations.CheckState = System.Windows.Forms.CheckState.Checked;
            cbExportedTranslations.Location = new System.Drawing.Point(25, 63);
            cbExportedTranslations.Margin = new System.Windows.Forms.Padding(25, 3, 3, 3);
            cbExportedTranslations.Name = "cbExportedTranslations";
            cbExportedTranslations.Size = new System.Drawing.Size(426, 17);
            cbExportedTranslations.TabIndex = 1;
            cbExportedTranslations.Text = "Exported translations";
            cbExportedTranslations.UseVisualStyleBackColor = true;
            lblMessage.AutoSize = true;
            lblMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            lblMessage.Location = new System.Drawing.Point(3, 0);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new System.Drawing.Size(454, 60);
            lblMessage.TabIndex = 0;
            lblMessage.Text = resources.GetString("lblMessage.Text");
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(lblMessage, 0, 0);
            tableLayoutPanel1.Controls.Add(cbBilinguals, 0, 3);
            tableLayoutPanel1.Controls.Add(cbExportedTranslations, 0, 1);
            tableLayoutPanel1.Controls.Add(cbSourceDocuments, 0, 2);
            tableLayoutPanel1.Controls.Add(cbReturnPackage, 0, 4);
            tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 5;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel1.Size = new System.Drawing.Size(460, 160);
            tableLayoutPanel1.TabIndex = 0;
            cbReturnPackage.AutoSize = true;
            cbReturnPackage.Location = new System.Drawing.Point(25, 132);
            cbReturnPackage.Margin = new System.Windows.Forms.Padding(25, 3, 3, 3);
            cbReturnPackage.Name = "cbReturnPackage";
            cbReturnPackage.Size = new System.Drawing.Size(103, 17);
            cbReturnPackage.TabIndex = 4;
            cbReturnPackage.Text = "Return package";
            cbReturnPackage.UseVisualStyleBackColor = true;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "DeliverToLTControl";
            Size = new System.Drawing.Size(460, 160);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
