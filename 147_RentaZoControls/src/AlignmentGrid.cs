using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Bridarix.EditBox;
using RentaZo.Common;

namespace RentaZo.Controls
{
	public delegate void AlignmentGrid_SelectionChangedEventHandler(object sender, EventArgs e);
	public delegate void ActiveColumnChangedEventHandler(object sender, EventArgs e);

	/// <summary>
	/// Bilingual view which implements the first view of alignment.
	/// </summary>
	public class AlignmentGrid : Grid, IEditableControlEx
	{
		public Panel panAlignmentArea;
		private SegmentCollection segments1;
		private SegmentCollection segments2;
		private AlignmentLinkCollection links;
		private ArrayList selectedRows1;
		private ArrayList selectedRows2;
		private int previouslySelected1;
		private int previouslySelected2;
		private bool duringDrawLinks;

		private static Pen[] penAuto=null;
		private static Pen penKeepOrderUser=new Pen(new SolidBrush(Color.FromArgb(126,113,255)),3);
		private static Pen penUser=null;
		public int activeColumn;
		/// <summary>
		/// Defines the number of actually shown rows in the first column.
		/// This is a cache of the whole row set, there can be clear rows in it.
		/// </summary>
		protected int numberOfRows1;
		/// <summary>
		/// Defines the number of actually shown rows in the second column.
		/// This is a cache of the whole row set, there can be clear rows in it.
		/// </summary>
		protected int numberOfRows2;
		/// <summary>
		/// The index of the last valid row in the first column.
		/// </summary>		
		protected int lastValidRow1;
		/// <summary>
		/// The index of the last valid row in the second column.
		/// </summary>
		protected int lastValidRow2;

		public int multiSelectStart;
		public int MouseMultiSelectStart;
		public int MouseMultiSelectPrevious;
		public int MouseMultiSelectColumn;

		public event AlignmentGrid_SelectionChangedEventHandler SelectionChanged;
		public event ActiveColumnChangedEventHandler ActiveColumnChanged;

		/// <summary>
		/// The left segments to show in the first column.
		/// </summary>
		public SegmentCollection Segments1
		{
			get { return segments1; }
			set 
			{
				if (segments1!=value)
				{
					segments1=value;
					// Changing any source invalidates the fixed state; rows get no data until
					// FixDataSources is called again.
					dataSourcesFixed=false;
				}
			}
		}

		/// <summary>
		/// The right segments to show in the second column.
		/// </summary>
		public SegmentCollection Segments2
		{
			get { return segments2; }
			set 
			{
				if (segments2!=value)
				{
					segments2=value;
					dataSourcesFixed=false;
				}
			}
		}

		/// <summary>
		/// The alignment links to show in the middle.
		/// </summary>
		public AlignmentLinkCollection Links
		{
			get { return links; }
			set 
			{
				if (links!=value)
				{
					links=value;
					dataSourcesFixed=false;
				}
			}
		}

		/// <summary>
		/// Change the active row on the right.
		/// </summary>
		public int ActiveRow2
		{
			get
			{
				if (numberOfRows>0)
					return activeRow2; 
				else
					return -1;
			}
			set
			{
				if (DesignHelper.IsDesigning())
					return;

				// Without Shift a new activation starts a fresh selection in the right column;
				// this runs even when the value is unchanged.
				if (SelectedRows2.Count>0 && !shiftPressed)
					ClearSelection(2);
				// duringActivation stops re-entry, since the scroll, layout and focus calls below
				// can trigger activation again.
				if (dataSourcesFixed && activeRow2!=value && !duringActivation)
				{
					duringActivation=true;

					// The requested index is clamped into 0..numberOfRows-1, so out-of-range
					// values land on the first or last row instead of failing.
					int targetIndex=value;
					if (targetIndex>numberOfRows-1)
						targetIndex=numberOfRows-1;
					if (targetIndex<0)
						targetIndex=0;
					
					// Clear rows (null or tagless segments) cannot become active on the right; the
					// request is dropped and the flag reset so later activations are not blocked.
					if (segments2[targetIndex]==null || segments2[targetIndex].Tags.Count==0)
					{
						duringActivation=false;
						return;
					}					

					if (GetActiveRow(2)!=null)
						GetActiveRow(2).SetInactive();

					activeRow2=targetIndex;

					CheckActiveRowChanged();

					// ScrollToRow returning false means no scroll relaid the rows, so they are
					// refreshed explicitly to show the new active row.
					if (!ScrollToRow(activeRow2,false))
						foreach (GridRow r in rows)
							r.UpdateLayout();

					// Focus is moved only when the grid already holds focus, so programmatic
					// activation does not steal focus from other controls.
					if (this.ContainsFocus && !GetActiveRow(2).ContainsFocus)
						GetActiveRow(2).txtText2.Focus();

					duringActivation=false;
				}
			}
		}

