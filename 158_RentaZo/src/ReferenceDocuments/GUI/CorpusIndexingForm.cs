/*
 * Lists every reachable local corpus index, refreshes the list every two seconds with a timer, and
 * lets the user suspend or resume indexing. The constructor loads six button images and two
 * tooltips, creates the list inside pnlList, and starts the timer. It then sets the play/pause
 * state from the indexing info block and does a first refresh. RefreshDisplayedIndexList updates
 * existing rows in place by matching on corpus name and on language text with the " <--" marker
 * stripped, appends rows it did not find, and then restores the earlier selection. The timer is
 * unhooked and stopped on FormClosing.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.FancyControls;
using RentaZo.Languages;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using Bridarix.Utils;
using RentaZo.Utils.Gui;
using DesignHelper = RentaZo.Common.DesignHelper;
using Language = RentaZo.Languages.Language;





namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// Overview of corpus indexing, with a button to suspend or resume indexing.
	/// </summary>
	public class CorpusIndexingForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Panel pnlTop;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel pnlList;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.Button btnClose;
		private ImageButton btnPlayPause;
		private GenericListControl<CorpusIndexesRowControl, CorpusIndexDisplayedRecord> lstIndexes;

		private Timer updateIndexInfosTimer;

		/// <summary>
		/// Holds the state last applied by setIndexingSuspended; the button click toggles this
		/// value rather than reading the state again.
		/// </summary>
		private bool indexingSuspended;
		private Image imgPlayBase, imgPlayHover, imgPlayPress;
		private Image imgPauseBase, imgPauseHover, imgPausePress;

		private string tooltipSuspended, tooltipEnabled;


		public CorpusIndexingForm()
		{
			InitializeComponent();
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			if (DesignHelper.IsDesigning())
				return;

			// Manifest resource names are built as namespace + ".Resources." + file name, using
			// the namespace of the row control, which is the same as this form's.
			string resPrefix = typeof(CorpusIndexesRowControl).Namespace + ".Resources";
			Assembly resAssembly = Assembly.GetExecutingAssembly();
			// The imgPause* fields get the BUTTONplay files and the imgPlay* fields get the
			// BUTTONpause files; setIndexingSuspended shows the imgPlay* set while indexing is
			// suspended.
			imgPauseBase = Image.FromStream(resAssembly.GetManifestResourceStream(resPrefix + ".BUTTONplay.png"));
			imgPauseHover = Image.FromStream(resAssembly.GetManifestResourceStream(resPrefix + ".BUTTONplay_hover.png"));
			imgPausePress = Image.FromStream(resAssembly.GetManifestResourceStream(resPrefix + ".BUTTONplay_press.png"));
			imgPlayBase = Image.FromStream(resAssembly.GetManifestResourceStream(resPrefix + ".BUTTONpause.png"));
			imgPlayHover = Image.FromStream(resAssembly.GetManifestResourceStream(resPrefix + ".BUTTONpause_hover.png"));
			imgPlayPress = Image.FromStream(resAssembly.GetManifestResourceStream(resPrefix + ".BUTTONpause_press.png"));

			tooltipSuspended = RentaZoResourceManager.Instance.GetString("CorpusIndexing.PlayPauseTooltip.Suspended");
			tooltipEnabled = RentaZoResourceManager.Instance.GetString("CorpusIndexing.PlayPauseTooltip.Enabled");

			// This must follow InitializeComponent because it reads pnlList.ClientSize, and it
			// must precede the first refresh, which uses lstIndexes.
			lstIndexes = createListControl();

			updateIndexInfosTimer = new Timer();
			// The interval is 2000 ms, so the list refreshes every two seconds while the form is
			// open.
			updateIndexInfosTimer.Interval = 2000;
			updateIndexInfosTimer.Tick += updateIndexInfosTimer_Tick;
			updateIndexInfosTimer.Enabled = true;

			// The button state is set from the current flag before the first refresh.
			setIndexingSuspended(CorpusFunctions.GetIndexingInfoBlock().SuspendIndexingFlag);
			RefreshDisplayedIndexList();

			btnPlayPause.Click += new EventHandler(btnPlayPause_Click);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}

				// The form loads these images itself and disposes them here; the button only holds
				// references to them.
				if (imgPlayBase != null) imgPlayBase.Dispose();
				imgPlayBase = null;
				if (imgPlayHover != null) imgPlayHover.Dispose();
				imgPlayHover = null;
				if (imgPlayPress != null) imgPlayPress.Dispose();
				imgPlayPress = null;

				if (imgPauseBase != null) imgPauseBase.Dispose();
				imgPauseBase = null;
				if (imgPauseHover != null) imgPauseHover.Dispose();
				imgPauseHover = null;
				if (imgPausePress != null) imgPausePress.Dispose();
				imgPausePress = null;
			}
			base.Dispose( disposing );
		}

		private GenericListControl<CorpusIndexesRowControl, CorpusIndexDisplayedRecord> createListControl()
		{
			GenericListControl<CorpusIndexesRowControl, CorpusIndexDisplayedRecord> lstIndexes = new GenericListControl<CorpusIndexesRowControl, CorpusIndexDisplayedRecord>();
			lstIndexes.Location = new Point(0, 0);
			lstIndexes.Size = pnlList.ClientSize;
			lstIndexes.Dock = DockStyle.Fill;
			pnlList.Controls.Add(lstIndexes);
			return lstIndexes;
		}	// createListControl()


		private void setIndexingSuspended(bool value)
		{
			indexingSuspended = value;

			if (indexingSuspended)
			{
				btnPlayPause.ImageActiveBase = imgPlayBase;
				btnPlayPause.ImageActiveHover = imgPlayHover;
				btnPlayPause.ImagePressed = imgPlayPress;
				btnPlayPause.TooltipText = tooltipSuspended;
			}
			else
			{
				btnPlayPause.ImageActiveBase = imgPauseBase;
				btnPlayPause.ImageActiveHover = imgPauseHover;
				btnPlayPause.ImagePressed = imgPausePress;
				btnPlayPause.TooltipText = tooltipEnabled;
			}
		}


		private void updateIndexInfosTimer_Tick(object sender, EventArgs e)
		{
			RefreshDisplayedIndexList();
		}


		protected override void OnLoad(EventArgs e)
		{
			if (DesignHelper.IsDesigning())
				return;

			// The minimum size is applied at load time and is skipped in the designer.
			MinimumSize = new Size(610, 410);
		}


		private static string RemoveMarkerIfPresent(string s)
		{
			// Only a trailing " <--" is removed, and only when the string is longer than the
			// marker; for example "English <--" becomes "English", while " <--" alone comes back
			// unchanged.
			if (s.Length > MARKERSTRING.Length && s.Substring(s.Length - MARKERSTRING.Length) == MARKERSTRING)
				return s.Substring(0, s.Length - MARKERSTRING.Length);
			else
				return s;
		}


		private const string MARKERSTRING = " <--";


		public void RefreshDisplayedIndexList()
		{
			// Remember selection
			CorpusIndexDisplayedRecord oldSelection = lstIndexes.GetItemInfo(lstIndexes.SelectedIndex);

			// Refresh list
			CorpusInfo[] allCorpuses = CorpusFunctions.GetLocalList(null).ToArray();
			foreach (CorpusInfo ci in allCorpuses)
			{
				CorpusProxy cp = null;
				try
				{
					// A corpus that cannot be reached is skipped, and any rows it already has keep
					// their last values because rows are never removed.
					cp = CorpusFunctions.GetCorpus(ci);
				}
				catch (Exception)
				{
					// We can't contact the corpus, it's not running, don't mind it...
					continue;
				}
				bool isPartOfTheCurrentProject = ProjectCorpusManager.Instance.IsPartOfCurrentProject(ci);
				CorpusManagerIndexingInfo cmii = CorpusFunctions.GetIndexingInfoBlock();

				IndexInfo[] indexInfos = cp.GetAllIndexInfos();

				// This ensures at most one index per corpus gets the marker.
				bool markerUsed = false;
				for (int i = 0; i < indexInfos.Length; i++)
				{
					IndexInfo ii = indexInfos[i];
					// Update language column
					string langColContent = Language.GetLongName(ii.SrcLangMain);
					// The target language is appended only when it is non-empty, giving for
					// example "English - German".
					if (ii.TrgLangMain != null && ii.TrgLangMain != "")
						langColContent += " - " + Language.GetLongName(ii.TrgLangMain);
					// The marker tags the index the indexer last worked on, identified by the
					// corpus Guid and the index's position in GetAllIndexInfos.
					if (!markerUsed && ci.Guid == cmii.LastCorpusWorkedOn && i == cmii.LastCorpusIndexNoWorkedOn)
					{
						langColContent += MARKERSTRING;
						markerUsed = true;
					}

					// Index icon
					CorpusIndexState indexState = ii.GetCorpusIndexState(ci, i, cmii, isPartOfTheCurrentProject);

					// Update list
					bool isNewItem = true;
					for (int j = 0; j < lstIndexes.ItemCount; j++)
					{
						CorpusIndexDisplayedRecord ind = lstIndexes.GetItemInfo(j);
						// Both sides are stripped so that a row still matches after the marker
						// moves; for example "English - German <--" matches "English - German".
						// The new text then sets or clears the marker on that row.
						string itemName = RemoveMarkerIfPresent(ind.Language);
						string compName = RemoveMarkerIfPresent(langColContent);
						if (ind.CorpusName == ci.Name && itemName == compName)
						{
							isNewItem = false;
							ind.Language = langColContent;
							// IndexedEntryCount is taken only when a row is created below;
							// existing rows update only the queue counts, the state and the
							// language text.
							ind.EntriesPendingIndexing = ii.OutOfDateEntriesEstimate;
							ind.SetIndexStateEnum(indexState);
							ind.EntriesInExpressQueue = ii.ExpressQueueSize;
							break;
						}
					}
					if (isNewItem)
						lstIndexes.AddItem(new CorpusIndexDisplayedRecord(ci.Guid, ci.Name, langColContent, ii.IndexedEntryCount, ii.OutOfDateEntriesEstimate, ii.ExpressQueueSize, indexState));
				}
			}

			// Restore selection
			if (oldSelection != null)
				SetSelectedIndex(oldSelection.CorpusName, oldSelection.Language);
		}

		/// <summary>
		/// The match requires the exact language text, including any marker. If nothing matches,
		/// the current selection is left unchanged, so a selection whose marker changed during a
		/// refresh is not restored.
		/// </summary>
		public void SetSelectedIndex(string corpusName, string language)
		{
			int sel = -1;
			for (int i = 0; i != lstIndexes.ItemCount; i++)
			{
				if (lstIndexes.GetItemInfo(i).CorpusName == corpusName &&
					lstIndexes.GetItemInfo(i).Language == language)
				{
					sel = i;
					break;
				}
			}
			if (sel != -1)
				lstIndexes.SelectedIndex = sel;
		}

		private void CorpusIndexingForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The timer is unhooked and stopped so that no further refresh runs while the form
			// closes.
			updateIndexInfosTimer.Tick -= updateIndexInfosTimer_Tick;
			updateIndexInfosTimer.Enabled = false;
		}

		private void btnPlayPause_Click(object sender, EventArgs e)
		{
			// The new state is applied to the icon first, then the matching suspend or resume call
			// is made, and the list is refreshed to show the effect.
			setIndexingSuspended(!indexingSuspended);
			if (indexingSuspended)
				CorpusFunctions.SuspendIndexing();
			else
				CorpusFunctions.ResumeIndexing();
			RefreshDisplayedIndexList();
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			HelpHelper.ShowHelp("Corpus-indexing-overview.html");
		}

		private void CorpusIndexingForm_KeyDown(object sender, KeyEventArgs e)
		{
			// KeyPreview is enabled, so F1 reaches the form even when a child control has focus.
			if (e.KeyData == Keys.F1)
				btnHelp_Click(null, null);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.pnlTop = new System.Windows.Forms.Panel();
			this.btnPlayPause = new RentaZo.Controls.FancyControls.ImageButton();
			this.label1 = new System.Windows.Forms.Label();
			this.pnlList = new System.Windows.Forms.Panel();
			this.btnHelp = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.pnlTop.SuspendLayout();
			this.SuspendLayout();
			//
			// pnlTop
			//
			this.pnlTop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlTop.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
			this.pnlTop.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.pnlTop.Controls.Add(this.btnPlayPause);
			this.pnlTop.Controls.Add(this.label1);
			this.pnlTop.Location = new System.Drawing.Point(8, 8);
			this.pnlTop.Name = "pnlTop";
			this.pnlTop.Size = new System.Drawing.Size(578, 64);
			this.pnlTop.TabIndex = 2;
			//
			// btnPlayPause
			//
			this.btnPlayPause.BackColor = System.Drawing.Color.Transparent;
			this.btnPlayPause.DisabledTooltipText = "";
			this.btnPlayPause.ImageActiveBase = null;
			this.btnPlayPause.ImageActiveHover = null;
			this.btnPlayPause.ImageInactive = null;
			this.btnPlayPause.ImagePressed = null;
			this.btnPlayPause.Location = new System.Drawing.Point(4, 4);
			this.btnPlayPause.Name = "btnPlayPause";
			this.btnPlayPause.ShowDifferentDisabledTooltip = false;
			this.btnPlayPause.ShowLinkCursor = true;
			this.btnPlayPause.Size = new System.Drawing.Size(56, 52);
			this.btnPlayPause.SmoothEnabled = true;
			this.btnPlayPause.TabIndex = 3;
			this.btnPlayPause.TooltipText = "";
			//
			// label1
			//
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.label1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(130)))), ((int)(((byte)(155)))));
			this.label1.Location = new System.Drawing.Point(64, 4);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(506, 52);
			this.label1.TabIndex = 2;
			this.label1.Text = "Use the button on the left to enable or completely suspend corpus indexing on this computer. The list below is an overview of rentaZo's corpus index updater.";
			this.label1.TextAlign = System.Drawing.ContentAlignment.TopRight;
			//
			// pnlList
			//
			this.pnlList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.pnlList.Location = new System.Drawing.Point(8, 80);
			this.pnlList.Name = "pnlList";
			this.pnlList.Size = new System.Drawing.Size(578, 255);
			this.pnlList.TabIndex = 3;
			//
			// btnHelp
			//
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.Location = new System.Drawing.Point(498, 339);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(88, 23);
			this.btnHelp.TabIndex = 4;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			//
			// btnClose
			//
			this.btnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(406, 339);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(88, 23);
			this.btnClose.TabIndex = 5;
			this.btnClose.Text = "&Close";
			this.btnClose.UseVisualStyleBackColor = true;
			//
			// CorpusIndexingForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(594, 372);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.pnlList);
			this.Controls.Add(this.pnlTop);
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CorpusIndexingForm";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Corpus indexing overview";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CorpusIndexingForm_FormClosing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.CorpusIndexingForm_KeyDown);
			this.pnlTop.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}	// class CorpusIndexingForm
}	// namespace RentaZo.ReferenceDocuments.GUI
