using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Application.GlobalSettings;
using RentaZo.Controls.ResFx;
using RentaZo.TranslationMemory.Common;
using Language = RentaZo.Languages.Language;

namespace RentaZo.TranslationMemory
{
	/// <summary>
	/// Creates a translation memory (empty or as a copy of another) or shows and edits its properties (held by no
	/// part; written from its callers, 136's TMResourceControl and 120's package import). OK hands the dialog to the
	/// commit delegate, which creates or updates the TM; the dialog closes only when the delegate returns true.
	/// </summary>
	public class TMCreateForm : Form
	{
		public delegate bool CommitDelegateForNew(TMCreateForm dlg);
		public delegate bool CommitDelegateForUpdate(TMCreateForm dlg, TMGlobalInfo updatableGlobalInfo);

		public CommitDelegateForNew HandleCommitForNew;
		public CommitDelegateForUpdate HandleCommitForUpdate;
		/// <summary>The TM whose properties are shown; passed to HandleCommitForUpdate.</summary>
		public TMGlobalInfo UpdatableGlobalInfo;
		/// <summary>False: a local TM's folder follows its name under TMPath (the TM folder setting unless set).</summary>
		public bool isPathSet;
		public readonly Button bOK;

		private readonly TMCreateFormType formType;
		private readonly TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 3, AutoScroll = true };
		private readonly ResourceLocationControl resourceLocationControl = new ResourceLocationControl { Name = "resourceLocationControl" };
		private readonly TextBox textName = new TextBox(), textDirectory = new TextBox { ReadOnly = true }, textProjectID = new TextBox(),
			textClientID = new TextBox(), textDomain = new TextBox(), textSubject = new TextBox(), textDescription = new TextBox(),
			textAuthor = new TextBox(), textEntryNumber = new TextBox { ReadOnly = true };
		private readonly ComboBox cbSource = combo("cbSource"), cbTarget = combo("cbTarget");
		private readonly CheckBox cbMultipleTranslations = check("cbMultipleTranslations", "Allow &multiple translations"),
			cbContext = check("cbContext", "Store conte&xt"), cbIceSpice = check("cbIceSpice", "Double conte&xt"),
			cbReverseLookup = check("cbReverseLookup", "Allow &reverse lookup"), cbReadOnly = check("cbReadOnly", "Read-&only"),
			cbStoreDocumentName = check("cbStoreDocumentName", "Store &document name"), cbStoreFullPath = check("cbStoreFullPath", "Store &full path"),
			cbIsNGTM = check("cbIsNGTM", "&New engine");
		private readonly Button btnSelectPath = new Button { Name = "btnSelectPath", Text = "...", Width = 24 };
		private readonly Label labelPath, labelEntries;
		private bool localMode;
		private string tmPath = AppPreferences.Instance.TMPath;
		private TMEngineType tmEngineType;

