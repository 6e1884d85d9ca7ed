using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.ApplicationFramework;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.GUI
{
	/// <summary>
	/// One language panel of the entry editor (EditTBEntryControl holds two: source and target).
	/// It lists the terms of its language in the entry, takes a new term in its text box, and
	/// edits the case sensitivity, prefix matching and forbidden flag of the selected term.
	/// (In no part of the first commit: written from EditTBEntryControl, its only user.)
	/// </summary>
	public class EditTBEntryAlternativesControl : UserControl
	{
		public enum ViewSizeType
		{
			Mid,
			Large
		}

		/// <summary>
		/// A term was added, removed or edited in this language (termChanged: the term list changed).
		/// </summary>
		public delegate void TBLanguageSectionChangedEventHandler(object sender, string language, bool termChanged);
		public event TBLanguageSectionChangedEventHandler TBLanguageSectionChanged;

		/// <summary>
		/// In multi-select mode a changed property is only reported (keys as TBBatchEditJob reads them,
		/// without the 1/2 suffix that EditTBEntryControl appends).
		/// </summary>
		public event EditTBEntryControl.TBEntriesChangedEventHandler TBLanguageSectionForMultiSelectChanged;

		public delegate void TBBatchToggleCaseClickHandler(object sender);
		public event TBBatchToggleCaseClickHandler TBBatchToggleCaseClicked;

		/// <summary>
		/// Set when the terms of this panel changed since the last save; EditTBEntryControl clears it.
		/// </summary>
		public bool termChanged;

		private TBEntry entry;
		private string language;
		private List<LanguageSettings> langsett;
		private EditMode editMode = EditMode.Admin;
		private ResizeModes resizeMode;
		private ViewSizeType viewSize = ViewSizeType.Mid;
		private bool multiSelect;
		private bool usedInLookUp;
		private bool customPrefixEnabled = true;
		private bool filling;
		private CommandBinding shortcutQuickAddTerm;

		private ListBox lstTerms;
		private TextBox txtTerm;
		private Button btnAdd;
		private Button btnRemove;
		private ComboBox cbCaseSense;
		private ComboBox cbPrefixMatching;
		private CheckBox chkForbidden;
		private LinkLabel lnkToggleCase;

		public EditTBEntryAlternativesControl()
		{
			InitializeComponent();
			ViewSize = viewSize;
			updateControlStates();
		}

		private void InitializeComponent()
		{
			lstTerms = new ListBox();
			txtTerm = new TextBox();
			btnAdd = new Button();
			btnRemove = new Button();
			cbCaseSense = new ComboBox();
			cbPrefixMatching = new ComboBox();
			chkForbidden = new CheckBox();
			lnkToggleCase = new LinkLabel();
			SuspendLayout();

			txtTerm.Location = new System.Drawing.Point(3, 3);
			txtTerm.Size = new System.Drawing.Size(200, 20);
			txtTerm.Name = "txtTerm";
			txtTerm.KeyDown += txtTerm_KeyDown;

			btnAdd.Location = new System.Drawing.Point(208, 2);
			btnAdd.Size = new System.Drawing.Size(40, 22);
			btnAdd.Name = "btnAdd";
			btnAdd.Text = "Add";
			btnAdd.Click += (s, e) => Add();

			btnRemove.Location = new System.Drawing.Point(250, 2);
			btnRemove.Size = new System.Drawing.Size(40, 22);
			btnRemove.Name = "btnRemove";
			btnRemove.Text = "Del";
			btnRemove.Click += btnRemove_Click;

			lstTerms.Location = new System.Drawing.Point(3, 28);
			lstTerms.Size = new System.Drawing.Size(286, 82);
			lstTerms.Name = "lstTerms";
			lstTerms.SelectedIndexChanged += lstTerms_SelectedIndexChanged;

			cbCaseSense.DropDownStyle = ComboBoxStyle.DropDownList;
			cbCaseSense.Location = new System.Drawing.Point(3, 114);
			cbCaseSense.Size = new System.Drawing.Size(140, 21);
			cbCaseSense.Name = "cbCaseSense";
			// One item per value, in value order (SelectedIndex is read as the value; the enum's aliases would add names), as the main meta control fills it.
			cbCaseSense.Items.AddRange(new object[] { RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Strict", null), RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Near", null), RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Insensitive", null) });
			cbCaseSense.SelectedIndexChanged += cbCaseSense_SelectedIndexChanged;

			cbPrefixMatching.DropDownStyle = ComboBoxStyle.DropDownList;
			cbPrefixMatching.Location = new System.Drawing.Point(149, 114);
			cbPrefixMatching.Size = new System.Drawing.Size(140, 21);
			cbPrefixMatching.Name = "cbPrefixMatching";
			cbPrefixMatching.Items.AddRange(new object[] { RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Any", null), RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Half", null), RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Exact", null), RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("TermBase.MetaValue.Custom", null) });
			cbPrefixMatching.SelectedIndexChanged += cbPrefixMatching_SelectedIndexChanged;

			chkForbidden.Location = new System.Drawing.Point(3, 140);
			chkForbidden.Size = new System.Drawing.Size(140, 20);
			chkForbidden.Name = "chkForbidden";
			chkForbidden.Text = "Forbidden";
			chkForbidden.CheckedChanged += chkForbidden_CheckedChanged;

			lnkToggleCase.Location = new System.Drawing.Point(149, 142);
			lnkToggleCase.Size = new System.Drawing.Size(140, 18);
			lnkToggleCase.Name = "lnkToggleCase";
			lnkToggleCase.Text = "Toggle case...";
			lnkToggleCase.LinkClicked += (s, e) => { if (TBBatchToggleCaseClicked != null) TBBatchToggleCaseClicked(this); };

			Controls.AddRange(new Control[] { txtTerm, btnAdd, btnRemove, lstTerms, cbCaseSense, cbPrefixMatching, chkForbidden, lnkToggleCase });
			Name = "EditTBEntryAlternativesControl";
			Size = new System.Drawing.Size(292, 179);
			ResumeLayout(false);
			PerformLayout();
		}

		#region Properties

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public TBEntry Entry
		{
			get { return entry; }
			set
			{
				entry = value;
				termChanged = false;
				fillTerms(null);
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public string Language
		{
			get { return language; }
			set
			{
				language = value;
				fillTerms(null);
			}
		}

		/// <summary>
		/// Language defaults (case sensitivity, prefix matching) for terms added without options.
		/// </summary>
		public List<LanguageSettings> Langsett
		{
			get { return langsett; }
			set { langsett = value; }
		}

		[DefaultValue(EditMode.Admin)]
		public EditMode EditMode
		{
			get { return editMode; }
			set
			{
				editMode = value;
				updateControlStates();
			}
		}

		public ResizeModes ResizeMode
		{
			get { return resizeMode; }
			set
			{
				resizeMode = value;
				AnchorStyles horizontal = value == ResizeModes.FullResize
					? (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)
					: (AnchorStyles.Top | AnchorStyles.Left);
				txtTerm.Anchor = lstTerms.Anchor = horizontal;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public ViewSizeType ViewSize
		{
			get { return viewSize; }
			set
			{
				viewSize = value;
				// The large view shows the term options; the mid view only the terms.
				cbCaseSense.Visible = cbPrefixMatching.Visible = chkForbidden.Visible = lnkToggleCase.Visible =
					value == ViewSizeType.Large;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool MultiSelect
		{
			get { return multiSelect; }
			set
			{
				multiSelect = value;
				updateControlStates();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool UsedInLookUp
		{
			get { return usedInLookUp; }
			set { usedInLookUp = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool CustomPrefixEnabled
		{
			get { return customPrefixEnabled; }
			set { customPrefixEnabled = value; }
		}

		/// <summary>
		/// The quick-add shortcut is live only while a language panel has focus.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public CommandBinding ShortcutQuickAddTerm
		{
			set { shortcutQuickAddTerm = value; }
		}

		public string TermText
		{
			get { return txtTerm.Text; }
			set { txtTerm.Text = value ?? ""; }
		}

		[Browsable(false)]
		public bool TxtTermEmpty
		{
			get { return txtTerm.Text.Trim().Length == 0; }
		}

		[Browsable(false)]
		public TBTerm SelectedTerm
		{
			get { return lstTerms.SelectedItem as TBTerm; }
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Selects the term with this text (its wildcard form counts too) and puts the text into the
		/// term box. Returns 1 if the language holds the term, else 0.
		/// </summary>
		public int SetTerm(string text)
		{
			txtTerm.Text = text ?? "";
			TBItem item = getItem();
			if (item == null || string.IsNullOrEmpty(text)) return 0;
			foreach (TBTerm term in item.Terms)
			{
				if (term.Text == text || term.WildText == text)
				{
					lstTerms.SelectedItem = term;
					return 1;
				}
			}
			return 0;
		}

		/// <summary>
		/// Adds the text of the term box as a new term, with the language defaults.
		/// </summary>
		public void Add()
		{
			LanguageSettings ls = findLangSett();
			if (ls != null) addTerm(ls.CaseSensitivity, ls.PrefixMatching, null);
			else addTerm(null, null, null);
		}

		/// <summary>
		/// Adds the text of the term box as a new term with these options.
		/// </summary>
		public void Add(TBCaseSense caseSense, TBPartialMatch partialMatch)
		{
			addTerm(caseSense, partialMatch, null);
		}

		/// <summary>
		/// Adds the text of the term box as a new term, marked forbidden (non-term) or not.
		/// </summary>
		public void Add(bool nonTerm)
		{
			LanguageSettings ls = findLangSett();
			addTerm(ls != null ? ls.CaseSensitivity : (TBCaseSense?)null, ls != null ? ls.PrefixMatching : (TBPartialMatch?)null, nonTerm);
		}

		public void FocusTerm()
		{
			txtTerm.Focus();
			txtTerm.SelectAll();
		}

		public void SetFocusToTxtTerm()
		{
			txtTerm.Focus();
			txtTerm.SelectionStart = txtTerm.Text.Length;
		}

		/// <summary>
		/// Before a save: a term typed but not added yet is added, as leaving the box would do.
		/// </summary>
		public void ForceLeaveOnTextboxes()
		{
			if (HasUncommittedTerm()) Add();
		}

		/// <summary>
		/// True if the term box holds text that is not a term of this language yet.
		/// </summary>
		public bool HasUncommittedTerm()
		{
			if (TxtTermEmpty || multiSelect || editMode < EditMode.Update) return false;
			TBItem item = getItem();
			return item == null || !item.ContainsTerm(txtTerm.Text.Trim());
		}

		/// <summary>
		/// The other panel changed the entry: refresh the term list, keeping the selection.
		/// </summary>
		public void TBLanguageSectionChangedOutside(object sender, string language, bool termChanged)
		{
			fillTerms(SelectedTerm);
		}

		#endregion

		#region Private

		private TBItem getItem()
		{
			if (entry == null || string.IsNullOrEmpty(language)) return null;
			if (!entry.Languages.ContainsStrict(language)) return null;
			return entry.Languages[entry.Languages.GetNearestContained(language)];
		}

		private LanguageSettings findLangSett()
		{
			if (langsett == null || language == null) return null;
			return langsett.Find(f => f.languageID == language);
		}

		private void addTerm(TBCaseSense? caseSense, TBPartialMatch? partialMatch, bool? forbidden)
		{
			if (entry == null || string.IsNullOrEmpty(language) || multiSelect || editMode < EditMode.Update) return;
			string text = txtTerm.Text.Trim();
			if (text.Length == 0) return;
			TBItem item = getItem();
			if (item == null)
			{
				item = new TBItem(language);
				entry.Languages.Add(item);
			}
			if (item.ContainsTerm(text)) return;
			TBTerm term = new TBTerm(text);
			if (caseSense.HasValue) term.CaseSense = caseSense.Value;
			if (partialMatch.HasValue) term.PartialMatch = partialMatch.Value;
			if (forbidden.HasValue) term.IsForbidden = forbidden.Value;
			item.Terms.Add(term);
			txtTerm.Text = "";
			fillTerms(term);
			raiseChanged(true);
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			TBTerm term = SelectedTerm;
			TBItem item = getItem();
			if (term == null || item == null || multiSelect || editMode < EditMode.Update) return;
			item.Terms.Remove(term);
			fillTerms(null);
			raiseChanged(true);
		}

		private void txtTerm_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
			{
				Add();
				e.Handled = e.SuppressKeyPress = true;
			}
		}

		private void raiseChanged(bool termListChanged)
		{
			termChanged = true;
			if (TBLanguageSectionChanged != null) TBLanguageSectionChanged(this, language, termListChanged);
		}

		private void fillTerms(TBTerm select)
		{
			filling = true;
			try
			{
				lstTerms.Items.Clear();
				TBItem item = getItem();
				if (item != null)
				{
					foreach (TBTerm term in item.Terms) lstTerms.Items.Add(term);
				}
				if (select != null && lstTerms.Items.Contains(select)) lstTerms.SelectedItem = select;
				else if (lstTerms.Items.Count > 0) lstTerms.SelectedIndex = 0;
				showTermOptions();
			}
			finally
			{
				filling = false;
			}
			updateControlStates();
		}

		private void showTermOptions()
		{
			TBTerm term = SelectedTerm;
			bool old = filling;
			filling = true;
			if (term != null)
			{
				cbCaseSense.SelectedIndex = (int)term.CaseSense < cbCaseSense.Items.Count ? (int)term.CaseSense : -1;
				cbPrefixMatching.SelectedIndex = (int)term.PartialMatch < cbPrefixMatching.Items.Count ? (int)term.PartialMatch : -1;
				chkForbidden.Checked = term.IsForbidden;
			}
			filling = old;
		}

		private void updateControlStates()
		{
			bool editable = editMode >= EditMode.Update;
			txtTerm.ReadOnly = !editable || multiSelect;
			btnAdd.Enabled = editable && !multiSelect;
			btnRemove.Enabled = editable && !multiSelect && SelectedTerm != null;
			cbCaseSense.Enabled = cbPrefixMatching.Enabled = chkForbidden.Enabled = editable && (multiSelect || SelectedTerm != null);
		}

		private void lstTerms_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (filling) return;
			showTermOptions();
			updateControlStates();
		}

		private void cbCaseSense_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (filling || cbCaseSense.SelectedIndex < 0) return;
			TBCaseSense value = (TBCaseSense)cbCaseSense.SelectedIndex;
			if (multiSelect)
			{
				if (TBLanguageSectionForMultiSelectChanged != null)
					TBLanguageSectionForMultiSelectChanged(this, new KeyValuePair<string, object>("CaseSense", value));
				return;
			}
			TBTerm term = SelectedTerm;
			if (term == null || term.CaseSense == value) return;
			term.CaseSense = value;
			raiseChanged(false);
		}

		private void cbPrefixMatching_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (filling || cbPrefixMatching.SelectedIndex < 0) return;
			TBPartialMatch value = (TBPartialMatch)cbPrefixMatching.SelectedIndex;
			if (multiSelect)
			{
				// param: whether existing prefix boundaries are cleared (TBBatchEditJob).
				if (TBLanguageSectionForMultiSelectChanged != null)
					TBLanguageSectionForMultiSelectChanged(this, new KeyValuePair<string, object>("PrefixMatching", value), true);
				return;
			}
			TBTerm term = SelectedTerm;
			if (term == null || term.PartialMatch == value) return;
			term.PrefixBoundaries = null;
			term.PartialMatch = value;
			raiseChanged(false);
		}

		private void chkForbidden_CheckedChanged(object sender, EventArgs e)
		{
			if (filling) return;
			if (multiSelect)
			{
				if (TBLanguageSectionForMultiSelectChanged != null)
					TBLanguageSectionForMultiSelectChanged(this, new KeyValuePair<string, object>("IsForbidden", chkForbidden.Checked));
				return;
			}
			TBTerm term = SelectedTerm;
			if (term == null || term.IsForbidden == chkForbidden.Checked) return;
			term.IsForbidden = chkForbidden.Checked;
			raiseChanged(false);
		}

		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			if (shortcutQuickAddTerm != null) shortcutQuickAddTerm.IsEnabled = true;
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			if (shortcutQuickAddTerm != null) shortcutQuickAddTerm.IsEnabled = false;
		}

		#endregion
	}
}
