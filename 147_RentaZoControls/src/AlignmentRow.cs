/*
 * Shows one row of a two-column alignment grid: a left and a right segment, each with an index
 * label and a read-only rich text box, with an alignment label between them. UpdateActiveGUIRow
 * fetches both segments from the parent AlignmentGrid by sourceIndex and renders them as RTF.
 * UpdateLayout then sizes, places and colours the child controls from the grid's active rows,
 * active column and selected rows. The mouse handlers write their state back into the parent grid:
 * mouse down sets the active row and the drag start, mouse move grows or shrinks the dragged range
 * and scrolls at the edges, and mouse up ends the drag. Every member that touches Parent casts it
 * to AlignmentGrid or Grid, so the row must sit directly inside an AlignmentGrid.
 */
#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;



using RentaZo.Common;
using System.Windows.Forms;

using Bridarix.EditBox;
#endregion

namespace RentaZo.Controls
{
	/// <summary>
	/// A row of the alignment grid showing a source and a target segment.
	/// </summary>
	public class AlignmentRow : GridRow
	{
		/// <summary>
		/// Shared by every row. Changing one through its static property affects all rows, but only
		/// when each row next runs UpdateLayout. Active is used when the row is active and its
		/// column is the grid's active column; SemiActive is used when the row is active but the
		/// other column has focus.
		/// </summary>
		protected static Color colorIndexInactive = Color.FromArgb(230,230,230);
		protected static Color colorIndexActive = Color.FromArgb(64,64,64);
		protected static Color colorIndexSemiActive = Color.FromArgb(160,160,160);
		protected static Color colorTextBoxNotSelected = SystemColors.Window;
		protected static Color colorTextBoxSelected = Color.FromArgb(200,235,255);
		protected static Color colorTextBoxSemiSelected = Color.FromArgb(230,248,255);
		
		private System.Windows.Forms.Label lblIndex1;
		public RentaZoRichTextBox txtText1;
		public RentaZoRichTextBox txtText2;
		private System.Windows.Forms.Label lblIndex2;
		public System.Windows.Forms.Label lblAlignmentArea;
		private System.ComponentModel.IContainer components;
		
		private System.Windows.Forms.ToolTip toolTip;

		private Segment segment1;
		private Segment segment2;

		/// <summary>
		/// Set by UpdateActiveGUIRow. Assigning a segment here does not re-render the text box.
		/// </summary>
		public Segment Segment1 { get { return segment1; } set { segment1 = value; } }
		public Segment Segment2 { get { return segment2; } set { segment2 = value; } }

		public static Color ColorIndexInactive { get { return colorIndexInactive; } set { colorIndexInactive = value; } }
		public static Color ColorIndexActive { get { return colorIndexActive; } set { colorIndexActive = value; } }
		public static Color ColorIndexSemiActive { get { return colorIndexSemiActive; } set { colorIndexSemiActive = value; } }
		public static Color ColorTextBoxNotSelected { get { return colorTextBoxNotSelected; } set { colorTextBoxNotSelected = value; } }
		public static Color ColorTextBoxSelected { get { return colorTextBoxSelected; } set { colorTextBoxSelected = value; } }
		public static Color ColorTextBoxSemiSelected { get { return colorTextBoxSemiSelected; } set { colorTextBoxSemiSelected = value; } }


		private int alignmentAreaWidth;
		/// <summary>
		/// The setter lays the row out again at once, which copies the value into
		/// lblAlignmentArea.Width.
		/// </summary>
		public int AlignmentAreaWidth { 
			get { return alignmentAreaWidth; }
			set {
				alignmentAreaWidth=value;
				UpdateLayout();
			}
		}
		/// <summary>
		/// Reused by each mouse move to hold the pointer position in the parent grid's coordinates.
		/// </summary>
		private Point mousePoint=new Point(0,0);

		public AlignmentRow()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			this.segment1=null;
			this.segment2=null;

			// Replaces the designer width of 29 for the alignment label on the first layout.
			this.alignmentAreaWidth=50;
			
