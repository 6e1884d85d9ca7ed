using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls;

namespace RentaZo.ReferenceDocuments.GUI;

/// <summary>
/// Dialog that asks where and how the selected translation documents are added to a corpus: the corpus (among the
/// writable ones offered), the user name for rows that have none, keywords, whether preview files are kept and
/// whether the documents are removed from the project afterwards.
/// (In no part of the first commit; written from its callers, 120's translations lists and views settings.)
/// </summary>
public class AddTranslationDocToCorpusForm : Form
{
    /// <summary>A corpus offered for selection: its guid and the name shown.</summary>
    public class CorpusInfoItem
    {
        public Guid Guid { get; }
        public string Name { get; }

        public CorpusInfoItem(Guid guid, string name)
        {
            Guid = guid;
            Name = name;
        }

        public override string ToString() => Name;
    }

    private Label lblCorpus;
    private ComboBox cmbCorpus;
    private Label lblDefaultUser;
    private TextBox tbDefaultUser;
    private Label lblKeyWords;
    private TextBox tbKeyWords;
    private CheckBox chkKeepPreviewFiles;
    private CheckBox chkRemoveTranslationDocument;
    private Button btnOK;
    private Button btnCancel;

    public AddTranslationDocToCorpusForm(List<CorpusInfoItem> corpora)
    {
        InitializeComponent();
        ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        foreach (CorpusInfoItem item in corpora)
        {
            cmbCorpus.Items.Add(item);
        }
        if (cmbCorpus.Items.Count > 0)
        {
            cmbCorpus.SelectedIndex = 0;
        }
        btnOK.Enabled = cmbCorpus.SelectedItem != null;
        cmbCorpus.SelectedIndexChanged += (s, e) => btnOK.Enabled = cmbCorpus.SelectedItem != null;
    }

    /// <summary>The guid of the chosen corpus.</summary>
    public Guid SelectedCorpusGuid => (cmbCorpus.SelectedItem as CorpusInfoItem)?.Guid ?? Guid.Empty;

    /// <summary>The user name given to rows that carry none.</summary>
    public string DefaultUserName => tbDefaultUser.Text.Trim();

    /// <summary>The keywords given, separated by commas or semicolons.</summary>
    public List<string> KeyWords => tbKeyWords.Text.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
        .Select(k => k.Trim()).Where(k => k.Length > 0).ToList();

    public bool KeepPreviewFiles => chkKeepPreviewFiles.Checked;

    /// <summary>Whether the documents are removed from the project once they are added.</summary>
    public bool RemoveTranslationDocument => chkRemoveTranslationDocument.Enabled && chkRemoveTranslationDocument.Checked;

    /// <summary>Turns off (and clears) the option to remove the documents, for selections that cannot be removed.</summary>
    public void DisableDeleteDocument()
    {
        chkRemoveTranslationDocument.Checked = false;
        chkRemoveTranslationDocument.Enabled = false;
    }

    private void InitializeComponent()
    {
        lblCorpus = new Label();
        cmbCorpus = new ComboBox();
        lblDefaultUser = new Label();
        tbDefaultUser = new TextBox();
        lblKeyWords = new Label();
        tbKeyWords = new TextBox();
        chkKeepPreviewFiles = new CheckBox();
        chkRemoveTranslationDocument = new CheckBox();
        btnOK = new Button();
        btnCancel = new Button();
        SuspendLayout();
        lblCorpus.AutoSize = true;
        lblCorpus.Location = new System.Drawing.Point(12, 15);
        lblCorpus.Name = "lblCorpus";
        lblCorpus.Text = "Corpus:";
        cmbCorpus.DropDownStyle = ComboBoxStyle.DropDownList;
        cmbCorpus.Location = new System.Drawing.Point(130, 12);
        cmbCorpus.Name = "cmbCorpus";
        cmbCorpus.Size = new System.Drawing.Size(250, 21);
        lblDefaultUser.AutoSize = true;
        lblDefaultUser.Location = new System.Drawing.Point(12, 45);
        lblDefaultUser.Name = "lblDefaultUser";
        lblDefaultUser.Text = "Default user:";
        tbDefaultUser.Location = new System.Drawing.Point(130, 42);
        tbDefaultUser.Name = "tbDefaultUser";
        tbDefaultUser.Size = new System.Drawing.Size(250, 20);
        lblKeyWords.AutoSize = true;
        lblKeyWords.Location = new System.Drawing.Point(12, 75);
        lblKeyWords.Name = "lblKeyWords";
        lblKeyWords.Text = "Keywords:";
        tbKeyWords.Location = new System.Drawing.Point(130, 72);
        tbKeyWords.Name = "tbKeyWords";
        tbKeyWords.Size = new System.Drawing.Size(250, 20);
        chkKeepPreviewFiles.AutoSize = true;
        chkKeepPreviewFiles.Location = new System.Drawing.Point(15, 105);
        chkKeepPreviewFiles.Name = "chkKeepPreviewFiles";
        chkKeepPreviewFiles.Text = "Keep preview files";
        chkRemoveTranslationDocument.AutoSize = true;
        chkRemoveTranslationDocument.Location = new System.Drawing.Point(15, 130);
        chkRemoveTranslationDocument.Name = "chkRemoveTranslationDocument";
        chkRemoveTranslationDocument.Text = "Remove the documents from the project";
        btnOK.DialogResult = DialogResult.OK;
        btnOK.Location = new System.Drawing.Point(224, 165);
        btnOK.Name = "btnOK";
        btnOK.Size = new System.Drawing.Size(75, 23);
        btnOK.Text = "OK";
        btnCancel.DialogResult = DialogResult.Cancel;
        btnCancel.Location = new System.Drawing.Point(305, 165);
        btnCancel.Name = "btnCancel";
        btnCancel.Size = new System.Drawing.Size(75, 23);
        btnCancel.Text = "Cancel";
        AcceptButton = btnOK;
        CancelButton = btnCancel;
        ClientSize = new System.Drawing.Size(392, 200);
        Controls.AddRange(new Control[] { lblCorpus, cmbCorpus, lblDefaultUser, tbDefaultUser, lblKeyWords, tbKeyWords, chkKeepPreviewFiles, chkRemoveTranslationDocument, btnOK, btnCancel });
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "AddTranslationDocToCorpusForm";
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = "Add to corpus";
        ResumeLayout(false);
        PerformLayout();
    }
}