		public TMCreateForm(TMCreateFormType formType, bool localMode)
		{
			this.formType = formType;
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130));
			table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
			addRow(table, "Location", resourceLocationControl);
			addRow(table, "&Name", textName);
			labelPath = addRow(table, "&Path", textDirectory);
			table.Controls.Add(btnSelectPath, 2, table.RowCount - 1);
			labelEntries = addRow(table, "Entries", textEntryNumber);
			addRow(table, "&Source language", cbSource);
			addRow(table, "&Target language", cbTarget);
			addRow(table, "P&roject", textProjectID);
			addRow(table, "Clien&t", textClientID);
			addRow(table, "&Domain", textDomain);
			addRow(table, "S&ubject", textSubject);
			addRow(table, "D&escription", textDescription);
			addRow(table, "&Author", textAuthor);
			FlowLayoutPanel options = new FlowLayoutPanel { AutoSize = true, Dock = DockStyle.Fill };
			options.Controls.AddRange(new Control[] { cbIsNGTM, cbMultipleTranslations, cbContext, cbIceSpice, cbReverseLookup, cbStoreDocumentName, cbStoreFullPath, cbReadOnly });
			table.Controls.Add(options, 0, table.RowCount++);
			table.SetColumnSpan(options, 3);
			bOK = DialogButtons.Add(this, table);
			bOK.DialogResult = DialogResult.None;
			bOK.Click += bOK_Click;
			Name = "TMCreateForm";
			Text = formType == TMCreateFormType.Properties ? "Translation memory properties" : "New translation memory";
			ClientSize = new System.Drawing.Size(560, 520);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
			textName.TextChanged += (s, e) => updateControlStates();
			cbSource.SelectedIndexChanged += (s, e) => updateControlStates();
			cbTarget.SelectedIndexChanged += (s, e) => updateControlStates();
			cbIsNGTM.CheckedChanged += (s, e) => tmEngineType = cbIsNGTM.Checked ? TMEngineType.NGTMEngine : TMEngineType.OldTMEngine;
			btnSelectPath.Click += btnSelectPath_Click;
			resourceLocationControl.OnLocationChanged += (s, e) => LocalMode = string.IsNullOrEmpty(resourceLocationControl.ServerUrl);
			resourceLocationControl.SetIsModifying(formType == TMCreateFormType.Properties);
			labelEntries.Visible = textEntryNumber.Visible = false;
			TMEngineType = TMEngineType.NGTMEngine;
			LocalMode = localMode;
		}

		/// <summary>Starts from an existing TM's settings (a copy of it, or its properties).</summary>
		public TMCreateForm(TMGlobalInfo info, string[] sourceLanguages, string[] targetLanguages, TMCreateFormType formType, bool localMode)
			: this(formType, localMode)
		{
			SourceLanguages = sourceLanguages;
			TargetLanguages = targetLanguages;
			LanguagePair = info.LanguagePair;
			TMName = info.Name;
			Directory = info.Directory;
			DefaultDomain = info.DefaultDomain;
			DefaultSubject = info.DefaultSubject;
			Description = info.Description;
			AuthorInfo = info.AuthorInfo;
			ClientID = info.ClientID;
			ProjectID = info.ProjectID;
			AllowMultipleTranslations = info.AllowMultipleTranslations;
			SetContext(info.UseContext, info.IceSpice);
			AllowReverseLookup = info.AllowReverseLookup;
			ReadOnly = info.ReadOnly;
			StoreDocumentName = info.StoreDocumentName;
			StoreFullPath = info.StoreFullPath;
			TMEngineType = info.TMEngineType;
			if (formType == TMCreateFormType.Properties)
			{
				EntryNumber = info.EntryNumber;
			}
		}

		public string ServerUrl
		{
			get { return resourceLocationControl.ServerUrl; }
			set { resourceLocationControl.ServerUrl = value; }
		}

		public bool UserCanChangeLocationSelection
		{
			set { resourceLocationControl.UserCanChangeSelection = value; }
		}

		public bool LocalMode
		{
			get { return localMode; }
			set
			{
				localMode = value;
				labelPath.Visible = textDirectory.Visible = btnSelectPath.Visible = value;
				updateControlStates();
			}
		}

		public string[] SourceLanguages
		{
			set { fillLanguages(cbSource, value); }
		}

		public string[] TargetLanguages
		{
			set { fillLanguages(cbTarget, value); }
		}

		public LanguagePair LanguagePair
		{
			get { return new LanguagePair((cbSource.SelectedItem as Language)?.LangCode, (cbTarget.SelectedItem as Language)?.LangCode); }
			set
			{
				selectLanguage(cbSource, value?.Source);
				selectLanguage(cbTarget, value?.Target);
			}
		}

		public bool LanguagesFixed
		{
			set { cbSource.Enabled = cbTarget.Enabled = !value; }
		}

		public string TMName
		{
			get { return textName.Text.Trim(); }
			set { textName.Text = value; }
		}

		public string Directory
		{
			get { return textDirectory.Text; }
			set { textDirectory.Text = value; }
		}

		/// <summary>The folder under which a new local TM's folder is made.</summary>
		public string TMPath
		{
			set { tmPath = value; }
		}

		public string DefaultDomain { get { return textDomain.Text; } set { textDomain.Text = value; } }
		public string DefaultSubject { get { return textSubject.Text; } set { textSubject.Text = value; } }
		public string Description { get { return textDescription.Text; } set { textDescription.Text = value; } }
		public string AuthorInfo { get { return textAuthor.Text; } set { textAuthor.Text = value; } }
		public string ClientID { get { return textClientID.Text; } set { textClientID.Text = value; } }
		public string ProjectID { get { return textProjectID.Text; } set { textProjectID.Text = value; } }
		public bool AllowMultipleTranslations { get { return cbMultipleTranslations.Checked; } set { cbMultipleTranslations.Checked = value; } }
		public bool UseContext => cbContext.Checked;
		public bool IceSpiceContext => cbIceSpice.Checked;
		public bool AllowReverseLookup { get { return cbReverseLookup.Checked; } set { cbReverseLookup.Checked = value; } }
		public bool ReadOnly { get { return cbReadOnly.Checked; } set { cbReadOnly.Checked = value; } }
		public bool StoreDocumentName { get { return cbStoreDocumentName.Checked; } set { cbStoreDocumentName.Checked = value; } }
		public bool StoreFullPath { get { return cbStoreFullPath.Checked; } set { cbStoreFullPath.Checked = value; } }

		public int EntryNumber
		{
			set
			{
				textEntryNumber.Text = value.ToString();
				labelEntries.Visible = textEntryNumber.Visible = true;
			}
		}

		public TMEngineType TMEngineType
		{
			get { return tmEngineType; }
			set
			{
				cbIsNGTM.Checked = value == TMEngineType.NGTMEngine;
				tmEngineType = value;
			}
		}

		/// <summary>The custom-field scheme the TM is made or kept with; the dialog passes it through.</summary>
		public TMMetaScheme MetaScheme { get; set; }

		/// <summary>The dialog has no scheme editor: the scheme its caller sets is never changed here.</summary>
		public bool MetaSchemeChanged => false;

		public void SetContext(bool useContext, bool iceSpice)
		{
			cbContext.Checked = useContext;
			cbIceSpice.Checked = iceSpice;
		}

		/// <summary>The engine of an existing TM is not changed here.</summary>
		public void DisableCBIsNGTM()
		{
			cbIsNGTM.Enabled = false;
		}

		public void HighlightName()
		{
			textName.SelectAll();
			textName.Focus();
		}

		/// <summary>Shows the dialog; with isModifyOnly the TM's location, folder, languages and engine stay as they are.</summary>
		public DialogResult ShowDialog(bool isModifyOnly)
		{
			if (isModifyOnly)
			{
				resourceLocationControl.SetIsModifying(true);
				btnSelectPath.Enabled = cbIsNGTM.Enabled = false;
				LanguagesFixed = true;
			}
			return ShowDialog();
		}

		/// <summary>Shows the TM's properties with nothing to change.</summary>
		public DialogResult ShowDialogReadonly()
		{
			foreach (Control c in table.Controls)
			{
				if (c is TextBox)
				{
					((TextBox)c).ReadOnly = true;
				}
				else if (!(c is Label))
				{
					c.Enabled = false;
				}
			}
			bOK.Enabled = false;
			return ShowDialog();
		}

		private void updateControlStates()
		{
			// A new local TM's folder is its name under TMPath until a folder is chosen.
			if (localMode && !isPathSet && formType != TMCreateFormType.Properties)
			{
				textDirectory.Text = string.IsNullOrEmpty(tmPath) ? "" : Path.Combine(tmPath, TMName);
			}
			bOK.Enabled = TMName.Length > 0 && !TMName.HasInvalidCharsOrReservedNames() && cbSource.SelectedItem != null && cbTarget.SelectedItem != null
				&& (!localMode || textDirectory.Text.Length > 0);
		}

		private void btnSelectPath_Click(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dlg = new FolderBrowserDialog { SelectedPath = tmPath })
			{
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					tmPath = dlg.SelectedPath;
					isPathSet = false;
					updateControlStates();
				}
			}
		}

		private void bOK_Click(object sender, EventArgs e)
		{
			// A new local TM needs a folder that does not exist yet.
			if (localMode && formType != TMCreateFormType.Properties && System.IO.Directory.Exists(Directory))
			{
				MessageBox.Show(this, string.Format(RentaZoResourceManager.Instance.GetString("TranslationMemory.TMAlreadyExists.Text"), TMName), AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				HighlightName();
				return;
			}
			bool committed = formType == TMCreateFormType.Properties
				? HandleCommitForUpdate == null || HandleCommitForUpdate(this, UpdatableGlobalInfo)
				: HandleCommitForNew == null || HandleCommitForNew(this);
			if (committed)
			{
				DialogResult = DialogResult.OK;
			}
		}

		private static void fillLanguages(ComboBox cb, string[] langCodes)
		{
			cb.Items.Clear();
			cb.Items.AddRange(langCodes.Select(code => new Language(code)).OrderBy(l => l.DisplayName, StringComparer.CurrentCulture).ToArray());
		}

		private static void selectLanguage(ComboBox cb, Language lang)
		{
			cb.SelectedItem = lang == null ? null : cb.Items.Cast<Language>().FirstOrDefault(l => l.LangCode == lang.LangCode);
			if (lang != null && cb.SelectedItem == null)
			{
				cb.SelectedIndex = cb.Items.Add(lang);
			}
		}

		private static Label addRow(TableLayoutPanel table, string label, Control control)
		{
			Label lbl = new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left };
			control.Dock = DockStyle.Fill;
			table.Controls.Add(lbl, 0, table.RowCount);
			table.Controls.Add(control, 1, table.RowCount++);
			return lbl;
		}

		private static ComboBox combo(string name)
		{
			return new ComboBox { Name = name, DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "DisplayName" };
		}

		private static CheckBox check(string name, string text)
		{
			return new CheckBox { Name = name, Text = text, AutoSize = true };
		}
	}
}
