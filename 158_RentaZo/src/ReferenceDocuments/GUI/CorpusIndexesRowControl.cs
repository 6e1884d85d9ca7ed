/*
 * Shows one corpus index as a two-line row, with the corpus name and language with entry count on
 * the left, and the normal and express queue counts plus a state image on the right. The
 * constructor routes clicks on the row and on all seven child controls to the Activated event. It
 * subscribes to the record's InfoChanged so that later changes re-run updateShownValues, and it
 * fills the labels once right away. The Selected setter recolors the row and its value labels, and
 * OnPaint draws a separator along the bottom edge.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Controls;
using RentaZo.Utils.Gui;



namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// A row of the corpus index list, showing one index of a corpus.
	/// </summary>
	public class CorpusIndexesRowControl : UserControl, IInfoRowControl<CorpusIndexesRowControl, CorpusIndexDisplayedRecord>
	{
		#region Data members and fundamental properties
		CorpusIndexDisplayedRecord displayedRecord;

		private Color notSelectedBackColor = Color.FromArgb(247, 247, 247);
		private Color selectedBackColor = Color.FromArgb(223, 228, 240);

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label lblCorpusName;
		private System.Windows.Forms.Label lblIndexName;
		private System.Windows.Forms.Label lblEntriesPendingIndexingLabel;
		private System.Windows.Forms.Label lblEntriesInExpressQueueLabel;
		private System.Windows.Forms.Label lblEntriesPendingIndexing;
		private System.Windows.Forms.Label lblEntriesInExpressQueue;
		private System.Windows.Forms.PictureBox pbIndexState;

		/// <summary>Called if the user clicks in the row.</summary>
		public event RowEventHandler<CorpusIndexesRowControl> Activated;

		/// <summary>Called if the user clicks in the link button.</summary>
		public event RowEventHandler<CorpusIndexesRowControl> ButtonClicked;
		#endregion


		#region Constructor
		/// <summary>Creates the <see cref="CorpusIndexesRowControl"/>.</summary>
		public CorpusIndexesRowControl(CorpusIndexDisplayedRecord displayedRecord)
		{
			InitializeComponent();
			// Localization runs after InitializeComponent because it needs the child controls to
			// exist.
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

			// In the designer the method returns before wiring events or reading the record, so
			// the labels keep their placeholder texts.
			if (DesignHelper.IsDesigning())
				return;

			this.Click            += new EventHandler(ctrl_Action);
			lblCorpusName.Click             += new EventHandler(ctrl_Action);
			lblIndexName.Click             += new EventHandler(ctrl_Action);
			lblEntriesPendingIndexingLabel.Click            += new EventHandler(ctrl_Action);
			lblEntriesPendingIndexing.Click            += new EventHandler(ctrl_Action);
			lblEntriesInExpressQueueLabel.Click            += new EventHandler(ctrl_Action);
			lblEntriesInExpressQueue.Click            += new EventHandler(ctrl_Action);
			pbIndexState.Click            += new EventHandler(ctrl_Action);

			this.displayedRecord = displayedRecord;
			// A null record is accepted: nothing is subscribed and updateShownValues returns at
			// once, so the designer texts stay visible.
			if (displayedRecord != null)
				this.displayedRecord.InfoChanged +=displayedRecord_InfoChanged;
			updateShownValues();
		}	// ctor()

		void displayedRecord_InfoChanged()
		{
			updateShownValues();
		}

		public CorpusIndexDisplayedRecord Info
		{
			get { return displayedRecord; }
		}

		void ctrl_Action(object sender, EventArgs e)
		{
			if(Activated != null)
				Activated(this);
		}
		#endregion


		#region Updating rendering
		void updateShownValues()
		{
			if (displayedRecord == null)
				return;
			lblCorpusName.Text = displayedRecord.CorpusName;
			// For example, Language "English - German" with IndexedEntryCount 1200 gives "English
			// - German [1200]". Language may end with the " <--" marker that CorpusIndexingForm
			// appends.
			lblIndexName.Text = displayedRecord.Language + " [" + displayedRecord.IndexedEntryCount + "]";
			lblEntriesPendingIndexing.Text = displayedRecord.EntriesPendingIndexing.ToString();
			lblEntriesInExpressQueue.Text = displayedRecord.EntriesInExpressQueue.ToString();
			// IndexState is already an Image and is shown centered in the 16x16 picture box.
			pbIndexState.Image = displayedRecord.IndexState;
		}	// updateShownValues()
		#endregion


		#region IInfoRowControl<CorpusIndexesRowControl,CorpusIndexDisplayedRecord> Members

		/// <summary>
		/// The explicit interface implementation forwards to Control.Height, so the list can size
		/// rows through the interface.
		/// </summary>
		int IInfoRowControl<CorpusIndexesRowControl, CorpusIndexDisplayedRecord>.Height
		{
			get { return this.Height; }
			set { this.Height = value; }
		}

		[Category("Appearance")]
		[Description("Back color of item when selected in the grid")]
		public Color SelectedBackColor
		{
			get { return selectedBackColor; }
			set { selectedBackColor = value; }
		}

		[Category("Appearance")]
		[Description("Back color of item when not selected in the grid")]
		public Color NotSelectedBackColor
		{
			get { return notSelectedBackColor; }
			set { notSelectedBackColor = value; }
		}

		/// <summary>
		/// BackColor is only changed once Selected is assigned; until then the row keeps the
		/// control's default color.
		/// </summary>
		bool isSelected = false;
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Selected
		{
			get { return isSelected; }
			set
			{
				isSelected = value;
				this.BackColor = isSelected ?
					this.SelectedBackColor : this.NotSelectedBackColor;
				// keep background colors for all controls in sync
				lblCorpusName.BackColor =
						lblIndexName.BackColor =
						lblEntriesPendingIndexing.BackColor =
						lblEntriesInExpressQueue.BackColor =
						BackColor;
			}
		}
		#endregion

		#region UI
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics gr = e.Graphics;

			// A new pen is created and disposed on every paint.
			using (Pen pen = new Pen(SystemColors.ControlLight))
			{
				// Height - 1 is the last visible pixel row; a line drawn at Height would fall
				// outside the client area.
				gr.DrawLine(pen, 0, Height - 1, Width - 1, Height - 1);
			}
		}	// OnPaint()
		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.lblCorpusName = new System.Windows.Forms.Label();
			this.lblIndexName = new System.Windows.Forms.Label();
			this.lblEntriesPendingIndexingLabel = new System.Windows.Forms.Label();
			this.lblEntriesInExpressQueueLabel = new System.Windows.Forms.Label();
			this.lblEntriesPendingIndexing = new System.Windows.Forms.Label();
			this.lblEntriesInExpressQueue = new System.Windows.Forms.Label();
			this.pbIndexState = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.pbIndexState)).BeginInit();
			this.SuspendLayout();
			//
			// lblCorpusName
			//
			this.lblCorpusName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblCorpusName.AutoEllipsis = true;
			this.lblCorpusName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblCorpusName.Location = new System.Drawing.Point(4, 4);
			this.lblCorpusName.Name = "lblCorpusName";
			this.lblCorpusName.Size = new System.Drawing.Size(228, 20);
			this.lblCorpusName.TabIndex = 1;
			this.lblCorpusName.Text = "lblCorpusName";
			//
			// lblIndexName
			//
			this.lblIndexName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblIndexName.AutoEllipsis = true;
			this.lblIndexName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblIndexName.Location = new System.Drawing.Point(4, 24);
			this.lblIndexName.Name = "lblIndexName";
			this.lblIndexName.Size = new System.Drawing.Size(228, 20);
			this.lblIndexName.TabIndex = 4;
			this.lblIndexName.Text = "lblIndexName";
			//
			// lblEntriesPendingIndexingLabel
			//
			this.lblEntriesPendingIndexingLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblEntriesPendingIndexingLabel.Location = new System.Drawing.Point(236, 4);
			this.lblEntriesPendingIndexingLabel.Name = "lblEntriesPendingIndexingLabel";
			this.lblEntriesPendingIndexingLabel.Size = new System.Drawing.Size(228, 20);
			this.lblEntriesPendingIndexingLabel.TabIndex = 5;
			this.lblEntriesPendingIndexingLabel.Text = "Entries in normal queue";
			//
			// lblEntriesInExpressQueueLabel
			//
			this.lblEntriesInExpressQueueLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblEntriesInExpressQueueLabel.Location = new System.Drawing.Point(236, 24);
			this.lblEntriesInExpressQueueLabel.Name = "lblEntriesInExpressQueueLabel";
			this.lblEntriesInExpressQueueLabel.Size = new System.Drawing.Size(228, 20);
			this.lblEntriesInExpressQueueLabel.TabIndex = 6;
			this.lblEntriesInExpressQueueLabel.Text = "Entries in express queue";
			//
			// lblEntriesPendingIndexing
			//
			this.lblEntriesPendingIndexing.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblEntriesPendingIndexing.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblEntriesPendingIndexing.Location = new System.Drawing.Point(464, 4);
			this.lblEntriesPendingIndexing.Name = "lblEntriesPendingIndexing";
			this.lblEntriesPendingIndexing.Size = new System.Drawing.Size(64, 20);
			this.lblEntriesPendingIndexing.TabIndex = 7;
			this.lblEntriesPendingIndexing.Text = "0";
			//
			// lblEntriesInExpressQueue
			//
			this.lblEntriesInExpressQueue.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblEntriesInExpressQueue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.lblEntriesInExpressQueue.Location = new System.Drawing.Point(464, 24);
			this.lblEntriesInExpressQueue.Name = "lblEntriesInExpressQueue";
			this.lblEntriesInExpressQueue.Size = new System.Drawing.Size(64, 20);
			this.lblEntriesInExpressQueue.TabIndex = 8;
			this.lblEntriesInExpressQueue.Text = "0";
			//
			// pbIndexState
			//
			this.pbIndexState.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.pbIndexState.BackColor = System.Drawing.Color.Transparent;
			this.pbIndexState.Location = new System.Drawing.Point(532, 4);
			this.pbIndexState.Name = "pbIndexState";
			this.pbIndexState.Size = new System.Drawing.Size(16, 16);
			this.pbIndexState.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pbIndexState.TabIndex = 9;
			this.pbIndexState.TabStop = false;
			//
			// CorpusIndexesRowControl
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.pbIndexState);
			this.Controls.Add(this.lblEntriesInExpressQueue);
			this.Controls.Add(this.lblEntriesPendingIndexing);
			this.Controls.Add(this.lblEntriesInExpressQueueLabel);
			this.Controls.Add(this.lblEntriesPendingIndexingLabel);
			this.Controls.Add(this.lblIndexName);
			this.Controls.Add(this.lblCorpusName);
			this.Name = "CorpusIndexesRowControl";
			this.Size = new System.Drawing.Size(568, 48);
			((System.ComponentModel.ISupportInitialize)(this.pbIndexState)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
	}	// class CorpusIndexesRowControl
}	// namespace
