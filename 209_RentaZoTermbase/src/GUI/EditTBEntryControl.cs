/*
 * Hosts the editor for one termbase entry: two term panels for the source and target languages, a
 * pair of lemma boxes for the compact Small view, an entry-level metadata tab and an image tab,
 * arranged by ViewSize and ViewLayout. Assigning Entry stores a clone by default, hands that same
 * object to both panels and fills the text boxes while the init flag is set, so this filling
 * raises no change events. Edits are tracked in entryChanged plus each panel's termChanged.
 * Leaving the control writes the metadata text back into the entry and raises TBEntryChanged,
 * while CommitChanges and CommitEntry pass the entry to ProjectTBManager as an update or as a new
 * entry. In multi-select mode the entry is left alone, and each confirmed field or image change is
 * reported through TBEntriesChanged instead. ValidateEntry recomputes validity from edit mode,
 * view size and content, and raises ValidChanged only on its first run or when the result changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Languages;
using RentaZo.Security;
using RentaZo.Termbase.Common;
using Language = RentaZo.Languages.Language;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Termbase.GUI
{
	/// <summary>
	/// This control is used for editing an entry.
	/// </summary>
	public class EditTBEntryControl : UserControl
	{
		/// <summary>
		/// Multi-select snapshot store, keyed by the Name of each metadata text box; every
		/// EntryField holds the field name used in events and resource keys, plus the text captured
		/// on Enter that Leave compares against. The constructor replaces this instance with the
		/// filled dictionary.
		/// </summary>
		private readonly Dictionary<string, EntryField> multiSelectEntryFieldValues = new Dictionary<string, EntryField>();

		/// <summary>
		/// Declaration order matters because the code compares sizes with &gt; and &gt;=: Small
		/// &lt; MidSmall &lt; MidLarge &lt; Large.
		/// </summary>
		public enum ViewSizeType
		{
			Small,
			MidSmall,
			MidLarge,
			Large
		}

		/// <summary>
		/// Horizontal puts pnlLarge to the right of pnlMid; Vertical stacks the panels (see
		/// setLayout).
		/// </summary>
		public enum ViewLayoutType
		{
			Vertical = 0,
			Horizontal
		}

		/// <summary>
		/// Every check compares with EditMode.Update using &lt;, so any mode below Update is
		/// treated as read-only, both for the text boxes and in ValidateEntry.
		/// </summary>
		private EditMode editMode = EditMode.Admin;

		private bool editing;
		/// <summary>
		/// Set when a metadata field's text differs from the entry on Leave, or when an image is
		/// imported or deleted; cleared by SaveChanges, SaveChangesOnClose and EntrySaved.
		/// </summary>
		private bool entryChanged;
		private ResizeModes resizeMode;
		private ToolTip toolTip;
		/// <summary>
		/// True only while btnImport_Click forces DisplayImages on; it is passed as the isImport
		/// argument of DownloadImagesCheckedChanged so subscribers can tell an import-driven toggle
		/// from a user click.
		/// </summary>
		private bool suspendShowImagesChanged;
		private bool multiSelect;
		/// <summary>
		/// True only while the Entry setter fills the controls; TxtEntryField_TextChanged and the
		/// language-section handler test it so that programmatic filling does not raise
		/// TBEntryChanged.
		/// </summary>
		private bool init;

		/// <summary>
		/// Resize mode of the panel
		/// </summary>
		public ResizeModes ResizeMode
		{
			get
			{
				return resizeMode;
			}
			set
			{
				if (value == resizeMode) return;
				// NoResize pins the listed controls to the top-left corner; FullResize stretches
				// them horizontally, and pnlLarge also vertically, so the tab area grows with the
				// control.
				switch (value)
				{
					case ResizeModes.NoResize:
						pnlSmall.Anchor = txtLemma1.Anchor = pnlLarge.Anchor = tabControl1.Anchor =
						                  pnlLangs.Anchor = pnlMid.Anchor = editTBEntryAlternativesControl2.Anchor =
						                                                    editTBEntryAlternativesControl1.Anchor =
						                                                    (AnchorStyles.Top | AnchorStyles.Left);
						break;
					case ResizeModes.FullResize:
						pnlSmall.Anchor = txtLemma1.Anchor = txtLemma2.Anchor = 
							(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);

						pnlLarge.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
                        tabControl1.Anchor = pnlLangs.Anchor = pnlMid.Anchor =
                                            editTBEntryAlternativesControl2.Anchor =
                                            editTBEntryAlternativesControl1.Anchor =
                                            (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);

						lblLemma2.TextAlign = ContentAlignment.MiddleLeft;

						break;
				}
				resizeMode = value;
				// Both term panels always follow this control's mode, even when the value is
				// neither case handled above.
				editTBEntryAlternativesControl1.ResizeMode =
					editTBEntryAlternativesControl2.ResizeMode = resizeMode;
			}
		}

		public bool EntryChanged
		{
			get
			{
				// Reports a change if this control or either term panel has one; the setter
				// touches only the local flag, so assigning false leaves the panels' termChanged
				// flags as they are.
				return entryChanged || editTBEntryAlternativesControl1.termChanged || editTBEntryAlternativesControl2.termChanged;
			}
			set { entryChanged = value; }
		}

		private bool addEntry;

		public bool AddEntry
		{
			set { addEntry = value; }
		}

		private ViewSizeType viewSize = ViewSizeType.Small;

		[DefaultValue(ViewSizeType.Small)]
		public ViewSizeType ViewSize
		{
			get
			{
				return viewSize;
			}
			set
			{
				// Once the view has left Small, a request to go back to Small is ignored; Small to
				// Small passes through and only re-runs panels, layout and validation.
				if (value == ViewSizeType.Small && viewSize != ViewSizeType.Small) return;
				// Leaving Small: the typed lemma text becomes the current term of each panel, so
				// nothing typed in the compact view is lost.
				if (viewSize == ViewSizeType.Small)
				{
					editTBEntryAlternativesControl1.SetTerm(txtLemma1.Text);
					editTBEntryAlternativesControl2.SetTerm(txtLemma2.Text);
					// Only for a new entry: with a meta control, the source term gets its case and
					// partial-match settings and the target term the forbidden flag taken from
					// that control's widgets.
					if (!edit && entry != null)
					{
                        if (editTBEntryMainMetaControl != null)
                        {
                            TBCaseSense cs = EditTBEntryMainMetaControl.ConvertToCaseSense(editTBEntryMainMetaControl.cbCaseSense.SelectedIndex);
                            TBPartialMatch pm = EditTBEntryMainMetaControl.ConvertToPartialMatch(editTBEntryMainMetaControl.cbPrefixMatching.SelectedIndex);
                            bool nonTerm = editTBEntryMainMetaControl.cbNonTerm.Checked;
                            editTBEntryAlternativesControl1.Add(cs, pm);
                            editTBEntryAlternativesControl2.Add(nonTerm);
						}
						else
						{
                            // Without a meta control, the glossary's default settings are used
                            // when it has exactly two languages: Languages[0] feeds the source
                            // panel and Languages[1] the target panel; a language without defaults
                            // is skipped. The plain Add calls below run in either case.
                            if(projectInfo.GlobalInfo.Languages.Count == 2)
                            {
                                LanguageSettings ls = projectInfo.GlobalInfo.LanguageNewDefaultOptions.Find(f => f.languageID == projectInfo.GlobalInfo.Languages[0]);
                                if(ls != null)
                                    editTBEntryAlternativesControl1.Add(ls.CaseSensitivity, ls.PrefixMatching);
                                ls = projectInfo.GlobalInfo.LanguageNewDefaultOptions.Find(f => f.languageID == projectInfo.GlobalInfo.Languages[1]);
                                if(ls != null)
                                    editTBEntryAlternativesControl2.Add(ls.CaseSensitivity, ls.PrefixMatching);
                            }
                            editTBEntryAlternativesControl1.Add();
                            editTBEntryAlternativesControl2.Add();
						}
					}
				}
				// Captured before viewSize is overwritten, because validation must re-run with the
				// rules of the new size whenever the view came from Small.
				bool wasSmallMode = viewSize == ViewSizeType.Small;
				viewSize = value;
				enablePanels();
				setLayout();
				// Example: Small to Large shows pnlMid and pnlLarge, hides pnlSmall, and validity
				// switches from lemma emptiness to entry.Languages.Count >= 1.
				if (wasSmallMode) ValidateEntry();
			}
		}

		private ViewLayoutType viewLayout = ViewLayoutType.Vertical;

		[DefaultValue(ViewLayoutType.Vertical)]
		public ViewLayoutType ViewLayout
		{
			get
			{
				return viewLayout;
			}
			set
			{
				viewLayout = value;
				setLayout();
			}
		}

		[DefaultValue(EditMode.Admin)]
		public EditMode EditMode
		{
			get => editMode;
			set
			{
				editMode = value;
				editTBEntryAlternativesControl1.EditMode =
					editTBEntryAlternativesControl2.EditMode = editMode;

				// Metadata and lemma boxes become editable only at Update or above; the ID and the
				// created/modified boxes stay read-only as set in the designer.
				txtDomain.ReadOnly = txtProject.ReadOnly =
					txtClient.ReadOnly = txtSubject.ReadOnly = (editMode < EditMode.Update);

				txtLemma1.ReadOnly = txtLemma2.ReadOnly = txtNote.ReadOnly =
					(editMode < EditMode.Update);

				// Re-validated because a mode below Update forces the entry invalid, so
				// ValidChanged follows the mode.
				ValidateEntry();
			}
		}

		private bool edit;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue(false)]
		[Browsable(false)]
		public bool Edit
		{
			get
			{
				return edit;
			}
			set
			{
				edit = value;
			}
		}

		private TBProjectInfo projectInfo;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[DefaultValue(null)]
		public TBProjectInfo ProjectInfo
		{
			get { return projectInfo; }
			set
			{
				projectInfo = value;
				// Derives EditMode from the glossary: read-only gives Readonly; a non-remote or
				// moderated glossary, or a pass of the permission check with 1000, gives Admin; a
				// pass of the check with 2 gives Update; otherwise Readonly. The value and its
				// GlobalInfo must be non-null, as both are used at once.
				bool glReadOnly = projectInfo.GlobalInfo.ReadOnly, isRemoteGlossary = projectInfo.GlobalInfo.IsRemote();
				bool isModeratedGlossary = projectInfo.GlobalInfo.IsModerated;
				if (glReadOnly) this.EditMode = EditMode.Readonly;
				else if (!isRemoteGlossary || isModeratedGlossary || PermissionHelper.IsAuthorized(projectInfo.Permission, 1000)) this.EditMode = EditMode.Admin;
				else if (PermissionHelper.IsAuthorized(projectInfo.Permission, 2)) this.EditMode = EditMode.Update;
				else this.EditMode = EditMode.Readonly;
			}
		}

		/// <summary>
		/// When true, the Entry setter keeps the result of Clone() rather than the caller's object,
		/// so edits go to that object and reach the caller only through events and commits.
		/// </summary>
		private bool cloneEntry = true;

		[DefaultValue(true)]
		public bool CloneEntry
		{
			get { return cloneEntry; }
			set { cloneEntry = value; }
		}

		public bool MultiSelect
		{
			set
			{
				// The flag is pushed to both term panels first, so they switch mode together with
				// this control.
				multiSelect = value;
				editTBEntryAlternativesControl1.MultiSelect = value;
				editTBEntryAlternativesControl2.MultiSelect = value;

				// Entering multi-select blanks every entry-level box and the picture, enables
				// Delete for bulk image removal, and disables import, full-size view and the
				// download check box, which make no sense for several entries.
				if (multiSelect)
				{
					txtID.Text = "";
					txtNote.Text = "";
					txtProject.Text = "";
					txtClient.Text = "";
					txtDomain.Text = "";
					txtSubject.Text = "";
					txtCreatedBy.Text = "";
					txtCreatedAt.Text = "";
					txtModifiedBy.Text = "";
					txtModifiedAt.Text = "";

					pictureBox.Image = null;
					pictureBox.Show();
					btnDelete.Enabled = true;
					btnImport.Enabled = false;
					btnShowFullSizeImage.Enabled = false;
					cbDownloadImages.Enabled = false;
				}
				else
				{
					btnImport.Enabled = true;
					cbDownloadImages.Enabled = true;

					// Leaving multi-select with no stored entry leaves the blanked boxes as they
					// are.
					if (entry == null)
					{
						return;
					}

					// Re-applies the stored entry to refill the boxes; this works because
					// multiSelect is already false, so the setter no longer returns early.
					Entry = entry;

					if (entry.Image != null && entry.Image.IsLoaded)
					{
						ShowImage(Image.FromStream(entry.Image.Data.ImageBytes));
					}
					else
					{
						pictureBox.Image = null;
						pictureBox.Show();
						btnDelete.Enabled = false;
						btnShowFullSizeImage.Enabled = false;
					}
				}
			}
		}

		private TBEntry entry;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[DefaultValue(null)]
		public TBEntry Entry
		{
			get { return entry; }
			set
			{
				// While several entries are selected, assignments are ignored and the previously
				// stored entry is kept.
				if (multiSelect)
				{
					return;
				}

				init = true;
				entry = cloneEntry && value != null ? value.Clone() : value;
				// A null entry disables the whole control, so no edits can be typed without an
				// entry behind them.
				Enabled = entry != null;
				// Both panels share the one entry object, so terms edited in either panel land in
				// the same entry.
				editTBEntryAlternativesControl1.Entry = editTBEntryAlternativesControl2.Entry = entry;
				editing = true;
				if (entry != null)
				{
					txtNote.Text = entry.Note;

					// An ID of -1 is shown as an empty box instead of the number.
					if (entry.ID != -1)
					{
						txtID.Text = entry.ID.ToString();
					}
					else
					{
						txtID.Text = "";
					}

					txtSubject.Text = entry.Subject;
					txtDomain.Text = entry.Domain;
					txtClient.Text = entry.ClientID;
					txtProject.Text = entry.ProjectID;

					resetRTLAlignment();

					// DateTime.MinValue stands for no timestamp and shows as empty; other values
					// are converted to local time before formatting.
					txtCreatedAt.Text = entry.Created == DateTime.MinValue ? "" : entry.Created.ToLocalTime().ToString();
					txtCreatedBy.Text = entry.Creator;
					txtModifiedAt.Text = entry.LastModified == DateTime.MinValue ? "" : entry.LastModified.ToLocalTime().ToString();
					txtModifiedBy.Text = entry.Modifier;

					// The image is shown only when it is loaded, display is switched on and its
					// stream is readable; in every other case the picture is cleared and the image
					// buttons disabled.
					if (entry.Image != null && entry.Image.IsLoaded && DisplayImages && entry.Image.Data.ImageBytes.CanRead)
					{
						ShowImage(Image.FromStream(entry.Image.Data.ImageBytes));
					}
					else
					{
						pictureBox.Image = null;
						pictureBox.Show();
						btnDelete.Enabled = false;
						btnShowFullSizeImage.Enabled = false;
					}
				}
				else
				{
					txtNote.Text = "";
					txtID.Text = "";
					txtSubject.Text = "";
					txtDomain.Text = "";
					txtClient.Text = "";
					txtProject.Text = "";
					txtCreatedAt.Text = "";
					txtCreatedBy.Text = "";
					txtModifiedAt.Text = "";
					txtModifiedBy.Text = "";
					pictureBox.Image = null;
					pictureBox.Show();
					btnDelete.Enabled = false;
					btnShowFullSizeImage.Enabled = false;
				}
				// Validation and the image reminder run after all boxes are filled, and init is
				// cleared last so those steps still count as programmatic.
				editing = false;
				ValidateEntry();

				triggerToggleImageReminder();
				init = false;
			}
		}

		private List<LanguageSettings> langSetts;

		public List<LanguageSettings> LangSetts
		{
			get { return langSetts; }
			set {
				langSetts = value;
				if (editTBEntryAlternativesControl1 != null)
					editTBEntryAlternativesControl1.Langsett = langSetts;
				if (editTBEntryAlternativesControl2 != null)
					editTBEntryAlternativesControl2.Langsett = langSetts;
			}
		}

        public delegate void TBBatchToggleCaseClickHandler(object sender, string language);
        public event TBBatchToggleCaseClickHandler TBBatchToggleCaseClicked;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public string SourceLanguage
		{
			set
			{
				// A null language clears the label instead of building a Language from null.
				lblLang1Name.Text = (value == null) ? "" : new Language(value).DisplayName;
				editTBEntryAlternativesControl1.Language = value;
                if (editTBEntryMainMetaControl != null)
                {
                    // The custom prefix option is shown only when enabled and supported for the
                    // source language; this update happens only if MainMetaControl was assigned
                    // before this property.
                    editTBEntryMainMetaControl.ShowCustomPrefix = customPrefixEnabled && CustomPrefixMatchingHelper.IsLanguageSupported(editTBEntryAlternativesControl1.Language);
                }
            }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public string TargetLanguage
		{
			set
			{
				lblLang2Name.Text = (value == null) ? "" : new Language(value).DisplayName;
				editTBEntryAlternativesControl2.Language = value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public string SelectedSourceTerm
		{
			get
			{
				if (editTBEntryAlternativesControl1.SelectedTerm != null)
				{
					return editTBEntryAlternativesControl1.SelectedTerm.Text;
				}
				return string.Empty;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public CommandBinding ShortcutQuickAddTerm
		{
			set
			{
				editTBEntryAlternativesControl1.ShortcutQuickAddTerm = value;
				editTBEntryAlternativesControl2.ShortcutQuickAddTerm = value;

				// The shared command is enabled only if one of the two panels holds focus at the
				// moment of assignment.
				value.IsEnabled = editTBEntryAlternativesControl1.ContainsFocus || editTBEntryAlternativesControl2.ContainsFocus;
			}
		}

		private bool usedInLookUp;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool UsedInLookUp
		{
			set
			{
				usedInLookUp = value;
				editTBEntryAlternativesControl1.UsedInLookUp = value;
				editTBEntryAlternativesControl2.UsedInLookUp = value;
			}
		}

		private EditTBEntryMainMetaControl editTBEntryMainMetaControl;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public EditTBEntryMainMetaControl MainMetaControl
		{
			// Optional; most paths test it for null, but SetLanguageDefault uses it directly and
			// needs it set.
			set
			{
				editTBEntryMainMetaControl = value;
			}
		}

        /// <summary>
        /// When true, CommitChanges routes lemma text through
        /// CustomPrefixMatchingHelperGui.UpdateTermMsgBox, which can veto the commit.
        /// </summary>
        private bool customPrefixEnabled = true;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool CustomPrefixEnabled
        {
            set
            {
                customPrefixEnabled = value;
                editTBEntryAlternativesControl1.CustomPrefixEnabled = value;
                editTBEntryAlternativesControl2.CustomPrefixEnabled = value;
                if (editTBEntryMainMetaControl != null)
                {
                    editTBEntryMainMetaControl.ShowCustomPrefix = value && CustomPrefixMatchingHelper.IsLanguageSupported(editTBEntryAlternativesControl1.Language);
                }
            }
        }

        #region event handling

        // Event if entry changed and user closes control
		public delegate void TBEntryChangedEventHandler(object sender, TBEntry entry);
		public event TBEntryChangedEventHandler TBEntryChanged;
		/// <summary>
		/// Sends the stored entry object, which is the clone when CloneEntry is true.
		/// </summary>
		private void raiseTBEntryChanged()
		{
			if (TBEntryChanged != null)
			{
				TBEntryChanged(this, entry);
			}
		}

		// Event if entries (multi select) changed and user closes control
		public delegate void TBEntriesChangedEventHandler(object sender, KeyValuePair<string, object> property, object param = null);
		/// <summary>
		/// Property keys coming from the term panels get a suffix of 1 (source) or 2 (target);
		/// entry-level keys are the EntryField names, and the bulk image delete uses Image.
		/// </summary>
		public event TBEntriesChangedEventHandler TBEntriesChanged;

		// Event if entries validity changed
		public delegate void ValidChangedEventHandler(object sender, bool isValid);
		public event ValidChangedEventHandler ValidChanged;
		/// <summary>
		/// Passes the cached valid field, so it must be set before this is called, as ValidateEntry
		/// does.
		/// </summary>
		private void raiseIsValidChangedEventHandler()
		{
			if (ValidChanged != null)
			{
				ValidChanged(this, valid);
			}
		}

        // Event if download image click
        public delegate void DownloadImagesCheckedChangedHandler(bool state, bool isImport);
        /// <summary>
        /// isImport is true when the toggle came from btnImport_Click rather than from the user.
        /// </summary>
        public event DownloadImagesCheckedChangedHandler DownloadImagesCheckedChanged;

		#endregion

		public EditTBEntryControl()
		{
			InitializeComponent();

			// In the designer only the layout is built; localization and event wiring are skipped.
			if (DesignHelper.IsDesigning()) return;

			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

			// Cross-wiring: a section change in either panel is forwarded to the other panel's
			// TBLanguageSectionChangedOutside, so the two panels stay in step.
			editTBEntryAlternativesControl1.TBLanguageSectionChanged +=
				editTBEntryAlternativesControl2.TBLanguageSectionChangedOutside;
			editTBEntryAlternativesControl2.TBLanguageSectionChanged +=
				editTBEntryAlternativesControl1.TBLanguageSectionChangedOutside;

			editTBEntryAlternativesControl1.TBLanguageSectionForMultiSelectChanged += editTBEntryAlternativesControl1_TBLanguageSectionForMultiSelectChanged;
			editTBEntryAlternativesControl2.TBLanguageSectionForMultiSelectChanged += editTBEntryAlternativesControl2_TBLanguageSectionForMultiSelectChanged;

            editTBEntryAlternativesControl1.TBBatchToggleCaseClicked += editTBEntryAlternativesControl1_TBBatchToggleCaseClicked;
            editTBEntryAlternativesControl2.TBBatchToggleCaseClicked += editTBEntryAlternativesControl2_TBBatchToggleCaseClicked;

            tabPage1.Resize += tabPage1_Resize;
			pnlSmall.Resize += pnlSmall_Resize;

			prepareTooltip();
			// Keys must match the text box Names, because TxtEntryField_Enter and
			// TxtEntryField_Leave look up entries by sender Name; each EntryField name also forms
			// the resource key TBDirectEdit.<name>MultiSelectMessage.
			multiSelectEntryFieldValues = new Dictionary<string, EntryField>
			{
				{txtNote.Name, new EntryField("Note", string.Empty)},
				{txtProject.Name, new EntryField("Project", string.Empty)},
				{txtDomain.Name, new EntryField("Domain", string.Empty)},
				{txtClient.Name, new EntryField("Client", string.Empty)},
				{txtSubject.Name, new EntryField("Subject", string.Empty)},
			};
		}

		#region Events from language properties panel

		private void editTBEntryAlternativesControl1_TBLanguageSectionForMultiSelectChanged(object sender, KeyValuePair<string, object> property, object param = null)
		{
			if (TBEntriesChanged != null)
			{
				// A property key X from the source panel is forwarded as X1, so listeners can tell
				// the sides apart.
				TBEntriesChanged(this, new KeyValuePair<string, object>(property.Key + "1", property.Value), param);
			}
		}

		private void editTBEntryAlternativesControl2_TBLanguageSectionForMultiSelectChanged(object sender, KeyValuePair<string, object> property, object param = null)
		{
			if (TBEntriesChanged != null)
			{
				// A key X from the target panel becomes X2.
				TBEntriesChanged(this, new KeyValuePair<string, object>(property.Key + "2", property.Value), param);
			}
		}

        private void editTBEntryAlternativesControl1_TBBatchToggleCaseClicked(object sender)
        {
            if (TBBatchToggleCaseClicked != null)
                TBBatchToggleCaseClicked(this, editTBEntryAlternativesControl1.Language);
            // After forwarding, the current metadata texts are re-captured as the multi-select
            // baseline, so the next Leave compares against them.
            TxtMetasEnter();
        }

        private void editTBEntryAlternativesControl2_TBBatchToggleCaseClicked(object sender)
        {
            if (TBBatchToggleCaseClicked != null)
                TBBatchToggleCaseClicked(this, editTBEntryAlternativesControl2.Language);
            TxtMetasEnter();
        }

        /// <summary>
        /// Runs the Enter handler on each metadata box, which outside multi-select mode does
        /// nothing and inside it snapshots the text for the Leave comparison.
        /// </summary>
        private void TxtMetasEnter()
        {
            TxtEntryField_Enter(txtNote, null);
            TxtEntryField_Enter(txtProject, null);
            TxtEntryField_Enter(txtClient, null);
            TxtEntryField_Enter(txtDomain, null);
            TxtEntryField_Enter(txtSubject, null);
        }

		#endregion

		/// <summary>
		/// Hover tooltips are wired to the four single-line metadata boxes; the multiline note box
		/// is left out.
		/// </summary>
		private void prepareTooltip()
		{
			txtDomain.MouseEnter += txtMetaField_Enter;
			txtClient.MouseEnter += txtMetaField_Enter;
			txtProject.MouseEnter += txtMetaField_Enter;
			txtSubject.MouseEnter += txtMetaField_Enter;

			txtDomain.MouseLeave += txtMetaField_Leave;
			txtClient.MouseLeave += txtMetaField_Leave;
			txtProject.MouseLeave += txtMetaField_Leave;
			txtSubject.MouseLeave += txtMetaField_Leave;
		}

		/// <summary>
		/// Needs a non-null entry. If the entry holds the language exactly, returns the WildText of
		/// the first term whose Text matches; otherwise, or when no term matches, the input comes
		/// back unchanged.
		/// </summary>
		private string fixWildcards(string termText, string language)
		{
		    if (!entry.Languages.ContainsStrict(language)) return termText;
		    foreach (TBTerm term in entry.Languages[Entry.Languages.GetNearestContained(language)].Terms)
			{
				if (term.Text == termText) return term.WildText;
			}
			return termText;
		}

        /// <summary>
        /// The lemma boxes receive the wildcard form, while the panels select by plain text; the
        /// result is the sum of both SetTerm results.
        /// </summary>
        public int SelectTerms(string srcTerm, string trgTerm)
        {
             txtLemma1.Text = fixWildcards(srcTerm, editTBEntryAlternativesControl1.Language);
             txtLemma2.Text = fixWildcards(trgTerm, editTBEntryAlternativesControl2.Language);
             return editTBEntryAlternativesControl1.SetTerm(srcTerm) + editTBEntryAlternativesControl2.SetTerm(trgTerm);
        }

		/// <summary>
		/// Needs a non-null entry and meta control; missing languages are added first so the panels
		/// have a section to apply the settings to, and the meta control mirrors only the source
		/// settings.
		/// </summary>
		public void SetLanguageDefault(LanguageSettings langSett1, LanguageSettings langSett2)
		{
            if(!entry.Languages.ContainsStrict(langSett1.languageID))
                entry.Languages.Add(new TBItem(langSett1.languageID));
            if(!entry.Languages.ContainsStrict(langSett2.languageID))
                entry.Languages.Add(new TBItem(langSett2.languageID));
			editTBEntryAlternativesControl1.Add(langSett1.CaseSensitivity, langSett1.PrefixMatching);
			editTBEntryAlternativesControl2.Add(langSett2.CaseSensitivity, langSett2.PrefixMatching);
			editTBEntryMainMetaControl.UpdateControlStates(langSett1.CaseSensitivity, langSett1.PrefixMatching);
		}

		public void FocusTerm(bool toSource)
		{
			(toSource ? editTBEntryAlternativesControl1 : editTBEntryAlternativesControl2).FocusTerm();
		}

		/// <summary>
		/// Keyboard flow: in the source panel it adds a term and jumps to the target; in the target
		/// panel it adds and jumps to the note; with focus elsewhere it only focuses the source
		/// term.
		/// </summary>
		public void QuickAddTerm()
		{
			if (editTBEntryAlternativesControl1.ContainsFocus)
			{
				editTBEntryAlternativesControl1.Add();
				editTBEntryAlternativesControl2.FocusTerm();
			}
			else if (editTBEntryAlternativesControl2.ContainsFocus)
			{
				editTBEntryAlternativesControl2.Add();
				txtNote.Focus();
			}
			else
			{
				editTBEntryAlternativesControl1.FocusTerm();
			}
		}

		/// <summary>
		/// Example for MidSmall: pnlSmall hidden, pnlMid shown, panels in Mid size, pnlLarge
		/// hidden; from MidLarge up the panels use their Large size, and pnlLarge appears only at
		/// Large.
		/// </summary>
		private void enablePanels()
		{
			pnlSmall.Enabled = pnlSmall.Visible = viewSize == ViewSizeType.Small;
			pnlMid.Enabled = pnlMid.Visible = viewSize > ViewSizeType.Small;
			editTBEntryAlternativesControl1.ViewSize = editTBEntryAlternativesControl2.ViewSize =
				viewSize >= ViewSizeType.MidLarge ? EditTBEntryAlternativesControl.ViewSizeType.Large : EditTBEntryAlternativesControl.ViewSizeType.Mid;
			pnlLarge.Enabled = pnlLarge.Visible = viewSize == ViewSizeType.Large;
		}

		/// <summary>
		/// Lays out two columns split at half the tab width, with a 4-pixel gap and a 3-pixel right
		/// margin; for width 574, lblClient.Left is 291, txtProject.Width is 287 - 92 - 4 = 191,
		/// txtClient.Left is 291 + 88 + 4 = 383 and its width 574 - 383 - 3 = 188.
		/// </summary>
		private void tabPage1_Resize(object sender, EventArgs e)
		{
			txtNote.Width = tabPage1.Width - txtNote.Left - 3;

			lblClient.Left = tabPage1.Width / 2 + 4;
			txtProject.Width = tabPage1.Width / 2 - txtProject.Left - 4;
			txtClient.Left = lblClient.Right + 4;
			txtClient.Width = tabPage1.Width - txtClient.Left - 3;

			lblSubject.Left = tabPage1.Width / 2 + 4;
			txtDomain.Width = tabPage1.Width / 2 - txtDomain.Left - 4;
			txtSubject.Left = lblSubject.Right + 4;
			txtSubject.Width = tabPage1.Width - txtSubject.Left - 3;

			lblCreatedAt.Left = tabPage1.Width / 2 + 4;
			txtCreatedBy.Width = tabPage1.Width / 2 - txtCreatedBy.Left - 4;
			txtCreatedAt.Left = lblCreatedAt.Right + 4;
			txtCreatedAt.Width = tabPage1.Width - txtCreatedAt.Left - 3;

			lblModifiedAt.Left = tabPage1.Width / 2 + 4;
			txtModifiedBy.Width = tabPage1.Width / 2 - txtModifiedBy.Left - 4;
			txtModifiedAt.Left = lblModifiedAt.Right + 4;
			txtModifiedAt.Width = tabPage1.Width - txtModifiedAt.Left - 3;
		}

		/// <summary>
		/// Same half-width split for the language name labels; for width 496, lblLang2.Left becomes
		/// 252.
		/// </summary>
		private void pnlSmall_Resize(object sender, EventArgs e)
		{
			lblLang2.Left = pnlSmall.Width / 2 + 4;
			lblLang1Name.Width = pnlSmall.Width / 2 - lblLang1Name.Left - 4;
			lblLang2Name.Left = lblLang2.Right + 4;
			lblLang2Name.Width = pnlSmall.Width - lblLang2Name.Left - 3;
		}

		/// <summary>
		/// Sizes the whole control to the lowest and rightmost visible panel; in Horizontal mode
		/// pnlLarge sits right of pnlMid and matches its bottom, in Vertical mode Large stacks
		/// pnlLarge 4 pixels below pnlMid, inset 2 pixels on each side.
		/// </summary>
		private void setLayout()
		{
			if (ViewLayout == ViewLayoutType.Horizontal)
			{
				pnlLarge.Location = new Point(pnlMid.Right, 0);
				pnlLarge.Size = new Size(tabControl1.Width, pnlMid.Bottom);
				Height = pnlLarge.Bottom;
				Width = pnlLarge.Right;

				pnlLarge.BringToFront();
			}
			else
			{
				if (ViewSize == ViewSizeType.Small)
				{
					pnlSmall.Top = lblLang1.Bottom;
					Width = pnlSmall.Right;
					Height = pnlSmall.Bottom;
				}
				else if (ViewSize == ViewSizeType.MidSmall || ViewSize == ViewSizeType.MidLarge)
				{
					pnlMid.Top = lblLang1.Bottom;
					pnlMid.Height = editTBEntryAlternativesControl1.Height;
					Width = pnlMid.Right;
					Height = pnlMid.Bottom;
				}
				else
				{
					pnlMid.Top = lblLang1.Bottom;
					pnlMid.Height = editTBEntryAlternativesControl1.Height;
					pnlLarge.Location = new Point(pnlMid.Left + 2, pnlMid.Bottom + 4);
					pnlLarge.Width = pnlMid.Width - 4;
					Width = pnlLarge.Right;
					Height = pnlLarge.Bottom;
				}
			}
		}

		/// <summary>
		/// In Small view validity depends on whether the lemma boxes are empty, so each keystroke
		/// re-validates.
		/// </summary>
		private void txtLemma_TextChanged(object sender, EventArgs e)
		{
			ValidateEntry();
		}

		#region Events from language properties panel

		/// <summary>
		/// Handles section changes from both panels; when a term changed, the other panel's typed
		/// text is saved first and put back at the end, so the steps in between cannot lose it.
		/// </summary>
		private void editTBEntryAlternativesControl_TBLanguageSectionChanged(
			object sender, string language, bool termChanged)
		{
			if (entry == null) return;
			ValidateEntry();
			string otherTermText = "";
			if (termChanged)
			{
				EditTBEntryAlternativesControl otherLanguagePanel = (sender == editTBEntryAlternativesControl1 ? editTBEntryAlternativesControl2 : editTBEntryAlternativesControl1);
				otherTermText = otherLanguagePanel.TermText;
			}

			// if there is a new term stored, raise event TBEntryChanged (!not called for multi select)
			if (CheckTerms() && !init)
			{
				SaveEntryFieldChanges();
				raiseTBEntryChanged();
			}
			
			// if there is just one term remove or add, set focus to the other term at once
			if (entry.Languages.Count == 1)
			{
				if (sender == editTBEntryAlternativesControl1)
				{
					editTBEntryAlternativesControl2.SetFocusToTxtTerm();
				}
				else
				{
					editTBEntryAlternativesControl1.SetFocusToTxtTerm();
				}
			}

			// if set change back the text in textbox
			if (termChanged)
			{
				if (sender == editTBEntryAlternativesControl1)
				{
					editTBEntryAlternativesControl2.TermText = otherTermText;
				}
				else
				{
					editTBEntryAlternativesControl1.TermText = otherTermText;
				}
			}
		}
		#endregion

		// Checks if both terms are valid
		private bool CheckTerms()
		{
			return (entry.Languages.ContainsStrict(editTBEntryAlternativesControl1.Language) ||
								entry.Languages.ContainsStrict(editTBEntryAlternativesControl2.Language));
		}

		/// <summary>
		/// Writes the five metadata fields and raises TBEntryChanged before clearing the three
		/// change flags, so handlers still see EntryChanged as true.
		/// </summary>
		private void SaveChanges()
		{
			if (entry == null) return;

			entry.Note = txtNote.Text;
			entry.ProjectID = txtProject.Text;
			entry.ClientID = txtClient.Text;
			entry.Domain = txtDomain.Text;
			entry.Subject = txtSubject.Text;

			raiseTBEntryChanged();

			editTBEntryAlternativesControl1.termChanged = false;
			editTBEntryAlternativesControl2.termChanged = false;
			entryChanged = false;
		}

		/// <summary>
		/// Same write as SaveChanges, but no event is raised; only the flags are cleared.
		/// </summary>
		public void SaveChangesOnClose()
		{
			// if no entry given, return
			if (entry == null) return;

			//Save data
			entry.Note = txtNote.Text;
			entry.ProjectID = txtProject.Text;
			entry.ClientID = txtClient.Text;
			entry.Domain = txtDomain.Text;
			entry.Subject = txtSubject.Text;

			editTBEntryAlternativesControl1.termChanged = false;
			editTBEntryAlternativesControl2.termChanged = false;
			entryChanged = false;
		}

		/// <summary>
		/// This method is called by TBEditor when this control is removed from the current view, 
		/// so entryfield changes have to be stored manuel
		/// </summary>
		public void SaveEntryFieldChanges()
		{
			if (entry == null) return;

			//Save data
			entry.Note = txtNote.Text;
			entry.ProjectID = txtProject.Text;
			entry.ClientID = txtClient.Text;
			entry.Domain = txtDomain.Text;
			entry.Subject = txtSubject.Text;
		}

		/// <summary>
		/// Only in add mode: once a source lemma or term is present, focus moves to the target so
		/// the user can carry on typing.
		/// </summary>
		public void SetAddEntryFocus()
		{
			if (addEntry)
			{
				if (viewSize == ViewSizeType.Small)
				{
					if (!string.IsNullOrEmpty(txtLemma1.Text))
					{
						txtLemma2.Focus();
						txtLemma2.SelectAll();
					}
				}
			    else
				{
					if (!editTBEntryAlternativesControl1.TxtTermEmpty)
					{
						editTBEntryAlternativesControl2.FocusTerm();
					}
				}
			}
		}

		#region Statemanagement for size, layout and metadata

		/// <summary>
		/// Measures the panels from the term panels' designer sizes: two 292-pixel panels give
		/// pnlMid a width of 292 + 292 + 2 = 586 and, with Top 3 and Height 179, a height of 182.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Set size for given sizeMode and layoutMode and the original size values
			pnlMid.Width = pnlLangs.Width = editTBEntryAlternativesControl1.Width + editTBEntryAlternativesControl2.Width + 2;
			pnlMid.Height = editTBEntryAlternativesControl1.Height + editTBEntryAlternativesControl1.Top;
			if (ViewLayout == ViewLayoutType.Horizontal)
			{
				// Horizontal: pnlLarge starts 4 pixels right of pnlMid and the control widens to
				// hold both.
				pnlLarge.Left = pnlMid.Width + 4;
				pnlLarge.Height = pnlMid.Bottom - 3;
				Height = pnlMid.Bottom;
				Width = pnlMid.Width + pnlLarge.Width + 4;
			}
			else
				pnlLarge.Left = 0;

			tabControl1.Width = pnlLarge.Width;
			tabControl1.Height = pnlLarge.Height;
			// The tab control is sized first and then docked, so it fills pnlLarge from here on.
			tabControl1.Dock = DockStyle.Fill;
			// The picture box sits 5 pixels right of the import button and fills the tab; with the
			// button's right edge at 156 and a 574-pixel tab, Left is 161 and Width 574 - 161 - 3
			// = 410.
			pictureBox.Left = btnImport.Right + 5;
			pictureBox.Width = tabPage1.Width - pictureBox.Left - 3;
			pictureBox.Height = tabPage1.Height - pictureBox.Top - 5;
			pictureBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		}

		#endregion

		#region Image Handling

		/// <summary>
		/// Unlike the other clearing paths, it does not call Show, so the picture box keeps its
		/// current visibility.
		/// </summary>
		private void HideImage()
		{
			pictureBox.Image = null;
			btnDelete.Enabled = false;
			btnShowFullSizeImage.Enabled = false;
		}

		/// <summary>
		/// An image larger than the box in either dimension is zoomed to fit, a smaller one is
		/// centered at natural size; with a 410 x 150 box, a 500 x 100 image is zoomed and a 200 x
		/// 100 image centered.
		/// </summary>
		private void ShowImage(Image i)
		{
			if (i.Height > pictureBox.Height || i.Width > pictureBox.Width)
			{
				pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
			}
			else
			{
				pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
			}

			pictureBox.Show();

			// With display switched off, the size mode is set but the image is dropped and the
			// buttons disabled.
			if (DisplayImages)
			{
				pictureBox.Image = i;
				btnDelete.Enabled = true;
				btnShowFullSizeImage.Enabled = true;
			}
			else
			{
				HideImage();
			}
		}

		/// <summary>
		/// Needs a non-null entry; the picture shown comes from the dialog's stream, while the
		/// stored image is built from the file name.
		/// </summary>
		private void btnImport_Click(object sender, EventArgs e)
		{
			bool imageImported = false;
			openFileDialog.Filter = "Images (*.jpg, *.bmp, *.gif, *.png) |*.jpg;*.bmp;*.gif;*.png";
			openFileDialog.FileName = "";

			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				Image i = Image.FromStream(openFileDialog.OpenFile());

				//Store the image
				imageImported = true;

				try
				{
					// CheckedChanged runs synchronously inside this try, so its
					// DownloadImagesCheckedChanged call sees isImport as true; finally resets the
					// flag even if a handler throws.
					suspendShowImagesChanged = true;
					DisplayImages = true;
				}
				finally
				{
					suspendShowImagesChanged = false;
				}
				ShowImage(i);
				entry.Image = new TBSatelliteProxy<TBImage>(TBImage.FromFile(openFileDialog.FileName));

				imageImported = true;

				entryChanged = true;

				if (usedInLookUp || imageImported)
				{
					raiseTBEntryChanged();
				}
			}
		}

		/// <summary>
		/// Delete the image or raise event for TBEntriesChanged
		/// </summary>
		private void btnDelete_Click(object sender, EventArgs e)
		{
			// Single entry: after confirmation the image is removed from the entry and the change
			// raised at once. Multi-select: nothing is removed here; a confirmed request goes out
			// as the Image key with true through TBEntriesChanged.
			if (!multiSelect)
			{
				string messageText = RentaZoResourceManager.Instance.GetString("TBDirectEdit.WantDeleteImage");
				if (MessageBox.Show(ParentForm, messageText, AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					pictureBox.Image = null;
					pictureBox.Show();
					entry.Image = null;
					entryChanged = true;
					raiseTBEntryChanged();

					btnDelete.Enabled = false;
					btnShowFullSizeImage.Enabled = false;
				}
			}
			else
			{
				string messageCaption = AppDefines.AppName;
				string messageText = RentaZoResourceManager.Instance.GetString("TBDirectEdit.DeleteImagesMultiSelectMessage");
				if (MessageBox.Show(ParentForm, messageText, messageCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					if (TBEntriesChanged != null)
						TBEntriesChanged(this, new KeyValuePair<string, object>("Image", true));
				}
			}
		}

		/// <summary>
		/// Shows the image currently in the picture box in a modal form that is disposed after
		/// closing.
		/// </summary>
		private void btnShowFullSizeImage_Click(object sender, EventArgs e)
		{
			using (ShowImageForm showImageForm = new ShowImageForm(pictureBox.Image))
			{
				showImageForm.ShowDialog();
			}
		}

		#endregion

		#region Validation handling for Entry

		/// <summary>
		/// Makes the first ValidateEntry call always raise ValidChanged, even when the result
		/// equals the default false.
		/// </summary>
		bool validHasBeenFired;
		bool valid;

		/// <summary>
		/// Validation of the TBEntry
		/// </summary>
		/// <returns>
		/// if one ore more fields are invalid set the event (if not already set)
		/// </returns>
		public bool ValidateEntry()
		{
			bool isValid;

			// If Read-only mode then Entry is always invalid (don't record changes)
			if (editMode < EditMode.Update)
			{
				isValid = false;
			}
			// If no entry then invalid
			else if (entry == null)
			{
				isValid = false;
			}
			// If editing existing term then either side can be blank
			// otherwise both sides need to be non-blank
			else if (edit)
			{
				if (viewSize == ViewSizeType.Small)
				{
					isValid = txtLemma1.Text.Length > 0 || txtLemma2.Text.Length > 0;
				}
				else
				{
					isValid = entry.Languages.Count >= 1;
				}
			}
			else
			{
				if (viewSize == ViewSizeType.Small)
				{
					isValid = txtLemma1.Text.Length > 0 && txtLemma2.Text.Length > 0;
				}
				else
				{
					isValid = entry.Languages.Count >= 1;
				}
			}


			if (!validHasBeenFired || valid != isValid)
			{
				validHasBeenFired = true;
				valid = isValid;
				raiseIsValidChangedEventHandler();
			}
			return valid;
		}
	
		/// <summary>
		/// Small view writes exactly one source and one target term, replacing all existing terms
		/// in both languages. A lemma left empty still adds a default TBTerm with no text, unless
		/// the entry lacks that language, which then stays out. The larger views only copy the
		/// entry-level fields, because their terms are already held in the entry.
		/// </summary>
		public bool CommitChanges()
		{
			if (viewSize == ViewSizeType.Small)
			{
				// Both terms are created up front, so a language with an empty lemma still
				// receives an empty default term below.
				TBTerm sourceTerm = new TBTerm(), targetTerm = new TBTerm();

				string termText;
				if ((termText = txtLemma1.Text).Length > 0)
				{
                    // A language is added only when its lemma has text; a missing language with an
                    // empty lemma stays out and gets no term.
                    if(!entry.Languages.ContainsStrict(editTBEntryAlternativesControl1.Language)) entry.Languages.Add(new TBItem(editTBEntryAlternativesControl1.Language));
					if (editTBEntryMainMetaControl != null)
					{
						sourceTerm.CaseSense = EditTBEntryMainMetaControl.ConvertToCaseSense(editTBEntryMainMetaControl.cbCaseSense.SelectedIndex);
						sourceTerm.PartialMatch = EditTBEntryMainMetaControl.ConvertToPartialMatch(editTBEntryMainMetaControl.cbPrefixMatching.SelectedIndex);
					}

                    // Without custom prefix the text is used as typed; otherwise the helper fills
                    // the term and may return false, which ends the commit before any terms are
                    // cleared, though languages added above stay in the entry.
                    if (!customPrefixEnabled)
                    {
                        sourceTerm.Text = termText;
                    }
                    else if (!CustomPrefixMatchingHelperGui.UpdateTermMsgBox(termText, editTBEntryAlternativesControl1.Language, sourceTerm))
                    {
                        return false;
                    }
				}
				if ((termText = txtLemma2.Text).Length > 0)
				{
                    if(!entry.Languages.ContainsStrict(editTBEntryAlternativesControl2.Language)) entry.Languages.Add(new TBItem(editTBEntryAlternativesControl2.Language));
					if (editTBEntryMainMetaControl != null) targetTerm.IsForbidden = editTBEntryMainMetaControl.cbNonTerm.Checked;
                    if (!customPrefixEnabled)
                    {
                        targetTerm.Text = termText;
                    }
                    else if (!CustomPrefixMatchingHelperGui.UpdateTermMsgBox(termText, editTBEntryAlternativesControl2.Language, targetTerm))
                    {
                        return false;
                    }
				}
				// All four steps are clears before adds, so each present language ends with
				// exactly one term: the old ones are replaced, not merged.
				if(entry.Languages.ContainsStrict(editTBEntryAlternativesControl1.Language)) entry.Languages[editTBEntryAlternativesControl1.Language].Terms.Clear();
				if(entry.Languages.ContainsStrict(editTBEntryAlternativesControl2.Language)) entry.Languages[editTBEntryAlternativesControl2.Language].Terms.Clear();
				if(entry.Languages.ContainsStrict(editTBEntryAlternativesControl1.Language)) entry.Languages[editTBEntryAlternativesControl1.Language].Terms.Add(sourceTerm);
				if(entry.Languages.ContainsStrict(editTBEntryAlternativesControl2.Language)) entry.Languages[editTBEntryAlternativesControl2.Language].Terms.Add(targetTerm);
			}
			else
			{
				entry.Note = txtNote.Text;
				entry.Subject = txtSubject.Text;
				entry.Domain = txtDomain.Text;
				entry.ClientID = txtClient.Text;
				entry.ProjectID = txtProject.Text;
			}

			// The entry field is passed on; CommitEntry's parameter has the same name.
			return CommitEntry(edit, entry);
		}

		/// <summary>
		/// Update path: conflicts and deletions are handed to the dialog helpers, which read the
		/// entry field, not this parameter. Add path: fewer than two languages returns false
		/// without storing; ApplicationException and InvalidOperationException are reported through
		/// ExceptionHandler and the method still returns true, while other exceptions propagate.
		/// </summary>
		public bool CommitEntry(bool edit, TBEntry entry)
		{
			if (edit)
			{
				try
				{
					ProjectTBManager.Instance.UpdateEntry(entry, projectInfo);
					return true;
				}
				catch (OptimisticConcurrencyException)
				{
					return handleOptimisticConcurrencyException();
				}
				catch (EntryDeletedException)
				{
					return handleEntryDeletedException();
				}
			}
			else
			{
				if(entry.Languages.Count < 2) return false;
				try
				{
					ProjectTBManager.Instance.AddEntry(entry, projectInfo);
				}
				catch (ApplicationException ex)
				{
					ExceptionHandler.Instance.ProcessException(ex, true);
				}
				catch (InvalidOperationException ex)
				{
					ExceptionHandler.Instance.ProcessException(ex, true);
				}
				return true;
			}
		}

		/// <summary>
		/// Retry reloads the stored entry into the editor, discarding local edits, and returns
		/// false so the commit counts as not done; an entry gone since gets a message and false.
		/// Cancel returns true.
		/// </summary>
		private bool handleOptimisticConcurrencyException()
		{
			DialogResult answer = MessageBox.Show(
				ParentForm,
				RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.OptimisticConcurrencyException") + "\n\n" + RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.OptimisticConcurrencyExceptionUserQuestion"),
				AppDefines.AppName,
				MessageBoxButtons.RetryCancel,
				MessageBoxIcon.Exclamation);

			if (answer == DialogResult.Retry)
			{
				TBEntry newEntry = ProjectTBManager.Instance.GetEntry(entry.ID, projectInfo);
				if (newEntry == null) // It's been deleted since
				{
					MessageBox.Show(ParentForm, RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.EntryHasBeenDeletedException"), AppDefines.AppName);
					return false;
				}

				Entry = newEntry;
				return false;
			}
			else
				return true;
		}

		/// <summary>
		/// Yes stores the entry again as a new entry, No drops it; both return true. Cancel returns
		/// false.
		/// </summary>
		private bool handleEntryDeletedException()
		{
			DialogResult answer = MessageBox.Show(ParentForm,
												  RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.EntryHasBeenDeletedException") + "\n\n" + RentaZoResourceManager.Instance.GetString("Common.ExceptionHandler.EntryHasBeenDeletedExceptionUserQuestion"),
												  AppDefines.AppName, MessageBoxButtons.YesNoCancel,
												  MessageBoxIcon.Exclamation);
			if (answer == DialogResult.Yes)
			{
				ProjectTBManager.Instance.AddEntry(entry, projectInfo);
				return true;
			}
			else if (answer == DialogResult.No)
				return true;

			return false;
		}

		#endregion

		#region Form-Handling

		/// <summary>
		/// If nothing is marked changed yet, the Leave logic of every metadata box and of the
		/// panels' text boxes runs first, since focus may leave without those boxes firing Leave;
		/// any change flag then triggers SaveChanges.
		/// </summary>
		private void EditTBEntryControl_Leave(object sender, EventArgs e)
		{
			if (!entryChanged)
			{
				TxtEntryField_Leave(txtNote, null);
				TxtEntryField_Leave(txtProject, null);
				TxtEntryField_Leave(txtClient, null);
				TxtEntryField_Leave(txtDomain, null);
				TxtEntryField_Leave(txtSubject, null);

				editTBEntryAlternativesControl1.ForceLeaveOnTextboxes();
				editTBEntryAlternativesControl2.ForceLeaveOnTextboxes();
			}

			if (editTBEntryAlternativesControl1.termChanged || editTBEntryAlternativesControl2.termChanged || entryChanged)
			{
				SaveChanges();
			}
		}

		/// <summary>
		/// The entry and image IDs must match the current entry, so a late load for an entry no
		/// longer shown is ignored; Invoke runs the update on the UI thread.
		/// </summary>
		public void ImageLoaded(TBEntry loadedImageEntry)
		{
			if (loadedImageEntry == null || entry == null) return;

			Invoke((MethodInvoker)delegate
			{
				if (loadedImageEntry.ID == entry.ID &&
					entry.Image != null && loadedImageEntry.Image.ID == entry.Image.ID)
				{
					entry.Image.LoadResource(loadedImageEntry.Image.Data);
					if (entry.Image != null && entry.Image.IsLoaded)
					{
						ShowImage(Image.FromStream(entry.Image.Data.ImageBytes));
					}
					else
					{
						pictureBox.Image = null;
						pictureBox.Show();
						btnDelete.Enabled = false;
						btnShowFullSizeImage.Enabled = false;
					}
				}
			});
		}

		/// <summary>
		/// Runs the same logic as the control losing focus, for callers that switch entries.
		/// </summary>
		public void SaveChangesIfWasModification()
		{
			EditTBEntryControl_Leave(null, null);
		}

		/// <summary>
		/// Clears the change flags without writing anything, for use once the entry has been stored
		/// elsewhere.
		/// </summary>
		public void EntrySaved()
		{
			entryChanged = false;
			editTBEntryAlternativesControl1.termChanged = false;
			editTBEntryAlternativesControl2.termChanged = false;
		}

		#endregion

		#region Events to fire when some changes happens in Entry-level data

		/// <summary>
		/// Only when used in lookup: each keystroke raises TBEntryChanged, except while the Entry
		/// setter fills the boxes.
		/// </summary>
		private void TxtEntryField_TextChanged(object sender, EventArgs e)
		{
			if (usedInLookUp && !init)
			{
				raiseTBEntryChanged();
			}
		}

		/// <summary>
		/// The sender must be one of the five RTLSupportedTextBox boxes keyed in
		/// multiSelectEntryFieldValues.
		/// </summary>
		private void TxtEntryField_Enter(object sender, EventArgs e)
		{
			RTLSupportedTextBox currentTextBox = (RTLSupportedTextBox)sender;
			if (multiSelect)
			{
				multiSelectEntryFieldValues[currentTextBox.Name].Value = currentTextBox.Text;
			}
		}

		/// <summary>
		/// Single entry: a text differing from the entry's value marks it changed. Multi-select: a
		/// text differing from the Enter snapshot asks for confirmation; e.g. snapshot empty and
		/// Legal typed in Domain formats TBDirectEdit.DomainMultiSelectMessage with Legal, Yes
		/// reports Domain = Legal and updates the snapshot, No clears the box.
		/// </summary>
		private void TxtEntryField_Leave(object sender, EventArgs e)
		{
			RTLSupportedTextBox currentTextBox = (RTLSupportedTextBox)sender;
			if (!multiSelect)
			{
				if (entry == null) return;

				string entryFieldValue = GetEntryFieldValue(entry, currentTextBox);
				if (currentTextBox.Text != entryFieldValue)
				{
					entryChanged = true;
				}
			}
			else
			{
				// Ask user interactively
				EntryField enf = multiSelectEntryFieldValues[currentTextBox.Name];
				if (currentTextBox.Text != enf.Value)
				{
					string messageCaption = AppDefines.AppName;
					string messageText = string.Format(RentaZoResourceManager.Instance.GetString("TBDirectEdit." + enf.Name + "MultiSelectMessage"), currentTextBox.Text);
					if (MessageBox.Show(ParentForm, messageText, messageCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{
						if (TBEntriesChanged != null)
							TBEntriesChanged(this, new KeyValuePair<string, object>(enf.Name, currentTextBox.Text));
						enf.Value = currentTextBox.Text;
					}
					else
					{
						currentTextBox.Text = "";
					}
				}
			}
		}

		/// <summary>
		/// Returns null for any box outside the five metadata fields.
		/// </summary>
		private string GetEntryFieldValue(TBEntry entry, RTLSupportedTextBox textBox)
		{
			if (textBox == txtNote) return entry.Note;
			if (textBox == txtProject) return entry.ProjectID;
			if (textBox == txtClient) return entry.ClientID;
			if (textBox == txtDomain) return entry.Domain;
			if (textBox == txtSubject) return entry.Subject;
			return null;
		}

		/// <summary>
		/// Name is fixed at construction; Value is the mutable snapshot that Enter and Leave
		/// update.
		/// </summary>
		private class EntryField
		{
			public readonly string Name;
			public string Value { get; set; }

			public EntryField(string name, string value)
			{
				Name = name;
				Value = value;
			}
		}
		#endregion

		#region Reminder/toggle balloon about disabled image downloads

		/// <summary>
		/// The reminder applies only when the download check box is visible, enabled and unchecked,
		/// the entry has an image that is not missing, and the image tab (index 1) is selected.
		/// </summary>
		bool needToShowReminderBalloon()
		{
			return cbDownloadImages.Visible && cbDownloadImages.Enabled && !cbDownloadImages.Checked &&
				entry != null && entry.Image != null && !entry.Image.IsMissing &&
				tabControl1.SelectedIndex == 1;
		}

		void triggerToggleImageReminder()
		{
			if (needToShowReminderBalloon())
			{
				// Switching the timer off and on restarts its interval from now.
				tmrImageReminder.Enabled = false;
				tmrImageReminder.Enabled = true;
			}
			else
			{
				tmrImageReminder.Enabled = false;
				// Stops a pending reminder and hides a balloon already showing.
				tipImageReminder.Hide(cbDownloadImages);
			}
		}

		void resetRTLAlignment()
		{
			foreach (RTLSupportedTextBox textBox in new[] { txtNote, txtProject, txtClient, txtDomain, txtSubject})
			{
				textBox.ResetRTLCheckFlag();
			}
		}

		private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
		{
			triggerToggleImageReminder();
		}

		/// <summary>
		/// The conditions are checked again when the timer fires, since tab or check box may have
		/// changed during the interval; the timer is then stopped, so each trigger yields at most
		/// one balloon.
		/// </summary>
		private void tmrImageReminder_Tick(object sender, EventArgs e)
		{
			if (needToShowReminderBalloon())
			{
				string title = RentaZoResourceManager.Instance.GetString("TBDirectEdit.ImagesDisabledReminder.Title");
				string text = RentaZoResourceManager.Instance.GetString("TBDirectEdit.ImagesDisabledReminder.Text");

				tipImageReminder.ToolTipTitle = title;
				Point loc = new Point(50, 50);
				// Placed 50 pixels into the picture box and shown for 5000 milliseconds.
				tipImageReminder.Show(text, pictureBox, loc, 5000);
				tipImageReminder.Show(text, pictureBox, loc, 5000);
			}

			tmrImageReminder.Enabled = false;
		}

		#endregion

		#region Image downloading handling methods

		public enum ControlAccessibility { Enabled, Disabled, Hidden };

		/// <summary>
		/// Enabled shows an active box, Disabled shows it greyed, Hidden hides and disables it.
		/// </summary>
		public ControlAccessibility DisplayImagesCheckBoxAccessiblity
		{
			set
			{
				switch (value)
				{
					case ControlAccessibility.Enabled:
						cbDownloadImages.Enabled = true;
						cbDownloadImages.Visible = true;
						break;
					case ControlAccessibility.Disabled:
						cbDownloadImages.Enabled = false;
						cbDownloadImages.Visible = true;
						break;
					case ControlAccessibility.Hidden:
						cbDownloadImages.Enabled = false;
						cbDownloadImages.Visible = false;
						break;
				}
			}
		}

		/// <summary>
		/// Backed directly by the check box; the setter writes only on a real change, so
		/// CheckedChanged fires only then.
		/// </summary>
		public bool DisplayImages
		{
			get { return cbDownloadImages.Checked; }
			set
			{
				if (cbDownloadImages.Checked != value)
				{
					cbDownloadImages.Checked = value;
				}
			}
		}

		/// <summary>
		/// Listeners are told first, then the reminder is re-evaluated and the picture shown or
		/// hidden to match the new state.
		/// </summary>
		private void cbDownloadImages_CheckedChanged(object sender, EventArgs e)
		{
            if (DownloadImagesCheckedChanged != null)
                DownloadImagesCheckedChanged(cbDownloadImages.Checked, suspendShowImagesChanged);
            triggerToggleImageReminder();

			if (DisplayImages && entry != null && Entry.Image != null && Entry.Image.IsLoaded)
			{
				ShowImage(Image.FromStream(entry.Image.Data.ImageBytes));
			}
			else
			{
				HideImage();
			}
		}
		#endregion

		#region Entry is changed, but entry was not committed (Bug 11623)

		/// <summary>
		/// True if either term panel reports a term not yet committed.
		/// </summary>
		public bool HasUncommittedTerms()
		{
			return (editTBEntryAlternativesControl1.HasUncommittedTerm() || editTBEntryAlternativesControl2.HasUncommittedTerm());
		}

		#endregion

		#region ToolTip for metafields

		/// <summary>
		/// The balloon appears only when the text is wider than the box, for example a long client
		/// name cut off at the edge.
		/// </summary>
		private void txtMetaField_Enter(object sender, EventArgs e)
		{
			TextBox textBox = sender as TextBox;
			int txtWidth = TextRenderer.MeasureText(textBox.Text, textBox.Font).Width;
			if (txtWidth > textBox.Width)
			{
				toolTip = new ToolTip();
				toolTip.InitialDelay = 0;
				toolTip.IsBalloon = true;
				toolTip.Show(textBox.Text, textBox, 0);
			}
		}

		private void txtMetaField_Leave(object sender, EventArgs e)
		{
			if (toolTip != null)
			{
				toolTip.Dispose();
			}
		}

		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.pnlSmall = new System.Windows.Forms.Panel();
            this.txtLemma2 = new System.Windows.Forms.TextBox();
            this.lblLemma2 = new System.Windows.Forms.Label();
            this.txtLemma1 = new System.Windows.Forms.TextBox();
            this.lblLemma1 = new System.Windows.Forms.Label();
            this.editTBEntryAlternativesControl2 = new RentaZo.Termbase.GUI.EditTBEntryAlternativesControl();
            this.editTBEntryAlternativesControl1 = new RentaZo.Termbase.GUI.EditTBEntryAlternativesControl();
            this.lblLang1 = new System.Windows.Forms.Label();
            this.lblLang1Name = new System.Windows.Forms.Label();
            this.lblLang2 = new System.Windows.Forms.Label();
            this.lblLang2Name = new System.Windows.Forms.Label();
            this.pnlLarge = new System.Windows.Forms.Panel();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.txtModifiedAt = new System.Windows.Forms.TextBox();
            this.lblModifiedAt = new System.Windows.Forms.Label();
            this.txtCreatedAt = new System.Windows.Forms.TextBox();
            this.lblCreatedAt = new System.Windows.Forms.Label();
            this.lblSubject = new System.Windows.Forms.Label();
            this.txtModifiedBy = new System.Windows.Forms.TextBox();
            this.txtSubject = new RentaZo.Termbase.GUI.RTLSupportedTextBox();
            this.lblClient = new System.Windows.Forms.Label();
            this.lblModifiedBy = new System.Windows.Forms.Label();
            this.lblCreatedBy = new System.Windows.Forms.Label();
            this.txtClient = new RentaZo.Termbase.GUI.RTLSupportedTextBox();
            this.txtCreatedBy = new System.Windows.Forms.TextBox();
            this.lblDomain = new System.Windows.Forms.Label();
            this.txtDomain = new RentaZo.Termbase.GUI.RTLSupportedTextBox();
            this.lblProject = new System.Windows.Forms.Label();
            this.txtProject = new RentaZo.Termbase.GUI.RTLSupportedTextBox();
            this.lblID = new System.Windows.Forms.Label();
            this.txtID = new System.Windows.Forms.TextBox();
            this.lblNote = new System.Windows.Forms.Label();
            this.txtNote = new RentaZo.Termbase.GUI.RTLSupportedTextBox();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.cbDownloadImages = new System.Windows.Forms.CheckBox();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.btnImport = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnShowFullSizeImage = new System.Windows.Forms.Button();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.tmrImageReminder = new System.Windows.Forms.Timer(this.components);
            this.tipImageReminder = new System.Windows.Forms.ToolTip(this.components);
            this.pnlMid = new System.Windows.Forms.TableLayoutPanel();
            this.pnlLangs = new System.Windows.Forms.TableLayoutPanel();
            this.pnlSmall.SuspendLayout();
            this.pnlLarge.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.pnlMid.SuspendLayout();
            this.pnlLangs.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlSmall
            // 
            this.pnlSmall.Controls.Add(this.txtLemma2);
            this.pnlSmall.Controls.Add(this.lblLemma2);
            this.pnlSmall.Controls.Add(this.txtLemma1);
            this.pnlSmall.Controls.Add(this.lblLemma1);
            this.pnlSmall.Location = new System.Drawing.Point(0, 16);
            this.pnlSmall.Name = "pnlSmall";
            this.pnlSmall.Size = new System.Drawing.Size(496, 26);
            this.pnlSmall.TabIndex = 4;
            // 
            // txtLemma2
            // 
            this.txtLemma2.Location = new System.Drawing.Point(344, 3);
            this.txtLemma2.Name = "txtLemma2";
            this.txtLemma2.Size = new System.Drawing.Size(150, 20);
            this.txtLemma2.TabIndex = 3;
            this.txtLemma2.TextChanged += new System.EventHandler(this.txtLemma_TextChanged);
            // 
            // lblLemma2
            // 
            this.lblLemma2.Location = new System.Drawing.Point(252, 6);
            this.lblLemma2.Name = "lblLemma2";
            this.lblLemma2.Size = new System.Drawing.Size(87, 13);
            this.lblLemma2.TabIndex = 2;
            this.lblLemma2.Text = "&Lemma";
            // 
            // txtLemma1
            // 
            this.txtLemma1.Location = new System.Drawing.Point(96, 3);
            this.txtLemma1.Name = "txtLemma1";
            this.txtLemma1.Size = new System.Drawing.Size(148, 20);
            this.txtLemma1.TabIndex = 1;
            this.txtLemma1.TextChanged += new System.EventHandler(this.txtLemma_TextChanged);
            // 
            // lblLemma1
            // 
            this.lblLemma1.Location = new System.Drawing.Point(3, 6);
            this.lblLemma1.Name = "lblLemma1";
            this.lblLemma1.Size = new System.Drawing.Size(87, 13);
            this.lblLemma1.TabIndex = 0;
            this.lblLemma1.Text = "&Lemma";
            this.lblLemma1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // editTBEntryAlternativesControl2
            // 
            this.editTBEntryAlternativesControl2.Langsett = null;
            this.editTBEntryAlternativesControl2.Location = new System.Drawing.Point(301, 3);
            this.editTBEntryAlternativesControl2.Name = "editTBEntryAlternativesControl2";
            this.editTBEntryAlternativesControl2.ResizeMode = RentaZo.Termbase.GUI.ResizeModes.NoResize;
            this.editTBEntryAlternativesControl2.Size = new System.Drawing.Size(292, 179);
            this.editTBEntryAlternativesControl2.TabIndex = 1;
            this.editTBEntryAlternativesControl2.TermText = "";
            this.editTBEntryAlternativesControl2.TBLanguageSectionChanged += new RentaZo.Termbase.GUI.EditTBEntryAlternativesControl.TBLanguageSectionChangedEventHandler(this.editTBEntryAlternativesControl_TBLanguageSectionChanged);
            // 
            // editTBEntryAlternativesControl1
            // 
            this.editTBEntryAlternativesControl1.Langsett = null;
            this.editTBEntryAlternativesControl1.Location = new System.Drawing.Point(3, 3);
            this.editTBEntryAlternativesControl1.Name = "editTBEntryAlternativesControl1";
            this.editTBEntryAlternativesControl1.ResizeMode = RentaZo.Termbase.GUI.ResizeModes.NoResize;
            this.editTBEntryAlternativesControl1.Size = new System.Drawing.Size(292, 179);
            this.editTBEntryAlternativesControl1.TabIndex = 0;
            this.editTBEntryAlternativesControl1.TermText = "";
            this.editTBEntryAlternativesControl1.TBLanguageSectionChanged += new RentaZo.Termbase.GUI.EditTBEntryAlternativesControl.TBLanguageSectionChangedEventHandler(this.editTBEntryAlternativesControl_TBLanguageSectionChanged);
            // 
            // lblLang1
            // 
            this.lblLang1.Location = new System.Drawing.Point(3, 0);
            this.lblLang1.Name = "lblLang1";
            this.lblLang1.Size = new System.Drawing.Size(87, 16);
            this.lblLang1.TabIndex = 0;
            this.lblLang1.Text = "Language";
            // 
            // lblLang1Name
            // 
            this.lblLang1Name.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblLang1Name.Location = new System.Drawing.Point(96, 0);
            this.lblLang1Name.Name = "lblLang1Name";
            this.lblLang1Name.Size = new System.Drawing.Size(199, 16);
            this.lblLang1Name.TabIndex = 1;
            this.lblLang1Name.Text = "Language1";
            // 
            // lblLang2
            // 
            this.lblLang2.Location = new System.Drawing.Point(301, 0);
            this.lblLang2.Name = "lblLang2";
            this.lblLang2.Size = new System.Drawing.Size(87, 16);
            this.lblLang2.TabIndex = 2;
            this.lblLang2.Text = "Language";
            // 
            // lblLang2Name
            // 
            this.lblLang2Name.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblLang2Name.Location = new System.Drawing.Point(394, 0);
            this.lblLang2Name.Name = "lblLang2Name";
            this.lblLang2Name.Size = new System.Drawing.Size(199, 16);
            this.lblLang2Name.TabIndex = 3;
            this.lblLang2Name.Text = "Language2";
            // 
            // pnlLarge
            // 
            this.pnlLarge.Controls.Add(this.tabControl1);
            this.pnlLarge.Enabled = false;
            this.pnlLarge.Location = new System.Drawing.Point(7, 206);
            this.pnlLarge.MinimumSize = new System.Drawing.Size(426, 156);
            this.pnlLarge.Name = "pnlLarge";
            this.pnlLarge.Size = new System.Drawing.Size(584, 197);
            this.pnlLarge.TabIndex = 4;
            this.pnlLarge.Visible = false;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(582, 198);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.txtModifiedAt);
            this.tabPage1.Controls.Add(this.lblModifiedAt);
            this.tabPage1.Controls.Add(this.txtCreatedAt);
            this.tabPage1.Controls.Add(this.lblCreatedAt);
            this.tabPage1.Controls.Add(this.lblSubject);
            this.tabPage1.Controls.Add(this.txtModifiedBy);
            this.tabPage1.Controls.Add(this.txtSubject);
            this.tabPage1.Controls.Add(this.lblClient);
            this.tabPage1.Controls.Add(this.lblModifiedBy);
            this.tabPage1.Controls.Add(this.lblCreatedBy);
            this.tabPage1.Controls.Add(this.txtClient);
            this.tabPage1.Controls.Add(this.txtCreatedBy);
            this.tabPage1.Controls.Add(this.lblDomain);
            this.tabPage1.Controls.Add(this.txtDomain);
            this.tabPage1.Controls.Add(this.lblProject);
            this.tabPage1.Controls.Add(this.txtProject);
            this.tabPage1.Controls.Add(this.lblID);
            this.tabPage1.Controls.Add(this.txtID);
            this.tabPage1.Controls.Add(this.lblNote);
            this.tabPage1.Controls.Add(this.txtNote);
            this.tabPage1.Location = new System.Drawing.Point(4, 22);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage1.Size = new System.Drawing.Size(574, 172);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Entry-level data";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // txtModifiedAt
            // 
            this.txtModifiedAt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtModifiedAt.Location = new System.Drawing.Point(390, 148);
            this.txtModifiedAt.Name = "txtModifiedAt";
            this.txtModifiedAt.ReadOnly = true;
            this.txtModifiedAt.Size = new System.Drawing.Size(181, 20);
            this.txtModifiedAt.TabIndex = 19;
            // 
            // lblModifiedAt
            // 
            this.lblModifiedAt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblModifiedAt.Location = new System.Drawing.Point(298, 152);
            this.lblModifiedAt.Name = "lblModifiedAt";
            this.lblModifiedAt.Size = new System.Drawing.Size(88, 16);
            this.lblModifiedAt.TabIndex = 18;
            this.lblModifiedAt.Text = "Modified at";
            this.lblModifiedAt.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtCreatedAt
            // 
            this.txtCreatedAt.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCreatedAt.Location = new System.Drawing.Point(390, 124);
            this.txtCreatedAt.Name = "txtCreatedAt";
            this.txtCreatedAt.ReadOnly = true;
            this.txtCreatedAt.Size = new System.Drawing.Size(181, 20);
            this.txtCreatedAt.TabIndex = 15;
            // 
            // lblCreatedAt
            // 
            this.lblCreatedAt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblCreatedAt.Location = new System.Drawing.Point(298, 128);
            this.lblCreatedAt.Name = "lblCreatedAt";
            this.lblCreatedAt.Size = new System.Drawing.Size(88, 16);
            this.lblCreatedAt.TabIndex = 14;
            this.lblCreatedAt.Text = "Created at";
            this.lblCreatedAt.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblSubject
            // 
            this.lblSubject.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblSubject.Location = new System.Drawing.Point(298, 104);
            this.lblSubject.Name = "lblSubject";
            this.lblSubject.Size = new System.Drawing.Size(88, 16);
            this.lblSubject.TabIndex = 10;
            this.lblSubject.Text = "&Subject";
            this.lblSubject.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtModifiedBy
            // 
            this.txtModifiedBy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtModifiedBy.Location = new System.Drawing.Point(92, 148);
            this.txtModifiedBy.Name = "txtModifiedBy";
            this.txtModifiedBy.ReadOnly = true;
            this.txtModifiedBy.Size = new System.Drawing.Size(181, 20);
            this.txtModifiedBy.TabIndex = 17;
            // 
            // txtSubject
            // 
            this.txtSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtSubject.Location = new System.Drawing.Point(390, 100);
            this.txtSubject.Name = "txtSubject";
            this.txtSubject.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtSubject.Size = new System.Drawing.Size(181, 20);
            this.txtSubject.TabIndex = 11;
            this.txtSubject.TextChanged += new System.EventHandler(this.TxtEntryField_TextChanged);
            this.txtSubject.Enter += new System.EventHandler(this.TxtEntryField_Enter);
            this.txtSubject.Leave += new System.EventHandler(this.TxtEntryField_Leave);
            // 
            // lblClient
            // 
            this.lblClient.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblClient.Location = new System.Drawing.Point(298, 80);
            this.lblClient.Name = "lblClient";
            this.lblClient.Size = new System.Drawing.Size(88, 16);
            this.lblClient.TabIndex = 6;
            this.lblClient.Text = "Clie&nt";
            this.lblClient.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblModifiedBy
            // 
            this.lblModifiedBy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblModifiedBy.Location = new System.Drawing.Point(0, 152);
            this.lblModifiedBy.Name = "lblModifiedBy";
            this.lblModifiedBy.Size = new System.Drawing.Size(88, 16);
            this.lblModifiedBy.TabIndex = 16;
            this.lblModifiedBy.Text = "Modified by";
            this.lblModifiedBy.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblCreatedBy
            // 
            this.lblCreatedBy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblCreatedBy.Location = new System.Drawing.Point(0, 128);
            this.lblCreatedBy.Name = "lblCreatedBy";
            this.lblCreatedBy.Size = new System.Drawing.Size(88, 16);
            this.lblCreatedBy.TabIndex = 12;
            this.lblCreatedBy.Text = "Created by";
            this.lblCreatedBy.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtClient
            // 
            this.txtClient.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtClient.Location = new System.Drawing.Point(390, 76);
            this.txtClient.Name = "txtClient";
            this.txtClient.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtClient.Size = new System.Drawing.Size(181, 20);
            this.txtClient.TabIndex = 7;
            this.txtClient.TextChanged += new System.EventHandler(this.TxtEntryField_TextChanged);
            this.txtClient.Enter += new System.EventHandler(this.TxtEntryField_Enter);
            this.txtClient.Leave += new System.EventHandler(this.TxtEntryField_Leave);
            // 
            // txtCreatedBy
            // 
            this.txtCreatedBy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCreatedBy.Location = new System.Drawing.Point(92, 124);
            this.txtCreatedBy.Name = "txtCreatedBy";
            this.txtCreatedBy.ReadOnly = true;
            this.txtCreatedBy.Size = new System.Drawing.Size(181, 20);
            this.txtCreatedBy.TabIndex = 13;
            // 
            // lblDomain
            // 
            this.lblDomain.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblDomain.Location = new System.Drawing.Point(0, 104);
            this.lblDomain.Name = "lblDomain";
            this.lblDomain.Size = new System.Drawing.Size(88, 16);
            this.lblDomain.TabIndex = 8;
            this.lblDomain.Text = "&Domain";
            this.lblDomain.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtDomain
            // 
            this.txtDomain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDomain.Location = new System.Drawing.Point(92, 100);
            this.txtDomain.Name = "txtDomain";
            this.txtDomain.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtDomain.Size = new System.Drawing.Size(181, 20);
            this.txtDomain.TabIndex = 9;
            this.txtDomain.TextChanged += new System.EventHandler(this.TxtEntryField_TextChanged);
            this.txtDomain.Enter += new System.EventHandler(this.TxtEntryField_Enter);
            this.txtDomain.Leave += new System.EventHandler(this.TxtEntryField_Leave);
            // 
            // lblProject
            // 
            this.lblProject.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblProject.Location = new System.Drawing.Point(0, 80);
            this.lblProject.Name = "lblProject";
            this.lblProject.Size = new System.Drawing.Size(88, 16);
            this.lblProject.TabIndex = 4;
            this.lblProject.Text = "&Project";
            this.lblProject.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtProject
            // 
            this.txtProject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtProject.Location = new System.Drawing.Point(92, 76);
            this.txtProject.Name = "txtProject";
            this.txtProject.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtProject.Size = new System.Drawing.Size(181, 20);
            this.txtProject.TabIndex = 5;
            this.txtProject.TextChanged += new System.EventHandler(this.TxtEntryField_TextChanged);
            this.txtProject.Enter += new System.EventHandler(this.TxtEntryField_Enter);
            this.txtProject.Leave += new System.EventHandler(this.TxtEntryField_Leave);
            // 
            // lblID
            // 
            this.lblID.Location = new System.Drawing.Point(0, 8);
            this.lblID.Name = "lblID";
            this.lblID.Size = new System.Drawing.Size(88, 14);
            this.lblID.TabIndex = 0;
            this.lblID.Text = "ID";
            this.lblID.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtID
            // 
            this.txtID.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtID.Location = new System.Drawing.Point(92, 4);
            this.txtID.Name = "txtID";
            this.txtID.ReadOnly = true;
            this.txtID.Size = new System.Drawing.Size(90, 20);
            this.txtID.TabIndex = 1;
            // 
            // lblNote
            // 
            this.lblNote.Location = new System.Drawing.Point(0, 32);
            this.lblNote.Name = "lblNote";
            this.lblNote.Size = new System.Drawing.Size(88, 14);
            this.lblNote.TabIndex = 2;
            this.lblNote.Text = "&Note";
            this.lblNote.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtNote
            // 
            this.txtNote.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtNote.Location = new System.Drawing.Point(92, 28);
            this.txtNote.Multiline = true;
            this.txtNote.Name = "txtNote";
            this.txtNote.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtNote.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtNote.Size = new System.Drawing.Size(479, 44);
            this.txtNote.TabIndex = 3;
            this.txtNote.TextChanged += new System.EventHandler(this.TxtEntryField_TextChanged);
            this.txtNote.Enter += new System.EventHandler(this.TxtEntryField_Enter);
            this.txtNote.Leave += new System.EventHandler(this.TxtEntryField_Leave);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.cbDownloadImages);
            this.tabPage2.Controls.Add(this.pictureBox);
            this.tabPage2.Controls.Add(this.btnImport);
            this.tabPage2.Controls.Add(this.btnDelete);
            this.tabPage2.Controls.Add(this.btnShowFullSizeImage);
            this.tabPage2.Location = new System.Drawing.Point(4, 22);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage2.Size = new System.Drawing.Size(574, 172);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "Image";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // cbDownloadImages
            // 
            this.cbDownloadImages.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbDownloadImages.Location = new System.Drawing.Point(6, 126);
            this.cbDownloadImages.Name = "cbDownloadImages";
            this.cbDownloadImages.Size = new System.Drawing.Size(150, 17);
            this.cbDownloadImages.TabIndex = 4;
            this.cbDownloadImages.Text = "Show images";
            this.cbDownloadImages.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.cbDownloadImages.UseVisualStyleBackColor = true;
            this.cbDownloadImages.CheckedChanged += new System.EventHandler(this.cbDownloadImages_CheckedChanged);
            // 
            // pictureBox
            // 
            this.pictureBox.BackColor = System.Drawing.SystemColors.Window;
            this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox.Location = new System.Drawing.Point(161, 6);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(323, 162);
            this.pictureBox.TabIndex = 3;
            this.pictureBox.TabStop = false;
            // 
            // btnImport
            // 
            this.btnImport.Location = new System.Drawing.Point(6, 6);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(150, 36);
            this.btnImport.TabIndex = 2;
            this.btnImport.Text = "Import new image";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(6, 46);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(150, 36);
            this.btnDelete.TabIndex = 1;
            this.btnDelete.Text = "Delete image";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnShowFullSizeImage
            // 
            this.btnShowFullSizeImage.Location = new System.Drawing.Point(6, 86);
            this.btnShowFullSizeImage.Name = "btnShowFullSizeImage";
            this.btnShowFullSizeImage.Size = new System.Drawing.Size(150, 34);
            this.btnShowFullSizeImage.TabIndex = 0;
            this.btnShowFullSizeImage.Text = "Show full-size image";
            this.btnShowFullSizeImage.UseVisualStyleBackColor = true;
            this.btnShowFullSizeImage.Click += new System.EventHandler(this.btnShowFullSizeImage_Click);
            // 
            // openFileDialog
            // 
            this.openFileDialog.FileName = "openFileDialog";
            // 
            // tmrImageReminder
            // 
            this.tmrImageReminder.Interval = 800;
            this.tmrImageReminder.Tick += new System.EventHandler(this.tmrImageReminder_Tick);
            // 
            // tipImageReminder
            // 
            this.tipImageReminder.AutoPopDelay = 5000;
            this.tipImageReminder.InitialDelay = 0;
            this.tipImageReminder.IsBalloon = true;
            this.tipImageReminder.ReshowDelay = 0;
            this.tipImageReminder.ShowAlways = true;
            this.tipImageReminder.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            this.tipImageReminder.UseAnimation = false;
            // 
            // pnlMid
            // 
            this.pnlMid.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.pnlMid.ColumnCount = 2;
            this.pnlMid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlMid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlMid.Controls.Add(this.editTBEntryAlternativesControl2, 1, 0);
            this.pnlMid.Controls.Add(this.editTBEntryAlternativesControl1, 0, 0);
            this.pnlMid.Enabled = false;
            this.pnlMid.Location = new System.Drawing.Point(0, 16);
            this.pnlMid.Name = "pnlMid";
            this.pnlMid.RowCount = 1;
            this.pnlMid.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.pnlMid.Size = new System.Drawing.Size(596, 190);
            this.pnlMid.TabIndex = 5;
            // 
            // pnlLangs
            // 
            this.pnlLangs.ColumnCount = 4;
            this.pnlLangs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.pnlLangs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlLangs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.pnlLangs.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.pnlLangs.Controls.Add(this.lblLang1, 0, 0);
            this.pnlLangs.Controls.Add(this.lblLang1Name, 1, 0);
            this.pnlLangs.Controls.Add(this.lblLang2, 2, 0);
            this.pnlLangs.Controls.Add(this.lblLang2Name, 3, 0);
            this.pnlLangs.Location = new System.Drawing.Point(0, 0);
            this.pnlLangs.Name = "pnlLangs";
            this.pnlLangs.RowCount = 1;
            this.pnlLangs.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.pnlLangs.Size = new System.Drawing.Size(596, 16);
            this.pnlLangs.TabIndex = 8;
            // 
            // EditTBEntryControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlMid);
            this.Controls.Add(this.pnlLangs);
            this.Controls.Add(this.pnlSmall);
            this.Controls.Add(this.pnlLarge);
            this.Name = "EditTBEntryControl";
            this.Size = new System.Drawing.Size(596, 406);
            this.Leave += new System.EventHandler(this.EditTBEntryControl_Leave);
            this.pnlSmall.ResumeLayout(false);
            this.pnlSmall.PerformLayout();
            this.pnlLarge.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.tabPage2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.pnlMid.ResumeLayout(false);
            this.pnlLangs.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		/// <summary>
		/// Container owning tmrImageReminder and tipImageReminder, disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Holds the two lemma boxes; shown only in Small view.
		/// </summary>
		private System.Windows.Forms.Panel pnlSmall;
		/// <summary>
		/// Target-language term panel; its section events are cross-wired to the source panel.
		/// </summary>
		private EditTBEntryAlternativesControl editTBEntryAlternativesControl2;
		/// <summary>
		/// Source-language term panel; the source language, case settings and custom prefix checks
		/// are tied to it.
		/// </summary>
		private EditTBEntryAlternativesControl editTBEntryAlternativesControl1;
		private System.Windows.Forms.TextBox txtLemma2;
		private System.Windows.Forms.Label lblLemma2;
		private System.Windows.Forms.Label lblLang1;
		private System.Windows.Forms.Label lblLang1Name;
		private System.Windows.Forms.Label lblLang2;
		private System.Windows.Forms.Label lblLang2Name;
		/// <summary>
		/// Holds the tab control; shown only in Large view.
		/// </summary>
		private System.Windows.Forms.Panel pnlLarge;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private RTLSupportedTextBox txtNote;
		/// <summary>
		/// Image tab at index 1, the index needToShowReminderBalloon checks.
		/// </summary>
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.PictureBox pictureBox;
		private System.Windows.Forms.Button btnImport;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.Button btnShowFullSizeImage;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.CheckBox cbDownloadImages;
		private System.Windows.Forms.Label lblNote;
		private System.Windows.Forms.Label lblID;
		private System.Windows.Forms.TextBox txtID;
		private System.Windows.Forms.Label lblDomain;
		private RTLSupportedTextBox txtDomain;
		private System.Windows.Forms.Label lblProject;
		private RTLSupportedTextBox txtProject;
		private System.Windows.Forms.Label lblSubject;
		private System.Windows.Forms.TextBox txtModifiedBy;
		private RTLSupportedTextBox txtSubject;
		private System.Windows.Forms.Label lblClient;
		private System.Windows.Forms.Label lblModifiedBy;
		private System.Windows.Forms.Label lblCreatedBy;
		private RTLSupportedTextBox txtClient;
		private System.Windows.Forms.TextBox txtCreatedBy;
		private System.Windows.Forms.TextBox txtModifiedAt;
		private System.Windows.Forms.Label lblModifiedAt;
		private System.Windows.Forms.TextBox txtCreatedAt;
		private System.Windows.Forms.Label lblCreatedAt;
		/// <summary>
		/// Single-shot reminder timer, restarted by triggerToggleImageReminder.
		/// </summary>
		private System.Windows.Forms.Timer tmrImageReminder;
		private System.Windows.Forms.ToolTip tipImageReminder;
		/// <summary>
		/// Two-column table with the source panel in column 0 and the target panel in column 1;
		/// shown for every size above Small.
		/// </summary>
		private System.Windows.Forms.TableLayoutPanel pnlMid;
		private System.Windows.Forms.Label lblLemma1;
		private System.Windows.Forms.TextBox txtLemma1;
		/// <summary>
		/// Header row with the language captions and names above the panels.
		/// </summary>
		private System.Windows.Forms.TableLayoutPanel pnlLangs;
    }
}
