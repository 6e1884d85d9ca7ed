/*
 * Shows a dialog in which the user checks which reference documents to import into a corpus,
 * listed in a document manipulator control set to import mode. The control's
 * CheckedItemsCountChanged event keeps the Import button's caption and enabled state in step with
 * the number of checked rows. On Import, the checked wrappers go to one of two jobs, chosen by
 * whether the corpus is local. The local job receives the wrappers themselves and the other job
 * receives only their file names. The form then closes and, on closing, detaches from the
 * control's event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.GUI.Transport;
using RentaZo.ReferenceDocuments.Transport;

namespace RentaZo.ReferenceDocuments.GUI;

public class CorpusImportForm : Form
{
    private CorpusInfo corpusInfo;
    /// <summary>
    /// Used as a composite format string that receives the checked-row count each time that count
    /// changes.
    /// </summary>
    private string importString = RentaZoResourceManager.Instance.GetString("CorpusImportForm.btnImport.Text");

    /// <summary>
    /// Set by the caller; only the three values tested in BtnHelp_Click open a help page, and any
    /// other value, null included, makes Help do nothing.
    /// </summary>
    public string ShownFrom;

    private IContainer components;
    private DocumentManipulatorControl corpusManipulatorControl;
    private Button btnImport;
    private Button btnCancel;
    private Button btnHelp;
    private Panel panel1;
    private Label lbTitle;

    public CorpusImportForm(CorpusInfo corpusInfo, List<RefDocInfoWrapper> refDocInfos)
    {
        // Must be created before InitializeComponent, which configures this control and adds it to
        // panel1 but never constructs it; the reverse order would throw NullReferenceException.
        corpusManipulatorControl = new DocumentManipulatorControl(DocumentManipulatorControlUIMode.Import);
        InitializeComponent();
        ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        this.corpusInfo = corpusInfo;
        // InitializeComponent sets Mode to Default, so Import has to be assigned again after it
        // runs.
        corpusManipulatorControl.Mode = DocumentManipulatorControlUIMode.Import;
        corpusManipulatorControl.Initialize(fetchData: false);
        corpusManipulatorControl.UpdateBindingSource();
        corpusManipulatorControl.Enabled = true;
        corpusManipulatorControl.AddRefDocInfos(refDocInfos);
        // The handler is attached after the rows are added, so it is run once here to set the
        // initial button text and enabled state.
        corpusManipulatorControl.CheckedItemsCountChanged += CorpusManipulatorControl_CheckedItemsCountChanged;
        CorpusManipulatorControl_CheckedItemsCountChanged(this, EventArgs.Empty);
        btnImport.Click += BtnImport_Click;
        btnCancel.Click += BtnCancel_Click;
        btnHelp.Click += BtnHelp_Click;
    }

    private void CorpusManipulatorControl_CheckedItemsCountChanged(object sender, EventArgs e)
    {
        int checkedItemsCount = corpusManipulatorControl.CheckedItemsCount;
        // For example, with three rows checked the count 3 is substituted into importString.
        btnImport.Text = string.Format(importString, checkedItemsCount);
        // Zero checked rows disables the button, so the import handler cannot be reached with an
        // empty selection.
        btnImport.Enabled = checkedItemsCount > 0;
    }

    private void BtnImport_Click(object sender, EventArgs e)
    {
        List<RefDocInfoWrapper> selectedRefDocInfos = corpusManipulatorControl.GetSelectedRefDocInfos();
        // A local corpus takes the full wrappers, while the other job is given a list holding only
        // each wrapper's FileName.
        if (corpusInfo.IsLocal())
        {
            AddReferenceDocInfosToCorpusJob.CreateEndExecuteImporter(this, corpusInfo, selectedRefDocInfos);
        }
        else
        {
            ImportReferenceDocsJob.CreateEndExecuteImporter(this, corpusInfo, selectedRefDocInfos.Select((RefDocInfoWrapper x) => x.FileName).ToList());
        }

        // The form closes as soon as the job call returns, whichever branch ran.
        Close();
    }

    private void BtnCancel_Click(object sender, EventArgs e)
    {
        Close();
    }

    private void BtnHelp_Click(object sender, EventArgs e)
    {
        // An empty anchor means no match, and no help is shown.
        string anchor = "";
        if (ShownFrom == "LocalProject")
        {
            anchor = "Project-home-LiveDocs.html";
        }
        else if (ShownFrom == "ServerProject")
        {
            anchor = "rentaZo-online-project-LiveDocs.html";
        }
        else if (ShownFrom == "ResourceCenter")
        {
            anchor = "Resconsole-LiveDocs.html";
        }

        if (!string.IsNullOrEmpty(anchor))
        {
            HelpHelper.ShowHelp(anchor);
        }
    }

    protected override void OnClosed(EventArgs e)
    {
        // Detaching stops the control from raising updates into a form that has already closed.
        corpusManipulatorControl.CheckedItemsCountChanged -= CorpusManipulatorControl_CheckedItemsCountChanged;
        base.OnClosed(e);
    }

    protected override void OnActivated(EventArgs e)
    {
        base.OnActivated(e);
        corpusManipulatorControl.OnActivated();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        btnImport = new Button();
        btnCancel = new Button();
        btnHelp = new Button();
        panel1 = new Panel();
        lbTitle = new Label();
        panel1.SuspendLayout();
        SuspendLayout();
        corpusManipulatorControl.Dock = DockStyle.Fill;
        corpusManipulatorControl.Location = new Point(0, 0);
        corpusManipulatorControl.Mode = DocumentManipulatorControlUIMode.Default;
        corpusManipulatorControl.Name = "corpusManipulatorControl";
        corpusManipulatorControl.ShowLinks = false;
        corpusManipulatorControl.Size = new Size(755, 431);
        corpusManipulatorControl.TabIndex = 0;
        btnImport.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        btnImport.Location = new Point(530, 466);
        btnImport.Name = "btnImport";
        btnImport.Size = new Size(75, 23);
        btnImport.TabIndex = 0;
        btnImport.Text = "Import";
        btnImport.UseVisualStyleBackColor = true;
        btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        btnCancel.Location = new Point(611, 466);
        btnCancel.Name = "btnCancel";
        btnCancel.Size = new Size(75, 23);
        btnCancel.TabIndex = 1;
        btnCancel.Text = "&Cancel";
        btnCancel.UseVisualStyleBackColor = true;
        btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        btnHelp.Location = new Point(692, 466);
        btnHelp.Name = "btnHelp";
        btnHelp.Size = new Size(75, 23);
        btnHelp.TabIndex = 2;
        btnHelp.Text = "&Help";
        btnHelp.UseVisualStyleBackColor = true;
        panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        panel1.BackColor = Color.Transparent;
        panel1.Controls.Add(corpusManipulatorControl);
        panel1.Location = new Point(12, 29);
        panel1.Name = "panel1";
        panel1.Size = new Size(755, 431);
        panel1.TabIndex = 3;
        lbTitle.AutoSize = true;
        lbTitle.Font = new Font("Microsoft Sans Serif", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
        lbTitle.Location = new Point(10, 11);
        lbTitle.Name = "lbTitle";
        lbTitle.Size = new Size(359, 15);
        lbTitle.TabIndex = 4;
        lbTitle.Text = "Select the corpus documents you want to import and click Import.";
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(777, 495);
        MinimumSize = new Size(600, 300);
        Controls.Add(lbTitle);
        Controls.Add(panel1);
        Controls.Add(btnHelp);
        Controls.Add(btnCancel);
        Controls.Add(btnImport);
        Name = "CorpusImportForm";
        ShowIcon = false;
        panel1.ResumeLayout(false);
        Text = "Import Corpus";
        ResumeLayout(false);
        PerformLayout();
    }
}