		/// <summary>
		/// Returns the currently selected RichTextBox.
		/// </summary>
		public RichTextBox ActiveTextBox
		{
			get 
			{
				if (activeColumn==1 && GetActiveRow(1)!=null)
					return GetActiveRow(1).txtText1;
				else
					if (activeColumn==2 && GetActiveRow(2)!=null)
						return GetActiveRow(2).txtText2;
				return null;
			}
		}

		/// <summary>
		/// Gets or sets the color of passive rows inside the column of row indexes.
		/// </summary>
		public Color ColorIndexInactive
		{
			get { return AlignmentRow.ColorIndexInactive; }
			set { AlignmentRow.ColorIndexInactive=value; }
		}

		/// <summary>
		/// Gets or sets the color of active rows inside the column of row indexes.
		/// </summary>
		public Color ColorIndexActive
		{
			get { return AlignmentRow.ColorIndexActive; }
			set { AlignmentRow.ColorIndexActive=value; }
		}

		/// <summary>
		/// Gets or sets the color of row indexes in semi-active rows.
		/// </summary>
		public static Color ColorIndexSemiActive
		{
			get { return AlignmentRow.ColorIndexSemiActive; }
			set { AlignmentRow.ColorIndexSemiActive=value; }
		}

		/// <summary>
		/// Gets or sets the color of a non selected text box.
		/// </summary>
		public Color ColorTextBoxNotSelected
		{
			get { return AlignmentRow.ColorTextBoxNotSelected; }
			set { AlignmentRow.ColorTextBoxNotSelected=value; }
		}

		/// <summary>
		/// Gets or sets the color of a selected text box.
		/// </summary>
		public Color ColorTextBoxSelected
		{
			get { return AlignmentRow.ColorTextBoxSelected; }
			set { AlignmentRow.ColorTextBoxSelected=value; }
		}

		/// <summary>
		/// Gets or sets the color of a semi-selected text box.
		/// </summary>
		public static Color ColorTextBoxSemiSelected
		{
			get { return AlignmentRow.ColorTextBoxSemiSelected; }
			set { AlignmentRow.ColorTextBoxSemiSelected=value; }
		}

		/// <summary>
		/// Gets or sets the active column. Only the actual view component can have selected rows. Coordinated selections (e.g. in a split view) are not supported.
		/// </summary>
		public int ActiveColumn
		{
			get { return activeColumn; }
			set 
			{
				if (DesignHelper.IsDesigning())
					return;

				SetActiveRowAndColumn(value==1?activeRow:activeRow2,value);
			}

		}

		/// <summary>
		/// The already selected rows in the first column.
		/// </summary>
		public ArrayList SelectedRows1
		{
			get { return selectedRows1; }
		}

		/// <summary>
		/// The already selected rows in the second column.
		/// </summary>
		public ArrayList SelectedRows2
		{
			get { return selectedRows2; }
		}

		/// <summary>
		/// The previous selected row in the first column.
		/// </summary>
		public int PreviouslySelected1
		{
			get { return previouslySelected1; }
		}

		/// <summary>
		/// The previous selected row in the second column.
		/// </summary>
		public int PreviouslySelected2
		{
			get { return previouslySelected2; }
		}

		/// <summary>
		/// For the number of rows in both columns use this properties to avoid bounds checking on both columns.
		/// </summary>
		public int NumberOfRows1
		{
			get { return numberOfRows1; }
		}

		/// <summary>
		/// For the number of rows in both columns use this properties to avoid bounds checking on both columns.
		/// </summary>
		public int NumberOfRows2
		{
			get { return numberOfRows2; }
		}

		/// <summary>
		/// The last valid row in the first column.
		/// </summary>
		public int LastValidRow1
		{
			get { return lastValidRow1; }
		}

		/// <summary>
		/// The last valid row in the second column.
		/// </summary>
		public int LastValidRow2
		{
			get { return lastValidRow2; }
		}