			toolTip.SetToolTip(
				this.lblIndex2,
				RentaZoResourceManager.Instance.GetString("RowNumber.Tooltip"));
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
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
			this.lblIndex1 = new System.Windows.Forms.Label();
			this.txtText1 = new RentaZoRichTextBox(true);
			this.lblAlignmentArea = new System.Windows.Forms.Label();
			this.lblIndex2 = new System.Windows.Forms.Label();
			this.txtText2 = new RentaZoRichTextBox(false);
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// lblIndex1
			// 
			this.lblIndex1.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(230)), ((System.Byte)(230)), ((System.Byte)(230)));
			this.lblIndex1.ForeColor = System.Drawing.Color.Black;
			this.lblIndex1.Location = new System.Drawing.Point(1, 0);
			this.lblIndex1.Name = "lblIndex1";
			this.lblIndex1.Size = new System.Drawing.Size(29, 47);
			this.lblIndex1.TabIndex = 1;
			this.lblIndex1.Text = "0.";
			this.lblIndex1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblIndex1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblIndexOrTxt_MouseUp);
			this.lblIndex1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblIndexOrTxt_MouseMove);
			this.lblIndex1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblIndex_MouseDown);
			// 
			// txtText1
			// 
			this.txtText1.AcceptsTab = true;
			this.txtText1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtText1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			this.txtText1.HideSelection = false;
			this.txtText1.Location = new System.Drawing.Point(31, 0);
			this.txtText1.Name = "txtText1";
			this.txtText1.ReadOnly = true;
			this.txtText1.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
			this.txtText1.Size = new System.Drawing.Size(145, 47);
			this.txtText1.TabIndex = 2;
			this.txtText1.Text = "";
			this.txtText1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtText1or2_MouseDown);
			this.txtText1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblIndexOrTxt_MouseUp);
			this.txtText1.ShouldBeResized += new ShouldBeResizedEventHandler(this.txtText1or2_ShouldBeResized);
			this.txtText1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblIndexOrTxt_MouseMove);
			// 
			// lblAlignmentArea
			// 
			this.lblAlignmentArea.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(230)), ((System.Byte)(230)), ((System.Byte)(230)));
			this.lblAlignmentArea.ForeColor = System.Drawing.Color.Black;
			this.lblAlignmentArea.Location = new System.Drawing.Point(177, 0);
			this.lblAlignmentArea.Name = "lblAlignmentArea";
			this.lblAlignmentArea.Size = new System.Drawing.Size(29, 47);
			this.lblAlignmentArea.TabIndex = 3;
			this.lblAlignmentArea.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.toolTip.SetToolTip(this.lblAlignmentArea, "Alignment.");
			this.lblAlignmentArea.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblIndexOrTxt_MouseMove);
			// 
			// lblIndex2
			// 
			this.lblIndex2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(230)), ((System.Byte)(230)), ((System.Byte)(230)));
			this.lblIndex2.ForeColor = System.Drawing.Color.Black;
			this.lblIndex2.Location = new System.Drawing.Point(353, 0);
			this.lblIndex2.Name = "lblIndex2";
			this.lblIndex2.Size = new System.Drawing.Size(29, 47);
			this.lblIndex2.TabIndex = 5;
			this.lblIndex2.Text = "0.";
			this.lblIndex2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblIndex2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblIndexOrTxt_MouseUp);
			this.lblIndex2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblIndexOrTxt_MouseMove);
			this.lblIndex2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lblIndex_MouseDown);
			// 
			// txtText2
			// 
			this.txtText2.AcceptsTab = true;
			this.txtText2.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.txtText2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
			this.txtText2.HideSelection = false;
			this.txtText2.Location = new System.Drawing.Point(207, 0);
			this.txtText2.Name = "txtText2";
			this.txtText2.ReadOnly = true;
			this.txtText2.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
			this.txtText2.Size = new System.Drawing.Size(145, 47);
			this.txtText2.TabIndex = 4;
			this.txtText2.Text = "";
			this.txtText2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtText1or2_MouseDown);
			this.txtText2.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lblIndexOrTxt_MouseUp);
			this.txtText2.ShouldBeResized += new ShouldBeResizedEventHandler(this.txtText1or2_ShouldBeResized);
			this.txtText2.MouseMove += new System.Windows.Forms.MouseEventHandler(this.lblIndexOrTxt_MouseMove);
			// 
			// AlignmentRow
			// 
			this.BackColor = System.Drawing.Color.Silver;
			this.Controls.Add(this.txtText2);
			this.Controls.Add(this.lblIndex2);
			this.Controls.Add(this.lblAlignmentArea);
			this.Controls.Add(this.txtText1);
			this.Controls.Add(this.lblIndex1);
			this.Name = "AlignmentRow";
			this.Size = new System.Drawing.Size(383, 48);
			this.FontChanged += new System.EventHandler(this.AlignmentRow_FontChanged);
			this.Layout += new System.Windows.Forms.LayoutEventHandler(this.AlignmentRow_Layout);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// A negative sourceIndex leaves the row unchanged. blockLayout is held while the text and
		/// visibility change, because those changes can raise Layout or ShouldBeResized, and those
		/// would otherwise run UpdateLayout halfway through. One full layout runs at the end
		/// instead.
		/// </summary>
		public override void UpdateActiveGUIRow() {
			if (sourceIndex < 0) {
				return;
			}

			blockLayout=true;

			// Both lists are read with the same sourceIndex. If Parent or a list is null, the
			// segment from the previous call stays.
			if (this.Parent!=null && ((AlignmentGrid)this.Parent).Segments1!=null) {
				this.Segment1=((AlignmentGrid)this.Parent).Segments1[sourceIndex];
			}
			if (this.Parent!=null && ((AlignmentGrid)this.Parent).Segments2!=null) {
				this.Segment2=((AlignmentGrid)this.Parent).Segments2[sourceIndex];
			}

			// A segment with no Tags counts as empty: its text is cleared, and its box and index
			// label are hidden below.
			if (segment1!=null && segment1.Tags.Count>0) {
				this.txtText1.Rtf=RichTextAdapter.Segment2RTF(segment1,null,ProjectLanguageInfo.RTLSource,ProjectLanguageInfo.CCJKSource,ProjectLanguageInfo.SourceLanguage,false,true,true);
			} else {
				this.txtText1.Text="";
			}

			if (this.segment2!=null && this.segment2.Tags.Count>0) {
				this.txtText2.Rtf=RichTextAdapter.Segment2RTF(segment2,null,ProjectLanguageInfo.RTLTarget,ProjectLanguageInfo.CCJKTarget,ProjectLanguageInfo.TargetLanguage,false,true,true);
			} else {
				this.txtText2.Text="";
			}

			txtText1.Visible=segment1!=null && segment1.Tags.Count>0;
			lblIndex1.Visible=segment1!=null && segment1.Tags.Count>0;
			txtText2.Visible=segment2!=null && segment2.Tags.Count>0;
			lblIndex2.Visible=segment2!=null && segment2.Tags.Count>0;

			blockLayout=false;

			UpdateLayout();
		}

		/// <summary>
		/// Is a certain row selected in this panel?
		/// </summary>
		/// <param name="column"></param>
		public bool IsSelected(int column) {
			// Any column other than 1 or 2 gives false.
			if (column==1) {
				return ((AlignmentGrid)this.Parent).SelectedRows1.Contains(sourceIndex);
			} else if (column==2) {
				return ((AlignmentGrid)this.Parent).SelectedRows2.Contains(sourceIndex);
			}
			return false;
		}

		/// <summary>
		/// Is a certain row active in this panel?
		/// </summary>
		/// <param name="column"></param>
		public bool IsActive(int column) {
			if (column==1) {
				return ((AlignmentGrid)this.Parent).ActiveRow==sourceIndex;
			} else if (column==2) {
				return ((AlignmentGrid)this.Parent).ActiveRow2==sourceIndex;
			}
			return false;
		}

		/// <summary>
		/// The blockLayout guard stops the size changes below, which raise Layout again, from
		/// running this method recursively.
		/// </summary>
		public override void UpdateLayout() {
			if (blockLayout) {
				return;
			}
			blockLayout=true;

			// color back the index cell, reflecting whether the row is selected or not
			lblIndex1.BackColor = 
				IsActive(1)?(
					( ((AlignmentGrid)this.Parent).ActiveColumn==1 )?colorIndexActive: colorIndexSemiActive
				) : colorIndexInactive;
			// The text turns white on dark backgrounds. For grey, brightness is value/255: the
			// active colour 64 gives 0.25 and white text, and the semi-active colour 160 gives
			// 0.63 and black text.
			lblIndex1.ForeColor = (lblIndex1.BackColor.GetBrightness() > 0.40)?Color.Black:Color.White;
			lblIndex2.BackColor = 
				IsActive(2)?(
					( ((AlignmentGrid)this.Parent).ActiveColumn==2 )?colorIndexActive: colorIndexSemiActive
				) : colorIndexInactive;
			lblIndex2.ForeColor = (lblIndex2.BackColor.GetBrightness() > 0.40)?Color.Black:Color.White;
				
			// color back the text boxes, reflecting whether the row is selected or not
			txtText1.BackColor=(IsSelected(1) || IsActive(1))?(((AlignmentGrid)this.Parent).ActiveColumn==1?(colorTextBoxSelected):(colorTextBoxSemiSelected)):(colorTextBoxNotSelected);
			txtText1.ForeColor = (txtText1.BackColor.GetBrightness() > 0.40)?Color.Black:Color.White;
			txtText2.BackColor=(IsSelected(2) || IsActive(2))?(((AlignmentGrid)this.Parent).ActiveColumn==2?(colorTextBoxSelected):(colorTextBoxSemiSelected)):(colorTextBoxNotSelected);
			txtText2.ForeColor = (txtText2.BackColor.GetBrightness() > 0.40)?Color.Black:Color.White;

			// apply font settings to the text boxes in the rows
			txtText1.UpdateFontSettings(true);
			txtText2.UpdateFontSettings(false);

			// we have to draw the text of the segments in the text boxes, so we must first
			// calculate the size of the lines

			lblAlignmentArea.Width=alignmentAreaWidth;

			// The height each box needs to show all of its lines without scrolling.
			int txtText1Min=txtText1.GetHeightWithLines(txtText1.GetLineCount());
			int txtText2Min=txtText2.GetHeightWithLines(txtText2.GetLineCount());

			// after that, we will select the max size and use that one
			lblIndex1.Text="."+((Grid)this.Parent).NumberOfRows.ToString()+".";
			this.lblIndex1.Width=Math.Max(Row.indexColumnMinWidth, lblIndex1.PreferredWidth);
			// The row is as tall as its tallest part, but it is clamped to one pixel less than the
			// grid's height, so one row never fills more than the visible area.
			int rowHeight=Math.Max(lblIndex1.PreferredHeight, Math.Max(txtText1Min, txtText2Min));
			if (rowHeight>this.Parent.Height-1) {
				rowHeight=this.Parent.Height-1;
			}
			lblIndex1.Height=rowHeight;
			lblIndex1.Text=(1+sourceIndex).ToString()+".";

			lblIndex2.Height=lblIndex1.Height;
			lblIndex2.Width=lblIndex1.Width;
			lblIndex2.Text=lblIndex1.Text;

			lblAlignmentArea.Height=rowHeight;

			// The width left after both index labels, the alignment area and 6 divider pixels is
			// split evenly between the two boxes. With a client width of 383, labels of 29 and an
			// area of 50: (383-29-29-50-6)/2 = 134.
			txtText1.Width=Math.Max(Row.textBoxMinWidth, (this.ClientSize.Width 
				-lblIndex1.Width
				-lblIndex2.Width
				-lblAlignmentArea.Width
				-6
				)/2);
			txtText1.Height=lblIndex1.Height;
			// The right box always matches the left box, so both columns stay the same width.
			txtText2.Width=Math.Max(Row.textBoxMinWidth, txtText1.Width);
			txtText2.Height=lblIndex1.Height;

			this.Width=lblIndex1.Width + txtText1.Width
				+txtText2.Width + lblIndex2.Width+lblAlignmentArea.Width
				+6; // add the size of the 4 dividers
			// The extra pixel leaves a strip of the row's silver background below the controls.
			this.Height=lblIndex1.Height + 1;

			// enable or disable scrolling in the box (if I has more lines than room on the screen)
			if (txtText1Min>rowHeight) {
				txtText1.EnableScrolling();
			} else {
				txtText1.DisableScrolling();
			}
			if (txtText2Min>rowHeight) {
				txtText2.EnableScrolling();
			} else {
				txtText2.DisableScrolling();
			}

			// reposition the boxes
			txtText1.Left = lblIndex1.Width + 2; // starting position of texbox
			// aligmentArea on 2nd line
			lblAlignmentArea.Left=txtText1.Left+txtText1.Width+1;
			// Each control starts one pixel after the previous one. These gaps make up the 6
			// pixels reserved in the width calculation.
			txtText2.Left = lblAlignmentArea.Left+lblAlignmentArea.Width + 1;
			// index2
			lblIndex2.Left=txtText2.Left+txtText2.Width + 1;
			
			blockLayout=false;
		}

		/// <summary>
		/// A font change alters line heights, so the row is measured again.
		/// </summary>
		private void AlignmentRow_FontChanged(object sender, System.EventArgs e) {
			UpdateLayout();
		}

		/// <summary>
		/// Handles the row's own Layout event. Recursion is prevented only by the blockLayout guard
		/// in UpdateLayout.
		/// </summary>
		private void AlignmentRow_Layout(object sender, System.Windows.Forms.LayoutEventArgs e) {
			UpdateLayout();
		}

		/// <summary>
		/// Set the given column of this row as active
		/// </summary>
		protected void SetActive(int column) {
			// Column 1 sets ActiveRow and column 2 sets ActiveRow2. ActiveColumn is set for any
			// value, including values that are neither 1 nor 2.
			if (column==1) {
				((AlignmentGrid)this.Parent).ActiveRow=sourceIndex;
			}
			if (column==2) {
				((AlignmentGrid)this.Parent).ActiveRow2=sourceIndex;
			}
			((AlignmentGrid)this.Parent).ActiveColumn=column;
		}

		/// <summary>
		/// Right clicks change neither activation nor the drag state. Any other button makes this
		/// row active and starts a drag selection, with both the start and the previous row set to
		/// this row.
		/// </summary>
		private void txtText1or2_MouseDown(object sender, MouseEventArgs e) {
			if (e.Button==MouseButtons.Right) {
				return;
			}

			SetActive(sender==txtText1?1:2);
			// remember the mouse down, it will be terminated on a mouse up
			((AlignmentGrid)this.Parent).MouseMultiSelectColumn=sender==txtText1?1:2;
			((AlignmentGrid)this.Parent).MouseMultiSelectStart=this.SourceIndex;
			((AlignmentGrid)this.Parent).MouseMultiSelectPrevious=this.SourceIndex;
		}

		/// <summary>
		/// Without modifiers, and with no drag in progress, the column's selection is cleared
		/// first. The row is then activated, and its selection is set as shown below. With Shift,
		/// every row from PreviouslySelected to this row is set to the opposite of this row's
		/// earlier state, and nothing is cleared or activated.
		/// </summary>
		private void lblIndex_MouseDown(object sender, MouseEventArgs e) {
			bool ctrlDown=(Control.ModifierKeys & Keys.Control)==Keys.Control;
			bool shiftDown=(Control.ModifierKeys & Keys.Shift)==Keys.Shift;

			int column=sender==lblIndex1?1:sender==lblIndex2?2:0;
			if (column==0) return;

			// Read before ClearSelection, so the toggle below uses the state this row had before
			// the click.
			bool wasSelected=IsSelected(column);
			int prevSelCount=0;
			int prevSelected=0;
			if (column==1) {
				prevSelCount=((AlignmentGrid)this.Parent).SelectedRows1.Count;
				prevSelected=((AlignmentGrid)this.Parent).PreviouslySelected1;
			} else {
				prevSelCount=((AlignmentGrid)this.Parent).SelectedRows2.Count;
				prevSelected=((AlignmentGrid)this.Parent).PreviouslySelected2;
			}

			if (((AlignmentGrid)this.Parent).MouseMultiSelectStart<0 && !ctrlDown && !shiftDown) {
				// clear previous selections
				((AlignmentGrid)this.Parent).ClearSelection(column);
			}
			
			if (!shiftDown) {
				// if the control is not held, then deselect everything
				// first, don't deselect the rest if only one row is selected
				// if control is not pressed, or something is selected
				if (!ctrlDown) {
					SetActive(column);
				}
				((AlignmentGrid)this.Parent).SelectRow(this.sourceIndex, column, ((prevSelCount<=1 && !ctrlDown) || ctrlDown)?(!wasSelected):true);
			} else {
				// Example: if PreviouslySelected is 3 and an unselected row 7 is shift-clicked,
				// rows 3 to 7 are selected. The loop runs the same way in either direction.
				if (prevSelected<=this.sourceIndex) {
					for (int x=prevSelected;x<=this.sourceIndex;x++) {
						((AlignmentGrid)this.Parent).SelectRow(x,column, !wasSelected);
					}
				} else {
					for (int x=prevSelected;x>=this.sourceIndex;x--) {
						((AlignmentGrid)this.Parent).SelectRow(x,column, !wasSelected);
					}
				}
			}
			
			((AlignmentGrid)this.Parent).MouseMultiSelectStart=this.SourceIndex;
			((AlignmentGrid)this.Parent).MouseMultiSelectPrevious=this.SourceIndex;
			((AlignmentGrid)this.Parent).MouseMultiSelectColumn=column;
		}

		/// <summary>
		/// Releasing every button cancels the drag. While a drag is active, the pointer is turned
		/// into grid coordinates by adding the sender's offset in the row and the row's offset in
		/// the grid.
		/// </summary>
		private void lblIndexOrTxt_MouseMove(object sender, MouseEventArgs e) {
			// multiselect
			if (MouseButtons==0) {
				((AlignmentGrid)this.Parent).MouseMultiSelectStart=-1;
			}

			if (((AlignmentGrid)this.Parent).MouseMultiSelectStart<0) return;
			
			mousePoint.X = e.X + ((Control)sender).Left + this.Left;
			mousePoint.Y = e.Y + ((Control)sender).Top + this.Top;

			// Dragging past the bottom or top edge scrolls one row beyond the last or first
			// visible row, and changes no selection on that move.
			if (mousePoint.Y>this.Parent.Height) {
				((Grid)this.Parent).ScrollToRow(((Grid)this.Parent).LastVisibleRow+1, false);
				return;
			} else if (mousePoint.Y<0) {
				((Grid)this.Parent).ScrollToRow(((Grid)this.Parent).FirstVisibleRow-1, false);
				return;
			}

			Control c=((Grid)this.Parent).GetChildAtPoint(mousePoint);

			// Only visible rows are used. Moving within the previous row does nothing.
			if (c!=null && c is AlignmentRow && c.Visible) {
				int newIndex=((AlignmentRow)c).SourceIndex;
				if (newIndex==((AlignmentGrid)this.Parent).MouseMultiSelectPrevious) {
					return;
				}

				// deselect
				if (newIndex>=((AlignmentGrid)this.Parent).MouseMultiSelectStart 
					&& newIndex>((AlignmentGrid)this.Parent).MouseMultiSelectPrevious
					) {
					// Growing downward, or crossing the start from above. For start 5, previous 3
					// and new 8: rows 3 and 4 are deselected and rows 5 to 8 are selected.
					for (int x=((AlignmentGrid)this.Parent).MouseMultiSelectPrevious;x<=newIndex;x++) {
						((AlignmentGrid)this.Parent).SelectRow(x, ((AlignmentGrid)this.Parent).MouseMultiSelectColumn, (x>=((AlignmentGrid)this.Parent).MouseMultiSelectStart));
					}
				}
				if (newIndex<=((AlignmentGrid)this.Parent).MouseMultiSelectStart 
					&& newIndex<((AlignmentGrid)this.Parent).MouseMultiSelectPrevious
					) {
					// Growing upward, or crossing the start from below. For start 5, previous 7
					// and new 2: rows 2 to 5 are selected and rows 6 and 7 are deselected.
					for (int x=newIndex;x<=((AlignmentGrid)this.Parent).MouseMultiSelectPrevious;x++) {
						((AlignmentGrid)this.Parent).SelectRow(x, ((AlignmentGrid)this.Parent).MouseMultiSelectColumn, (x<=((AlignmentGrid)this.Parent).MouseMultiSelectStart));
					}
				}
				if (newIndex>((AlignmentGrid)this.Parent).MouseMultiSelectStart 
					&& newIndex<((AlignmentGrid)this.Parent).MouseMultiSelectPrevious
					) {
					// Shrinking a downward drag. Here x is always above the start, so every row is
					// deselected. For start 2, previous 6 and new 4: rows 5 and 6 are deselected.
					for (int x=newIndex+1;x<=((AlignmentGrid)this.Parent).MouseMultiSelectPrevious;x++) {
						((AlignmentGrid)this.Parent).SelectRow(x, ((AlignmentGrid)this.Parent).MouseMultiSelectColumn, (x==((AlignmentGrid)this.Parent).MouseMultiSelectStart));
					}
				}
				if (newIndex<((AlignmentGrid)this.Parent).MouseMultiSelectStart 
					&& newIndex>((AlignmentGrid)this.Parent).MouseMultiSelectPrevious
					) {
					// Shrinking an upward drag. For start 8, previous 3 and new 5: rows 3 and 4
					// are deselected.
					for (int x=((AlignmentGrid)this.Parent).MouseMultiSelectPrevious;x<=newIndex-1;x++) {
						((AlignmentGrid)this.Parent).SelectRow(x, ((AlignmentGrid)this.Parent).MouseMultiSelectColumn, (x==((AlignmentGrid)this.Parent).MouseMultiSelectStart));
					}
				}

				((AlignmentGrid)this.Parent).MouseMultiSelectPrevious=newIndex;
			}
		}

		/// <summary>
		/// Ends any drag: a start of -1 means no drag is active, and the column is reset to 0.
		/// </summary>
		private void lblIndexOrTxt_MouseUp(object sender, MouseEventArgs e) {
			((AlignmentGrid)this.Parent).MouseMultiSelectStart=-1;
			((AlignmentGrid)this.Parent).MouseMultiSelectColumn=0;
		}

		/// <summary>
		/// Raised by either text box when its content needs a different size.
		/// </summary>
		private void txtText1or2_ShouldBeResized(object sender, System.EventArgs e) {
			UpdateLayout();
		}

		/// <summary>
		/// Set the focus on the active column in the text box
		/// </summary>
		public void FocusActiveColumn() {
			if (((AlignmentGrid)this.Parent).ActiveColumn==1) {
				this.txtText1.Focus();
				this.txtText2.SelectionLength=0;
			}
			if (((AlignmentGrid)this.Parent).ActiveColumn==2) {
				this.txtText2.Focus();
				this.txtText1.SelectionLength=0;
			}
		}

		/// <summary>
		/// Because the base method is not called, clicks on the row's own background raise no
		/// MouseDown event. Clicks on the child controls use the handlers above.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e) {
		}
		
		/// <summary>
		/// Give the focus to the row
		/// </summary>
		public override void FocusRow() {
			FocusActiveColumn();
		}

		/// <summary>
		/// Set the row to inactive
		/// </summary>
		public override void SetInactive() {
			// Only the text selections are cleared. The grid's active state and the row's colours
			// stay until the next UpdateLayout.
			this.txtText1.SelectionLength=0;
			this.txtText2.SelectionLength=0;
		}


	}
}
