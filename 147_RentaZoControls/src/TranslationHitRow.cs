/*
 * Displays one translation hit as a row of the hits grid: a source-side rich text box on the left,
 * an index label in the middle and a target-side box on the right, all filled from an
 * ITextPairProvider. UpdateActiveGUIRow takes the provider for sourceIndex from the parent
 * TranslationHitsControl and loads both texts. UpdateLayout then colors the row by hit type,
 * strips newlines, applies the shared font size, sizes the three children to the row width and
 * cuts each text to two lines. The blockLayout flag keeps the TextChanged, FontChanged and Layout
 * handlers, which all call UpdateLayout, from re-entering it while it rewrites the texts. Clicks
 * and entry move focus to a hidden one-pixel box, and double-clicks raise Chosen.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Reflection;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.Interfaces;
using RentaZo.Controls;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.Termbase.Common;
using System.ComponentModel.Design;
using LSCHit = RentaZo.CoreStructures.LSCHit;

namespace RentaZo.Controls
{
	public class TranslationHitRow : GridRow
	{

		#region designer stuff

		private IContainer components;
		private System.Windows.Forms.Label lblIndex;
		private DisabledRichTextBox txtText2;
		private DisabledRichTextBox txtText1;
		private System.Windows.Forms.ToolTip toolTip;
		private RentaZoRichTextBox txtFocus;

		#endregion

		/// <summary>
		/// Hit whose texts the row shows; UpdateActiveGUIRow sets it from the parent grid's list,
		/// and UpdateLayout tests its type to pick colors.
		/// </summary>
		RentaZo.CoreStructures.ITextPairProvider source;

		/// <summary>
		/// Raised with null event args when the index label or either text box is double-clicked.
		/// </summary>
		public event ChosenEventHandler Chosen;

		public RentaZo.CoreStructures.ITextPairProvider Source
		{
			get { return this.source; }
			set { this.source = value; }
		}

		/// <summary>
		/// True once UpdateLayout has cut a text to two lines; the next UpdateLayout then reloads
		/// both full texts from source before measuring again, so a wider row can show more.
		/// </summary>
		private bool textsAbbreviated;

		#region create&destroy

		/// <summary>
		/// Returns the target-side box, which is placed to the right of the index label.
		/// </summary>
		public RichTextBox GetRightTextBox()
		{
			return txtText2;
		}

		public TranslationHitRow()
			: base()
		{
			InitializeComponent();

			this.textsAbbreviated = false;

			// Each box follows the right-to-left setting of its own language: txtText2 the target,
			// txtText1 the source.
			this.txtText2.RightToLeft = RentaZo.Common.ProjectLanguageInfo.RTLTarget ? System.Windows.Forms.RightToLeft.Yes : System.Windows.Forms.RightToLeft.No;
			this.txtText1.RightToLeft = RentaZo.Common.ProjectLanguageInfo.RTLSource ? System.Windows.Forms.RightToLeft.Yes : System.Windows.Forms.RightToLeft.No;

			this.txtText1.FocusedControl = this.txtFocus;
			this.txtText2.FocusedControl = this.txtFocus;

			// This is a static event, so the row stays referenced by it. The handler is
			// removed in Dispose.
			RichTextAdapter.TranslationResultsFontSizeChangedEvent += new RichTextAdapter.TranslationResultsFontSizeChanged(UpdateFontSizes);

			this.txtText1.DoubleClick += new EventHandler(this.txt_DoubleClick);
			this.txtText2.DoubleClick += new EventHandler(this.txt_DoubleClick);

			this.txtText1.MouseMove += new MouseEventHandler(translationHitRowMouseMoveHandler);
			this.txtText2.MouseMove += new MouseEventHandler(translationHitRowMouseMoveHandler);
			this.lblIndex.MouseMove += new MouseEventHandler(translationHitRowMouseMoveHandler);
		}

		/// <summary>
		/// Any mouse movement over the label or either text box is reported to the parent grid;
		/// ParentGrid must be a TranslationHitsControl or the cast throws.
		/// </summary>
		private void translationHitRowMouseMoveHandler(object sender, MouseEventArgs e)
		{
			((TranslationHitsControl)this.ParentGrid).OnMouseOverControl();
		}

		private void initChildContextMenus()
		{
			// Runs only once, because after the strip is assigned ContextMenuStrip is no longer
			// null. Until the row has a parent grid it does nothing, so it is retried from both
			// UpdateActiveGUIRow and UpdateLayout.
			if (this.ContextMenuStrip == null && this.parentGrid != null)
			{
				this.ContextMenuStrip = this.parentGrid.HitsContextMenu;
				this.txtText1.ContextMenuStrip = this.parentGrid.HitsContextMenu;
				this.txtText2.ContextMenuStrip = this.parentGrid.HitsContextMenu;
			}
		}

		override protected void Dispose(bool disposing)
		{
			if (disposing)
			{
				// A fresh delegate still removes the handler, since delegates compare equal by
				// target and method.
				RichTextAdapter.TranslationResultsFontSizeChangedEvent -= new RichTextAdapter.TranslationResultsFontSizeChanged(UpdateFontSizes);
				if (components != null)
					components.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion create&destroy

		#region utilities

		protected TranslationHitsControl parentGrid
		{
			// Null when the row has no parent; a parent of any other type makes the cast throw.
			get { return (TranslationHitsControl)this.Parent; }
		}

		private string getRowIndexText()
		{
			// Only the first 19 rows show a 1-based number: sourceIndex 0 shows "1" and 18 shows
			// "19", while 19 or a negative index shows a blank.
			if (this.sourceIndex >= 0 && this.sourceIndex < 19)
				return (this.sourceIndex + 1).ToString();
			else
				return " ";
		}

		#endregion utilities

		#region designer stuff

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.txtText2 = new RentaZo.Controls.DisabledRichTextBox();
			this.txtText1 = new RentaZo.Controls.DisabledRichTextBox();
			this.lblIndex = new System.Windows.Forms.Label();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.txtFocus = new RentaZo.Controls.RentaZoRichTextBox(true );
			this.SuspendLayout();
			// 
			// txtText2
			// 
			this.txtText2.AcceptsTab = true;
			this.txtText2.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtText2.Cursor = System.Windows.Forms.Cursors.Default;
			this.txtText2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			this.txtText2.Location = new System.Drawing.Point( 210, 0 );
			this.txtText2.Name = "txtText2";
			this.txtText2.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
			this.txtText2.Size = new System.Drawing.Size( 176, 18 );
			this.txtText2.TabIndex = 3;
			this.txtText2.TabStop = false;
			this.txtText2.Text = "";
			this.txtText2.LanguageOption = RichTextBoxLanguageOptions.DualFont;
			this.txtText2.Enter += new System.EventHandler(this.txtText1or2_Enter);
			this.txtText2.FontChanged += new System.EventHandler(this.txtText2_FontChanged);
			this.txtText2.TextChanged += new System.EventHandler(this.txtText2_TextChanged);
			this.txtText2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.handleMouseDown);
			// 
			// txtText1
			// 
			this.txtText1.AcceptsTab = true;
			this.txtText1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtText1.Cursor = System.Windows.Forms.Cursors.Default;
			this.txtText1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			this.txtText1.Location = new System.Drawing.Point( 1, 0 );
			this.txtText1.Name = "txtText1";
			this.txtText1.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
			this.txtText1.Size = new System.Drawing.Size( 176, 18 );
			this.txtText1.TabIndex = 1;
			this.txtText1.TabStop = false;
			this.txtText1.Text = "";
			this.txtText1.LanguageOption = RichTextBoxLanguageOptions.DualFont;
			this.txtText1.Enter += new System.EventHandler(this.txtText1or2_Enter);
			this.txtText1.FontChanged += new System.EventHandler(this.txtText1_FontChanged);
			this.txtText1.TextChanged += new System.EventHandler(this.txtText1_TextChanged);
			this.txtText1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.handleMouseDown);
			// 
			// lblIndex
			// 
			this.lblIndex.BackColor = System.Drawing.Color.Black;
			this.lblIndex.ForeColor = System.Drawing.Color.White;
			this.lblIndex.Location = new System.Drawing.Point( 178, 0 );
			this.lblIndex.Name = "lblIndex";
			this.lblIndex.Size = new System.Drawing.Size( 31, 19 );
			this.lblIndex.TabIndex = 2;
			this.lblIndex.Text = "0";
			this.lblIndex.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblIndex.DoubleClick += new System.EventHandler(this.lblIndex_DoubleClick);
			this.lblIndex.MouseDown += new System.Windows.Forms.MouseEventHandler(this.handleMouseDown);
			// 
			// txtFocus
			// txtFocus is just a placeholder that receives focus on behalf of translationHitControl. Listboxes etc. need a focused control
			// in order to be able to scroll with the mouse wheel without having the user click them. On the other hand, we must focus
			// each control inside TranslationHitsControl who DOES support mouse wheel without listboxes, like the two txtText controls.
			// 
			this.txtFocus.AcceptsTab = true;
			this.txtFocus.blockLayout = false;
			this.txtFocus.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtFocus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			this.txtFocus.Location = new System.Drawing.Point( -40, -40 );
			this.txtFocus.Multiline = false;
			this.txtFocus.Name = "txtFocus";
			this.txtFocus.ReadOnly = true;
			this.txtFocus.Size = new System.Drawing.Size( 1, 1 );
			this.txtFocus.TabIndex = 4;
			this.txtFocus.TabStop = false;
			this.txtFocus.Text = "";
			this.txtFocus.WordWrap = false;
			// 
			// TranslationHitRow
			// 
			this.BackColor = System.Drawing.Color.Silver;
			this.Controls.Add( this.txtFocus );
			this.Controls.Add( this.txtText2 );
			this.Controls.Add(this.txtText1);
			this.Controls.Add(this.lblIndex);
			this.Name = "TranslationHitRow";
			this.Size = new System.Drawing.Size(387, 19);
			this.Enter += new System.EventHandler(this.TranslationHitRow_Enter);
			this.Layout += new System.Windows.Forms.LayoutEventHandler(this.TranslationHitRow_Layout);
			this.FontChanged += new System.EventHandler(this.TranslationHitRow_FontChanged);
			this.ResumeLayout(false);

		}

		private void updateToolTips()
		{
			string toolTipString1;
			LSCHit lschit = this.source as LSCHit;

			// Three tooltip bands by sourceIndex: 0 to 8 are formatted with sourceIndex + 1 (index
			// 3 gives 4), 9 to 17 with sourceIndex - 9 (index 9 gives 0, 17 gives 8), and any
			// other index uses the third text unformatted. In each band the C variant is chosen
			// when the hit is an LSCHit with an empty Target.
			if (this.sourceIndex >= 0 && this.sourceIndex < 9)
			{
				if ((lschit != null) && (String.IsNullOrEmpty(lschit.Target)))
					toolTipString1 = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationHitRow.Tooltip1C");
				else
					toolTipString1 = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationHitRow.Tooltip1");

				toolTipString1 = string.Format(toolTipString1, this.sourceIndex + 1);
			}
			else if (this.sourceIndex >= 9 && this.sourceIndex < 18)
			{
				if ((lschit != null) && (String.IsNullOrEmpty(lschit.Target)))
					toolTipString1 = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationHitRow.Tooltip2C");
				else
					toolTipString1 = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationHitRow.Tooltip2");

				toolTipString1 = string.Format(toolTipString1, this.sourceIndex - 9);
			}
			else
			{
				if ((lschit != null) && (String.IsNullOrEmpty(lschit.Target)))
					toolTipString1 = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationHitRow.Tooltip3C");
				else
					toolTipString1 = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TranslationHitRow.Tooltip3");
			}

			// NOTE: tooltip data must be set for all things the user could mouseover
			this.toolTip.SetToolTip(this.lblIndex, toolTipString1);
			this.toolTip.SetToolTip(this.txtText1, toolTipString1);
			this.toolTip.SetToolTip(this.txtText2, toolTipString1);
		}

		public override void UpdateActiveGUIRow()
		{
			initChildContextMenus();

			// Rows not bound to a list entry keep their content; only the context menu hookup
			// above still runs.
			if (sourceIndex < 0)
				return;

			// This holds layout off while Source and both texts are replaced, so each Text
			// assignment doesn't trigger a full relayout. Without a source, it is released
			// before returning.
			this.blockLayout = true;

			// If the parent has no list, the previous source is kept and its texts are reloaded.
			if (this.Parent != null)
				if (((TranslationHitsControl)this.Parent).Source != null)
					this.Source = ((TranslationHitsControl)this.Parent).Source[sourceIndex];

			if (this.source == null)
			{
				this.blockLayout = false;
				return;
			}

			this.updateToolTips();

			this.txtText1.Text = this.source.GetText1?.FinalPlainText;
			this.txtText2.Text = this.source.GetText2?.FinalPlainText;

			this.blockLayout = false;
			// Layout runs once here, after both texts are set, because the TextChanged handlers
			// fired by the assignments above found blockLayout set and returned early.
			this.UpdateLayout();
		}

		#endregion designer stuff

		#region TranslationHitsRow implementation

		/// <summary>
		/// Width/height recalculation etc. Called by owning TranslationHitList when necessary
		/// </summary>
		public override void UpdateLayout()
		{
			if (this.blockLayout)
				return;
			// Set for the whole method, so the Text and Font assignments below, whose change
			// handlers call UpdateLayout again, return at once instead of recursing.
			this.blockLayout = true;

			this.initChildContextMenus();

			ExtendedAppearanceOptions appearanceOptions = UserApplicationData.Instance.ExtendedAppearanceOptions;

			// The type checks are independent, and a source matching none of them leaves the
			// previous colors. The label takes the strong color, and the boxes take the lighter
			// shade only while the row is active, otherwise the window color.
			if (this.source is RentaZo.TranslationMemory.Common.TMHit)
			{
				this.lblIndex.BackColor = appearanceOptions.TMHitColor;

				this.txtText1.BackColor = this.txtText2.BackColor =
					this.IsActive() ? appearanceOptions.TMHitColorLite : System.Drawing.SystemColors.Window;
			}

			if (this.source is RentaZo.TranslationEnvironment.Common.VeldeViklatableHit)
			{
				this.lblIndex.BackColor = appearanceOptions.AutoHitColor;

				this.txtText1.BackColor = this.txtText2.BackColor =
						this.IsActive() ? appearanceOptions.AutoHitColorLite : System.Drawing.SystemColors.Window;
			}

			if (this.source is RentaZo.TranslationEnvironment.Common.NonTranslatableHit)
			{
				this.lblIndex.BackColor = Color.Gray;

				this.txtText1.BackColor = this.txtText2.BackColor =
					this.IsActive() ? Color.FromArgb(224, 224, 224) : System.Drawing.SystemColors.Window;
			}

			if (this.source is FragmentAssemblerHit)
			{
				this.lblIndex.BackColor = appearanceOptions.FragHitColor;

				this.txtText1.BackColor = this.txtText2.BackColor =
					this.IsActive() ? appearanceOptions.FragHitColorLite : System.Drawing.SystemColors.Window;
			}

			if (this.source is LSCHit)
			{
				this.lblIndex.BackColor = appearanceOptions.LSCHitColor;

				this.txtText1.BackColor = this.txtText2.BackColor = 
					this.IsActive() ? appearanceOptions.LSCHitColorLite : System.Drawing.SystemColors.Window;
			}

			if (this.source is RentaZo.Termbase.Common.TBHitEx)
			{
				// check if we're a forbidden term
				TBHitEx tbHit = (TBHitEx)this.source;
				// The term counts as forbidden only when a target language is set and the term at
				// TargetTermIndex in that language's entry is flagged; otherwise the normal
				// termbase colors apply.
				if (tbHit.TargetLanguage != null &&
					tbHit.Entry.Languages[tbHit.TargetLanguage].Terms[tbHit.TargetTermIndex].IsForbidden)
				{
					this.lblIndex.BackColor = appearanceOptions.ForbiddenTermColor;
					
					this.txtText1.BackColor = this.txtText2.BackColor = 
						this.IsActive() ? appearanceOptions.ForbiddenTermColorLite : System.Drawing.SystemColors.Window;
				}
				else
				{
					this.lblIndex.BackColor = appearanceOptions.TBHitColor;
					
					this.txtText1.BackColor = this.txtText2.BackColor =
						this.IsActive() ? appearanceOptions.TBHitColorLite : System.Drawing.SystemColors.Window;
				}
			}

			// abbreviate text, undo previous abbreviation if any
			if (this.textsAbbreviated)
			{
				this.txtText1.Text = this.source.GetText1?.FinalPlainText;
				this.txtText2.Text = this.source.GetText2?.FinalPlainText;
				this.textsAbbreviated = false;
			}
			// removing these newlines can definitelly reduce the amount of empty lines(in most cases empty phrase text),
			// but this operation is valid only for translation, not in TM management
			int i1 = 0;
			// i1 advances only past characters that are not newlines, because removing a '\n'
			// shifts the next character into index i1. Each removal reassigns Text, and the
			// handler it fires is held off by blockLayout.
			while (i1 < this.txtText1.Text.Length)
			{
				if (this.txtText1.Text[i1] == '\n')
				{
					this.txtText1.Text = this.txtText1.Text.Remove(i1, 1);
				}
				else
				{
					++i1;
				}
			}

			int i2 = 0;
			// Same newline removal for the target box.
			while (i2 < this.txtText2.Text.Length)
			{
				if (this.txtText2.Text[i2] == '\n')
				{
					this.txtText2.Text = this.txtText2.Text.Remove(i2, 1);
				}
				else
				{
					++i2;
				}
			}

			// Both boxes get the same user-wide size and list font family; UpdateFontSizes reruns
			// this method when that size changes.
			float fontSize = RentaZo.Common.Application.UserApplicationData.Instance.TranslationResultsFontSize;
			Font oldFont1 = this.txtText1.Font;
			Font oldFont2 = this.txtText2.Font;
			Font newFont1 = new Font(appearanceOptions.ListFontFamily, fontSize);
			Font newFont2 = new Font(appearanceOptions.ListFontFamily, fontSize);
			this.txtText1.Font = newFont1;
			this.txtText2.Font = newFont2;
			// A box keeps its current font when the new one equals it, so the font it does not
			// hold is the one disposed.
			(this.txtText1.Font == newFont1 ? oldFont1 : newFont1).Dispose();
			(this.txtText2.Font == newFont2 ? oldFont2 : newFont2).Dispose();
			this.txtText1.UpdateFontSettings(this.txtText1.Font);
			this.txtText2.UpdateFontSettings(this.txtText2.Font);
			

			// Height covers at most two lines, matching the truncation further down; an empty or
			// one-line text is measured at its own line count.
			int height1 = this.txtText1.GetHeightWithLines(Math.Min(2, this.txtText1.GetLineCount()));
			int height2 = this.txtText2.GetHeightWithLines(Math.Min(2, this.txtText2.GetLineCount()));

			// "MM" is set only to measure a preferred width for the label; the row number replaces
			// it near the end.
			lblIndex.Text = "MM";
			this.lblIndex.Width = Math.Max(Row.indexColumnMinWidth, this.lblIndex.PreferredWidth);

			int howHigh = Math.Max(this.lblIndex.PreferredHeight, Math.Max(height1, height2));
			// The row is never taller than its parent minus one pixel.
			if (howHigh > this.Parent.Height - 1)
				howHigh = this.Parent.Height - 1;

			lblIndex.Height = howHigh;

			// The width left after the label and 4 pixels of gaps is split, the source box taking
			// the floored half and the target box the rest, each no narrower than textBoxMinWidth.
			// With ClientSize.Width 387 and label width 31: (387 - 31 - 4) / 2 = 176 and 387 - 31
			// - 176 - 4 = 176, so the row width is 31 + 176 + 176 + 4 = 387.
			this.txtText1.Width = Math.Max(Row.textBoxMinWidth, (this.ClientSize.Width - this.lblIndex.Width - 4) / 2);
			this.txtText1.Height = this.lblIndex.Height;

			this.txtText2.Width = Math.Max(Row.textBoxMinWidth, this.ClientSize.Width - this.lblIndex.Width - this.txtText1.Width - 4);
			this.txtText2.Height = this.lblIndex.Height;

			this.Width = this.lblIndex.Width + this.txtText1.Width + this.txtText2.Width + 4;
			this.Height = this.lblIndex.Height + 1;

			// abbreviate text to 2 lines
			if (this.txtText1.GetLineCount() > 2)
			{
				// GetLineLength takes a character index, so the first line's length, which is the
				// index of the second line's first character, gives the second line's length. The
				// loop then shortens the text one character at a time, ending with "...", until it
				// fits on two lines. If lineLength falls below 4, the text is cleared. An empty
				// text has at most one line, so that ends the loop.
				int lineLength = this.txtText1.GetLineLength(0) + this.txtText1.GetLineLength(this.txtText1.GetLineLength(0));
				string tmpText;

				do
				{
					if (lineLength >= 4)
					{
						tmpText = this.txtText1.Text.Substring(0, lineLength - 3) + "...";
						this.txtText1.Text = tmpText;
						this.textsAbbreviated = true;
					}
					if (lineLength < 4)
					{
						this.txtText1.Text = "";
						this.textsAbbreviated = true;
					}
					--lineLength;
				}
				while (this.txtText1.GetLineCount() > 2);
			}

			if (this.txtText2.GetLineCount() > 2)
			{
				// Same two-line truncation as for txtText1 above.
				int lineLength = this.txtText2.GetLineLength(0) + this.txtText2.GetLineLength(this.txtText2.GetLineLength(0));
				string tmpText;

				do
				{
					if (lineLength >= 4)
					{
						tmpText = this.txtText2.Text.Substring(0, lineLength - 3) + "...";
						this.txtText2.Text = tmpText;
						this.textsAbbreviated = true;
					}
					if (lineLength < 4)
					{
						this.txtText2.Text = "";
						this.textsAbbreviated = true;
					}
					--lineLength;
				}
				while (this.txtText2.GetLineCount() > 2);
			}

			// The label sits 2 pixels past the source box's width and the target box 1 pixel after
			// the label; with widths 176 and 31 that gives 178 and 210, the designer positions.
			this.lblIndex.Left = this.txtText1.Width + 2;
			this.txtText2.Left = this.lblIndex.Left + this.lblIndex.Width + 1;

			// Replaces the "MM" measuring text with the row number, then refreshes the tooltips
			// for the current index.
			this.lblIndex.Text = this.getRowIndexText();
			this.updateToolTips();

			this.blockLayout = false;
		}

		#endregion TranslationHitsRow implementation

		#region event handlers

		private void TranslationHitRow_FontChanged(object sender, EventArgs e)
		{
			this.UpdateLayout();
		}

		private void TranslationHitRow_Layout(object sender, LayoutEventArgs e)
		{
			this.UpdateLayout();
		}

		private void lblIndex_DoubleClick(object sender, EventArgs e)
		{
			if (this.Chosen != null)
				this.Chosen(this, null);
		}

		private void txt_DoubleClick(object sender, EventArgs e)
		{
			if (this.Chosen != null)
				this.Chosen(this, null);
		}

		private void handleMouseDown(object sender, MouseEventArgs e)
		{
			// Any press on the label or a text box sends focus to txtFocus instead of the clicked
			// control.
			this.txtFocus.Focus();
		}

		private void txtText1or2_Enter(object sender, EventArgs e)
		{
			this.txtFocus.Focus();
		}

		private void TranslationHitRow_Enter(object sender, EventArgs e)
		{
			// The row is marked active before focus moves to the hidden box.
			this.SetActive();
			this.txtFocus.Focus();
		}

		/// <summary>
		/// These text and font handlers have no effect while UpdateLayout itself is rewriting text
		/// or font, since blockLayout is then set.
		/// </summary>
		private void txtText2_TextChanged(object sender, EventArgs e)
		{
			this.UpdateLayout();
		}

		private void txtText2_FontChanged(object sender, EventArgs e)
		{
			this.UpdateLayout();
		}

		private void txtText1_TextChanged(object sender, EventArgs e)
		{
			this.UpdateLayout();
		}

		private void txtText1_FontChanged(object sender, EventArgs e)
		{
			this.UpdateLayout();
		}

		#endregion event handlers

		/// <summary>
		/// Updates fonts and redraws the row as needed
		/// </summary>
		private void UpdateFontSizes()
		{
			// UpdateLayout reads Parent.Height, so rows without a parent, grid or source are
			// skipped until they are bound.
			if (this.source != null && this.Parent != null && this.ParentGrid != null)
			{
				this.UpdateLayout();
			}
		}
	}
}
