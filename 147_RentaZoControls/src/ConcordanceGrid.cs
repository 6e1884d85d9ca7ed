/*
 * Shows an array of concordance items in a grid, one row per item, and measures how wide the
 * middle text column must be. Assigning a new Source array re-fixes the data sources, and the row
 * count then follows the array length. Before a row is rebound, it saves the data it held.
 * RefreshMiddleWidth renders each item's span into shared static controls and keeps the widest
 * result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RentaZo.Common;
using ConcordanceItem = RentaZo.CoreStructures.ConcordanceItem;
using ITMorCorpusEntry = RentaZo.CoreStructures.ITMOrCorpusEntry;

namespace RentaZo.Controls
{
	public class ConcordanceGrid : Grid
	{
		private ConcordanceItem[] source;
		public ConcordanceItem[] Source
		{
			get { return source; }
			set
			{
				// Assigning the same array again does nothing; a different array goes to
				// FixDataSources, which throws when it is null.
				if(source != value)
				{
					source = value;
					FixDataSources();
				}
			}
		}

		private static System.Windows.Forms.Label lblTest;
		private static RentaZoRichTextBox txtTest;
		private int middleWidth = 0;
		public int MiddleWidth
		{
			get { return middleWidth; }
			set { middleWidth = value; }
		}

		#region construction/destruction
		public ConcordanceGrid():base()
		{
			InitializeComponent();
			middleWidth = Row.TextBoxMinWidth;
		}
		#endregion

		#region component designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion
		#region Dispose method
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
		#endregion

		#region grid methods
		protected override GridRow CreateRow()
		{
			return new ConcordanceRow() { Visible = false };
		}

		protected override void SetRowDataSources(GridRow r, int index)
		{
			// Until data sources are fixed, rows are left unbound.
			if(!dataSourcesFixed) return;

			// A row with a non-negative SourceIndex still holds an earlier item, so its data is
			// saved before it is rebound to index.
			if(r.SourceIndex >= 0)
				r.SaveData();

			base.SetRowDataSources (r, index);

            r.UpdateActiveGUIRow();
		}

		protected override void RefreshNumberOfRows()
		{
			// Before fixing, the grid reports zero rows, so RefreshMiddleWidth measures nothing.
			if(dataSourcesFixed) numberOfRows = source.Length;
			else numberOfRows = 0;
		}

		static ConcordanceGrid()
		{
		}
		
		public override void FixDataSources ()
		{
			if (source == null)
				throw new Exception("Source collection is null.");

			base.FixDataSources ();
		}

		public int GetPreferredMiddleWidth(int i)
		{
			if (lblTest == null)
			{
				lblTest = new System.Windows.Forms.Label();
				lblTest.AutoSize = true;
			}
			if (txtTest == null)
			{
				txtTest = new RentaZoRichTextBox(false);
			}

			string plain = string.Empty; string rtf = string.Empty; string mqrtf = string.Empty;
            ITMorCorpusEntry entry = source[i].Entry;
            // ReverseLookup chooses the target segment instead of the source segment, and only the
            // span from StartPos to StartPos plus Length is converted.
            Segment seg = Segment.FromFinalView(source[i].ReverseLookup ? entry.TargetSegment : entry.SourceSegment);
            RichTextAdapter.Segment2RTF3(seg, source[i].StartPos, source[i].StartPos + source[i].Length, ref plain, ref rtf, ref mqrtf, false, false);

			lblTest.Font = RentaZo.Common.RichTextAdapter.Fonts[(int)(SegmentStyles.TargetText)];
			// The rich text box turns the RTF back into plain text, which the auto-sizing label
			// measures in the target-text font.
			txtTest.Rtf = rtf;
			lblTest.Text = txtTest.Text;
			lblTest.Update();

			return lblTest.Width;
		}

		public void RefreshMiddleWidth()
		{
			// Starting from the row minimum makes it a floor: with a minimum of 60 and item widths
			// of 40 and 90, the result is 90.
			middleWidth = Row.TextBoxMinWidth;
			int width = 0;
			for (int i = 0; i < numberOfRows; i++)
			{
				width = GetPreferredMiddleWidth(i);
				if (width > middleWidth)
					middleWidth = width;
			}
		}

        public Color ColorInactive
        {
            // Both colors are static on ConcordanceRow, so setting them on one grid changes them
            // for all concordance rows.
            get { return ConcordanceRow.ColorInactive; }
            set { ConcordanceRow.ColorInactive = value; }
        }

        public Color ColorActive
        {
            get { return ConcordanceRow.ColorActive; }
            set { ConcordanceRow.ColorActive = value; }
        }
		
		#endregion
	}
}
