/*
 * Provides a grid row with an index label on the left and two rich text boxes, one for the source
 * segment and one for the target segment, which it builds in code. Resizing, selection and focus
 * events from the two boxes are routed into the row's own Row_TextboxAction and Row_TextboxEntered
 * events, and most of them can be silenced with BlockEvents. Entering a box records which column
 * is active (1 for source, 2 for target) and then calls a virtual hook that derived rows can
 * override. Layout and font changes re-run UpdateLayout.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Bridarix.EditBox;
using RentaZo.Common;
using RentaZo.Common.Doc;
using IEditBox = RentaZo.Controls.EditBox.IEditBox;
using IAutoCorrectEnvironment = EditBox.IAutoCorrectEnvironment;

namespace RentaZo.Controls
{
	public class SegmentPairRowBase : GridRow, ISegmentPairSourceControlEx, IEditableControlEx
	{
		private System.ComponentModel.IContainer components;

		protected XmlITag[] xmlITags;

		protected Segment sourceSegment;
		protected Segment targetSegment;
		
		protected Label lblIndex;
		protected RentaZoRichTextBox txtSource;
		protected RentaZoRichTextBox txtTarget;

		protected ToolTip toolTip;

		protected bool blockTextChanged;
		/// <summary>
		/// Only written through the TextChanged setter below; nothing in this class reads it.
		/// </summary>
		protected bool textChanged;			// true: user changed text

		public event Row_TextboxActionEventHandler Row_TextboxAction;
		public event Row_TextboxEnteredEventHandler Row_TextboxEntered;
		public event Row_SegmentChangedEventHandler Row_SegmentChanged;

		protected static Color colorIndexActive = Color.FromArgb(64, 64, 64);
		protected static Color colorTextBoxNotSelected = SystemColors.Window;

		public static Color ColorTextBoxNotSelected
		{
			get => colorTextBoxNotSelected;
			set => colorTextBoxNotSelected = value;
		}

		public static Color ColorIndexActive
		{
			get => colorIndexActive;
			set => colorIndexActive = value;
		}

		public bool InTransDoc { get => this.inTransDoc; set => this.inTransDoc = value; }
		protected bool inTransDoc;

		protected static Color colorSourceTextEditable = Color.FromArgb(192, 255, 192);

		public RentaZoRichTextBox TxtSource
		{
			get => this.txtSource;
			set => this.txtSource = value;
		}

		public RentaZoRichTextBox TxtTarget
		{
			get => this.txtTarget;
			set => this.txtTarget = value;
		}

		public IAutoCorrectEnvironment TargetSideAutoCorrectControler => null;

		public Segment SourceSegment { get => this.sourceSegment; set => this.sourceSegment = value; }
		public Segment TargetSegment { get => this.targetSegment; set => this.targetSegment = value; }
		
		public ToolTip ToolTip => this.toolTip;

		public bool BlockTextChanged { get => blockTextChanged; set => blockTextChanged = value; }

		/// <summary>
		/// Hides the inherited TextChanged member with a write-only flag, so assigning to it only
		/// sets textChanged.
		/// </summary>
		public new bool TextChanged { set => textChanged = value; }

		/// <summary>
		/// When true, box resizes no longer re-run the layout and the row stops raising its entry
		/// and action events.
		/// </summary>
		public bool BlockEvents;

		public int SourceCharacterPosition => txtSource.SelectionStart;

		public int TargetCharacterPosition => txtTarget.SelectionStart;

		public virtual RichTextBox ActiveTextBox => null;

		protected int activeColumn = 1;
		public int ActiveColumn => this.activeColumn;

		public XmlITag[] XmlITags { get => this.xmlITags; set => this.xmlITags = value; }

		public SegmentPairRowBase()
		{
			this.InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.SuspendLayout();

			this.lblIndex = new Label();
			this.txtSource = new RentaZoRichTextBox(true, ProjectLanguageInfo.RTLSource, ProjectLanguageInfo.CCJKSource);
			this.txtTarget = new RentaZoRichTextBox(false, ProjectLanguageInfo.RTLTarget, ProjectLanguageInfo.CCJKTarget);
			this.toolTip = new ToolTip(this.components);

			this.lblIndex.BackColor = Color.FromArgb(230, 230, 230);
			this.lblIndex.ForeColor = Color.Black;
			this.lblIndex.Location = new Point(1, 0);
			this.lblIndex.Name = "lblIndex";
			this.lblIndex.Size = new Size(29, 78);
			this.lblIndex.TabIndex = 0;
			this.lblIndex.Text = "0.";
			this.lblIndex.TextAlign = ContentAlignment.MiddleCenter;

			this.txtSource.AcceptsTab = true;
			this.txtSource.blockLayout = false;
			this.txtSource.BorderStyle = BorderStyle.None;
			this.txtSource.DetectUrls = false;
			this.txtSource.HideSelection = false;
			this.txtSource.Location = new Point(31, 0);
			this.txtSource.Name = "txtSource";
			this.txtSource.ScrollBars = RichTextBoxScrollBars.None;
			this.txtSource.SelectionBackColor = Color.Black;
			this.txtSource.Size = new Size(178, 78);
			this.txtSource.TabIndex = 1;
			this.txtSource.Text = "";
			this.txtSource.ShouldBeResized += new ShouldBeResizedEventHandler(this.txtSourceOrTarget_ShouldBeResized);
			this.txtSource.SelectionChanged += new EventHandler(this.txtSourceOrTarget_SelectionChanged);
			this.txtSource.Enter += new EventHandler(this.txtSourceOrTargetEntered);

			this.txtTarget.AcceptsTab = true;
			this.txtTarget.blockLayout = false;
			this.txtTarget.BorderStyle = BorderStyle.None;
			this.txtTarget.DetectUrls = false;
			this.txtTarget.HideSelection = false;
			this.txtTarget.Location = new Point(210, 0);
			this.txtTarget.Name = "txtTarget";
			this.txtTarget.ScrollBars = RichTextBoxScrollBars.None;
			this.txtTarget.SelectionBackColor = Color.Black;
			this.txtTarget.Size = new Size(178, 78);
			this.txtTarget.TabIndex = 2;
			this.txtTarget.Text = "";
			this.txtTarget.ShouldBeResized += new ShouldBeResizedEventHandler(this.txtSourceOrTarget_ShouldBeResized);
			this.txtTarget.SelectionChanged += new EventHandler(this.txtSourceOrTarget_SelectionChanged);
			this.txtTarget.Enter += new EventHandler(this.txtSourceOrTargetEntered);

			this.Controls.Add(this.txtTarget);
			this.Controls.Add(this.txtSource);
			this.Controls.Add(this.lblIndex);
			this.BackColor = Color.Silver;
			this.Name = "SegmentPairRowBase";
			this.Size = new Size(470, 79);
			this.FontChanged += new EventHandler(this.TranslationRow_FontChanged);
			this.Layout += new LayoutEventHandler(this.TranslationRow_Layout);

			this.ResumeLayout(false);
		}

		private void TranslationRow_Layout(object sender, LayoutEventArgs e)
		{
			this.UpdateLayout();
		}

		private void TranslationRow_FontChanged(object sender, EventArgs e)
		{
			this.UpdateLayout();
		}

		private void txtSourceOrTarget_ShouldBeResized(object sender, EventArgs e)
		{
			if (!this.BlockEvents)    // at the start no events are blocked
			{
				this.UpdateLayout();
			}
		}

		private void txtSourceOrTarget_SelectionChanged(object sender, EventArgs e)
		{
			this.OnRow_TextboxAction(sender, e);
		}

		private void txtSourceOrTargetEntered(object sender, EventArgs e)
		{
			// Any sender other than txtSource counts as the target column (2).
			if (sender == this.txtSource)
			{
				this.activeColumn = 1;
			}
			else
			{
				this.activeColumn = 2;
			}

			var args = new EnterArgs(this, (RentaZoRichTextBox)sender);
			// The hook runs even when BlockEvents is set, so derived rows always see which box was
			// entered.
			this.OnTxtSourceOrTargetEntered(this, args);

			if (!this.BlockEvents)    // at the start no events are blocked
			{
				this.OnRow_TextboxEntered(sender, args);
				this.OnRow_TextboxAction(sender, e);
			}
		}

		public override void SetInactive()
		{
			// Collapses the selection in both boxes but leaves the caret where it is.
			this.txtSource.SelectionLength = this.txtTarget.SelectionLength = 0;
		}

		public int GetLineHeight()
		{
			return this.txtSource.GetLineHeight();
		}

		protected virtual void OnRow_TextboxAction(object sender, EventArgs e)
		{
			if (this.Row_TextboxAction != null)
			{
				if (!this.BlockEvents)
				{
					// Listeners always get this row as sender and null arguments, whichever box
					// triggered the action.
					this.Row_TextboxAction(this, null);
				}
			}
		}

		protected virtual void OnRow_TextboxEntered(object sender, EnterArgs e)
		{
			if (this.Row_TextboxEntered != null)
			{
				this.Row_TextboxEntered(sender, e);
			}
		}

		protected virtual void OnRow_SegmentChanged(object sender, Segment source, Segment target, TranslationSegmentStatus status)
		{
			if (this.Row_SegmentChanged != null)
			{
				this.Row_SegmentChanged(sender, source, target, status);
			}
		}

		protected virtual void OnTxtSourceOrTargetEntered(object sender, EnterArgs args)
		{
		}

		/// <summary>
		/// The removal matches the handler added in InitializeComponent because delegates compare
		/// by target and method. After this, Layout events no longer call UpdateLayout.
		/// </summary>
		protected void unsubscribeLayout()
		{
			this.Layout -= new LayoutEventHandler(this.TranslationRow_Layout);
		}

		public bool OverwriteMode { get => false; set { } }

		public IEditBox ActiveEditBox => null;

		public IEditBox FocusedActiveEditBox => null;

		public System.Collections.ObjectModel.ReadOnlyCollection<RentaZo.CoreStructures.TagDefinitionElement> SupportedInlineTags => null;

		public IEditBox EbSource => null;

		public IEditBox EbTarget => null;

		/// <summary>
		/// Source maps to 1, and any other value maps to 2.
		/// </summary>
		SourceOrTarget ISegmentPairSourceControlEx.ActiveColumn { set => this.activeColumn = value == SourceOrTarget.Source ? 1 : 2; }
	}
}