		/// <summary>
		/// Creates a new empty bilingual grid.
		/// </summary>
		public AlignmentGrid()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// How to avoid serious designer exceptions! :(
			if (DesignHelper.IsDesigning())
				return;

			// The pens are static and shared by every grid instance; they are created once here
			// and never disposed.
			if (penAuto==null)
			{
				// Six shades from bright to dark green, one per 20-point confidence bucket; see
				// DrawLinks.
				penAuto=new Pen[6];
				penAuto[0]=new Pen(new SolidBrush(Color.FromArgb(0,255,0)),3);
				penAuto[1]=new Pen(new SolidBrush(Color.FromArgb(0,211,0)),3);
				penAuto[2]=new Pen(new SolidBrush(Color.FromArgb(0,167,0)),3);
				penAuto[3]=new Pen(new SolidBrush(Color.FromArgb(0,123,0)),3);
				penAuto[4]=new Pen(new SolidBrush(Color.FromArgb(0,79,0)),3);
				penAuto[5]=new Pen(new SolidBrush(Color.FromArgb(0,35,0)),3);
			}

			if (penUser==null)
			{
				penUser=new Pen(new SolidBrush(Color.FromArgb(126,113,255)),3);
				penUser.DashStyle=System.Drawing.Drawing2D.DashStyle.Dash;
			}

			selectedRows1=new ArrayList();
			selectedRows2=new ArrayList();
			previouslySelected1=0;
			previouslySelected2=0;
			duringDrawLinks=false;

			MouseMultiSelectStart=-1;
			MouseMultiSelectColumn=0;
			activeColumn=1;

			numberOfRows1=0;
			numberOfRows2=0;
			lastValidRow1=-1;
			lastValidRow2=-1;
		}

		/// <summary>
		/// Clears the any used resources.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.panAlignmentArea = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// vScrollBar
			// 
			this.vScrollBar.Name = "vScrollBar";
			// 
			// txtFocus
			// 
			this.txtFocus.Name = "txtFocus";
			// 
			// panAlignmentArea
			// 
			this.panAlignmentArea.BackColor = System.Drawing.Color.Transparent;
			this.panAlignmentArea.Location = new System.Drawing.Point(104, 0);
			this.panAlignmentArea.Name = "panAlignmentArea";
			this.panAlignmentArea.Size = new System.Drawing.Size(56, 160);
			this.panAlignmentArea.TabIndex = 2;
			this.panAlignmentArea.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panAlignmentArea_MouseDown);
			// 
			// AlignmentGrid
			// 
			this.Controls.Add(this.panAlignmentArea);
			this.Name = "AlignmentGrid";
			this.Controls.SetChildIndex(this.txtFocus, 0);
			this.Controls.SetChildIndex(this.panAlignmentArea, 0);
			this.Controls.SetChildIndex(this.vScrollBar, 0);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Returns with the active AlignmentRow at the specified column.
		/// </summary>
		/// <param name="column">The column.</param>
		/// <returns>The active alignment row.</returns>
		public AlignmentRow GetActiveRow(int column)
		{
			if (column==1)
				return (AlignmentRow)GetRowByIndex(activeRow);
			else
				if (column==2)
					return (AlignmentRow)GetRowByIndex(activeRow2);
			return null;
		}

		/// <summary>
		/// Creates a new empty row.
		/// </summary>
		/// <returns>A new row.</returns>
		protected override GridRow CreateRow()
		{
			// New rows start hidden until they receive data and are laid out.
			return new AlignmentRow() { Visible = false };
		}

		/// <summary>
		/// Sets the datasources of the given row based on the given index.
		/// </summary>
		/// <param name="r">The row to set the data sources of.</param>
		/// <param name="index">The index for corresponding data sources.</param>
		protected override void SetRowDataSources(GridRow r,int index)
		{
			// Before the sources are fixed, rows are left without data.
			if (!dataSourcesFixed)
				return;
			base.SetRowDataSources(r,index);
			r.UpdateActiveGUIRow();
		}

		/// <summary>
		/// Fixes the datasources and refreshes the visible rows. UpdateLayout is the externally available method.
		/// </summary>
		public override void FixDataSources()
		{
			// Both columns share one row index, so the two segment lists must be the same length;
			// rows missing on one side are held as null or tagless segments.
			if (segments1==null)
				throw new Exception("Left segment collection is null.");
			if (segments2==null)
				throw new Exception("Right segment collection is null.");
			if (segments1.Count!=segments2.Count)
				throw new Exception("The number of items in source collections is different.");

			base.FixDataSources();

			// Selections are cleared because stored indexes may no longer refer to the same
			// segments after a rebind.
			selectedRows1.Clear();
			selectedRows2.Clear();
		}

		/// <summary>
		/// Fixes the datasources and sets the given rows active.
		/// </summary>
		/// <param name="activeRow1">The new position of the active row on the left.</param>
		/// <param name="activeRow2">The new position of the active row on the right.</param>
		public void FixDataSources(int activeRow1,int activeRow2)
		{
			if (segments1==null)
				throw new Exception("Left segment collection is null.");
			if (segments2==null)
				throw new Exception("Right segment collection is null.");
			if (segments1.Count!=segments2.Count)
				throw new Exception("The number of items in source collections is different.");

			// Active rows are stored before the base fix so it lays out around them; indexes are
			// not validated here.
			this.activeRow=activeRow1;
			this.activeRow2=activeRow2;
			// The grid scrolls only when the row of the active column lies outside the visible
			// range; the other column's row is not considered.
			scrollToActiveRow=(activeColumn==1 && (activeRow1<FirstVisibleRow || activeRow1>LastVisibleRow))
				|| (activeColumn==2 && (activeRow2<FirstVisibleRow ||activeRow2>LastVisibleRow));

			base.FixDataSources();

			selectedRows1.Clear();
			selectedRows2.Clear();
		}

		/// <summary>
		/// Selects or deselects the given row in the given column.
		/// </summary>
		/// <param name="index">The index of the row to select.</param>
		public void SelectRow(int index,int column,bool selected)
		{
			ArrayList selectedList=(column==1?selectedRows1:selectedRows2);

			// The list stays sorted and free of duplicates, so consumers can walk selected indexes
			// in order.
			if (selected && !selectedList.Contains(index))
			{
				selectedList.Add(index);
				selectedList.Sort();
			}
			if (!selected && selectedList.Contains(index))
				selectedList.Remove(index);
			if (column==1)
				previouslySelected1=index;
			if (column==2)
				previouslySelected2=index;

			if (GetRowByIndex(index)!=null)
				GetRowByIndex(index).UpdateLayout();

			// The handler receives null instead of EventArgs.Empty.
			if (SelectionChanged!=null)
				SelectionChanged(this,null);
		}

		/// <summary>
		/// Clears the selection.
		/// </summary>
		/// <param name="column">The column.</param>
		public void ClearSelection(int column)
		{
			ArrayList selected=(column==1?selectedRows1:selectedRows2);

			selected.Clear();
			foreach (GridRow row in rows)
				row.UpdateLayout();

			if (SelectionChanged!=null)
				SelectionChanged(this,null);
		}

		/// <summary>
		/// Sets the datasources to the given values.
		/// </summary>
		/// <param name="segments1">The left segment collection.</param>
		/// <param name="segments2">The right segment collection.</param>
		/// <param name="links">The alignment links.</param>
		public void SetDataSources(SegmentCollection segments1,SegmentCollection segments2,AlignmentLinkCollection links)
		{
			Segments1=segments1;
			Segments2=segments2;
			Links=links;
			FixDataSources(0,0);
		}

		/// <summary>
		/// Sets the datasources to the given values.
		/// </summary>
		/// <param name="segments1">The left segment collection.</param>
		/// <param name="segments2">The right segment collection.</param>
		/// <param name="links">The alignment links.</param>
		/// <param name="activeRow1">The new position of the active row on the left.</param>
		/// <param name="activeRow2">The new position of the active row on the right.</param>
		public void SetDataSources(SegmentCollection segments1,SegmentCollection segments2,AlignmentLinkCollection links,int activeRow1, int activeRow2)
		{
			Segments1=segments1;
			Segments2=segments2;
			Links=links;
			FixDataSources(activeRow1,activeRow2);
		}

		/// <summary>
		/// Updates the numberOfRows cache variable.
		/// </summary>
		protected override void RefreshNumberOfRows()
		{
			numberOfRows1=0;
			numberOfRows2=0;
			lastValidRow1=-1;
			lastValidRow2=-1;

			if (dataSourcesFixed)
			{
				// numberOfRows counts all rows including clear ones, while numberOfRows1/2 count
				// only rows with tags; lastValidRow stays -1 when a column has none.
				numberOfRows=segments1.Count;
				for (int i=0;i<segments1.Count;++i)
				{
					if (segments1[i]!=null && segments1[i].Tags.Count!=0)
					{
						numberOfRows1++;
						lastValidRow1=i;
					}
					if (segments2[i]!=null && segments2[i].Tags.Count!=0)
					{
						numberOfRows2++;
						lastValidRow2=i;
					}
				}
			}
			else
				numberOfRows=0;
		}
		
		/// <summary>
		/// Returns the index of the first not clear row after the specified row.
		/// </summary>
		/// <param name="row">The row index to start searching from.</param>
		/// <returns>The index of the next not clear row, if found, -1 otherwise.</returns>
		public int GetNextRowIndex(int row,int column)
		{
			// Passing -1 starts the search at index 0.
			if (row<-1)
				return -1;

			SegmentCollection coll=(column==2?segments2:(column==1?segments1:null));

			if (coll==null)
				return -1;

			for (int i=row+1;i<coll.Count;++i)
				if (coll[i]!=null && coll[i].Tags.Count!=0)
					return i;
			return -1;
		}

		/// <summary>
		/// Returns the index of the last not clear row before the specified row.
		/// </summary>
		/// <param name="row">The row index to start searching from.</param>
		/// <returns>The index of the previous not clear row, if found, -1 otherwise.</returns>
		public int GetPreviousRowIndex(int row,int column)
		{
			SegmentCollection coll=(column==2?segments2:(column==1?segments1:null));

			if (coll==null)
				return -1;
			// row may equal Count, in which case the search starts from the last element.
			if (row>coll.Count)
				return -1;

			for (int i=row-1;i>=0;--i)
				if (coll[i]!=null && coll[i].Tags.Count!=0)
					return i;
			return -1;
		}

		/// <summary>
		/// Draws the alignment links between the rows in the grid.
		/// </summary>
		public void DrawLinks( Graphics g )
		{
			// The flag guards against re-entry while a draw is in progress; links are drawn only
			// when at least one end is within the visible row range.
			if (duringDrawLinks || numberOfRows==0)
				return;

			duringDrawLinks=true;

			foreach (AlignmentLink link in links)
				if (link.SourceIndex>=0 && link.TargetIndex>=0)
					if ((link.SourceIndex>=FirstVisibleRow && link.SourceIndex<=LastVisibleRow) || (link.TargetIndex>=FirstVisibleRow && link.TargetIndex<=LastVisibleRow))
					{
						AlignmentRow left=(AlignmentRow)GetRowByIndex(link.SourceIndex);
						AlignmentRow right=(AlignmentRow)GetRowByIndex(link.TargetIndex);
						// Each link is drawn as up to three pieces: a 5-pixel stub at the left
						// edge, the slanted middle segment, and a 5-pixel stub at the right edge.
						// Stubs appear only for rows that currently exist on screen.
						if (left!=null)
						{
							g.DrawLine(
								link.Type==AlignmentLinkType.AutoInsert?
									penAuto[((int)(link.Confidence*100))/20]:
									(link.Type==AlignmentLinkType.KeepOrderUser?
									penKeepOrderUser:
									penUser),
									panAlignmentArea.Left,left.Top+left.Height/2,
									panAlignmentArea.Left+5,left.Top+left.Height/2);
						}
						// When one end's row is not realised, that end is drawn at the horizontal
						// middle of the link area and at the top or bottom edge, depending on
						// whether the source index is below or above the target, so the line heads
						// towards the scrolled-away row.
						g.DrawLine(
							link.Type==AlignmentLinkType.AutoInsert?
								penAuto[((int)(link.Confidence*100))/20]:
								(link.Type==AlignmentLinkType.KeepOrderUser?
								penKeepOrderUser:
								penUser),
							left==null?panAlignmentArea.Left+panAlignmentArea.Width/2:panAlignmentArea.Left+5,left==null?(link.SourceIndex<link.TargetIndex?0:Height):left.Top+left.Height/2,
							right==null?panAlignmentArea.Left+panAlignmentArea.Width/2:panAlignmentArea.Right-5,right==null?(link.SourceIndex<link.TargetIndex?Height:0):right.Top+right.Height/2);
						if (right!=null)
						{
							g.DrawLine(link.Type==AlignmentLinkType.AutoInsert?
								penAuto[((int)(link.Confidence*100))/20]:
								(link.Type==AlignmentLinkType.KeepOrderUser?
								penKeepOrderUser:
								penUser),
								panAlignmentArea.Right-5,right.Top+right.Height/2,
								panAlignmentArea.Right,right.Top+right.Height/2);
						}
					}
			duringDrawLinks=false;
		}

		/// <summary>
		/// Computes the distance from a point to the given line segment.
		/// </summary>
		/// <param name="px">The X coordinate of the point.</param>
		/// <param name="py">The Y coordinate of the point.</param>
		/// <param name="x1">The X coordinate of the first point of the given line segment.</param>
		/// <param name="y1">The Y coordinate of the first point of the given line segment.</param>
		/// <param name="x2">The X coordinate of the second point of the given line segment.</param>
		/// <param name="y2">The Y coordinate of the second point of the given line segment.</param>
		/// <returns>The distance from the point to the given line segment.</returns>
		static private double DistToSegment(int px,int py,int x1,int y1,int x2,int y2)
		{
			// Returns the distance from the point to the nearest point of the segment: u is the
			// projection parameter, clamped to an endpoint when outside 0..1. Example: point (5,5)
			// to segment (0,0)-(10,0) gives u=0.5 and distance 5.
			double dx=x2-x1;
			double dy=y2-y1; 
			double u=0;
			double ix=0;
			double iy=0;
			// A zero-length segment would divide by zero below, so the distance to the single
			// point is returned instead.
			if ((dx == 0) && (dy == 0)) 
			{
				dx = px - x1;
				dy = py - y1; 
				ix=x1;
				iy=y1;
				return Math.Sqrt(dx * dx + dy * dy);
			}
			u = ((px - x1) * dx + (py - y1) * dy) / (dx * dx + dy * dy);
			if (u<0) 
			{
				dx = px - x1;
				dy = py - y1;
				ix=x1;
				iy=y1;
			} 
			else if (u>1) 
			{
				dx = px - x2;
				dy = py - y2; 
				ix=x2;
				iy=y2;
			}
			else 
			{
				ix=x1+u*dx;
				iy=y1+u*dy;
				dx = px - ix;
				dy = py - iy;
			}
			return Math.Sqrt(dx * dx + dy * dy);
		}


		/// <summary>
		/// Clicked the middle area showing the alignment links.
		/// </summary>
		/// <param name="sender">The object that sent the event.</param>
		/// <param name="e">The original event arguments.</param>
		private void panAlignmentArea_MouseDown(object sender, MouseEventArgs e)
		{
			if (numberOfRows==0 || links.Count==0)
				return;
			double bestDist=-1;
			int bestIndex=-1;
			for (int i=0;i<links.Count;++i)
			{
				AlignmentLink link=links[i];
				if (link.SourceIndex>=0 && link.TargetIndex>=0)
					if ((link.SourceIndex>=FirstVisibleRow && link.SourceIndex<=LastVisibleRow) || (link.TargetIndex>=FirstVisibleRow && link.TargetIndex<=LastVisibleRow))
					{
						AlignmentRow left=(AlignmentRow)GetRowByIndex(link.SourceIndex);
						AlignmentRow right=(AlignmentRow)GetRowByIndex(link.TargetIndex);
						// The geometry here must match the middle segment drawn in DrawLinks,
						// otherwise a click would pick a different link than the one the user sees
						// under the cursor.
						double dist=DistToSegment(panAlignmentArea.Left+e.X,panAlignmentArea.Top+e.Y,
							left==null?panAlignmentArea.Left+panAlignmentArea.Width/2:panAlignmentArea.Left+5,left==null?(link.SourceIndex<link.TargetIndex?0:Height):left.Top+left.Height/2,
							right==null?panAlignmentArea.Left+panAlignmentArea.Width/2:panAlignmentArea.Right-5,right==null?(link.SourceIndex<link.TargetIndex?Height:0):right.Top+right.Height/2);
						// The nearest visible link wins however far away it is; there is no
						// distance threshold, so any click in the area with a visible link selects
						// one.
						if (bestIndex<0 || dist<bestDist)
						{
							bestDist=dist;
							bestIndex=i;
						}
					}
			}
			if (bestIndex>=0)
			{
				// Both active rows are assigned directly, bypassing the ActiveRow setters, so no
				// empty-row check or selection clearing happens here; UpdateLayout then applies
				// the change and scrolls only if the active column's row is off screen.
				activeRow=links[bestIndex].SourceIndex;
				activeRow2=links[bestIndex].TargetIndex;
				scrollToActiveRow=(activeColumn==1 && (activeRow<FirstVisibleRow || activeRow>LastVisibleRow))
					|| (activeColumn==2 && (activeRow2<FirstVisibleRow ||activeRow2>LastVisibleRow));
				UpdateLayout(false);
			}
		}

		/// <summary>
		/// Directly sets the active row and the active column without checking the index parameters and without scrolling.
		/// </summary>
		/// <param name="row">The active row index.</param>
		/// <param name="column">The index of the active column.</param>
		public void SetActiveRowAndColumn(int row,int column)
		{
			// Illegal arguments.
			if (row<0 || row>=segments1.Count || column<1 || column>2)
				return;
			// Save the active column.
			if (activeColumn!=column)
			{
				if (column==1 || column==2)
				{
					// A column can become active only when the segment on its side of the given
					// row is non-empty; otherwise the whole call does nothing.
					if ((column!=1 || (segments1[row]!=null && segments1[row].Tags.Count!=0)) &&
						(column!=2 || (segments2[row]!=null && segments2[row].Tags.Count!=0)))
					{
						activeColumn=column;
						// Update rows if where selected.
						foreach (GridRow r in rows)
						{
							AlignmentRow ar=(AlignmentRow)r;
							ar.UpdateLayout();
						}
						// Notify listeners.
						if (ActiveColumnChanged!=null)
							ActiveColumnChanged(this,null);
					}
					else
						return;
				}
				else
					return;
			}
			// When the column is unchanged, the row is still set through the setters, which may
			// refuse clear rows.
			if (column==1)
				ActiveRow=row;
			if (column==2)
				ActiveRow2=row;
			// Focus control.
			if (GetActiveRow(column)!=null)
				GetActiveRow(column).FocusActiveColumn();
		}

		/// <summary>
		/// Returns the current caret position (in the selected column).
		/// </summary>
		public int SourceCharacterPosition
		{
			get
			{
				return GetActiveRow(1)!=null?GetActiveRow(1).txtText1.SelectionStart:0;
			}
		}

		/// <summary>
		/// Returns the current caret position in the target (in the selected column).
		/// </summary>
		public int TargetCharacterPosition
		{
			get
			{
				return GetActiveRow(2)!=null?GetActiveRow(2).txtText2.SelectionStart:0;
			}
		}

		/// <summary>
		/// Handles the right click on a rich text box.
		/// </summary>
		/// <param name="rtb">The right-clicked rich text box.</param>
		/// <param name="pos">The current position of the mouse.</param>
		/// <param name="p">The current mouse point.</param>
		public override void SendRichTextBoxRightClk(RichTextBox rtb,int pos,Point p)
		{
			// The RTB can be in first or second column.
			for (int i=FirstVisibleRow;i<=LastVisibleRow;++i)
			{
				AlignmentRow row=(AlignmentRow)GetRowByIndex(i);
				// Rows in the visible range are assumed to be realised; a null row would throw
				// here.
				if (row.txtText1==rtb || row.txtText2==rtb)
				{
					// Right-clicking inside an already selected row keeps the selection intact
					// instead of activating that row.
					if ((row.txtText1==rtb && row.IsSelected(1)) || (row.txtText2==rtb && row.IsSelected(2)))
						break;
					if (row.txtText1==rtb)
					{
						ActiveRow=i;
						break;
					}
					if (row.txtText2==rtb)
					{
						ActiveRow2=i;
						break;
					}
				}
			}

			// Set the position of the empty selection.
			if (rtb.SelectionLength==0)
				rtb.SelectionStart=pos;

			// Fire event.
			base.SendRichTextBoxRightClk(rtb,pos,p);
		}

		#region IEditableControlEx Members

		public bool OverwriteMode
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public RentaZo.Controls.EditBox.IEditBox ActiveEditBox
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the focused active edit box.
		/// </summary>
		public RentaZo.Controls.EditBox.IEditBox FocusedActiveEditBox
		{
			get
			{
				return null;
			}
		}

		#endregion

		#region IXmlEditSupport

		public System.Collections.ObjectModel.ReadOnlyCollection<RentaZo.CoreStructures.TagDefinitionElement> SupportedInlineTags
		{
			get
			{
				return null;
			}
		}
		#endregion
	}
}
