/*
 * Shows job rows in a list box by letting each list item be an empty placeholder whose area is
 * covered by a JobInfoRowControl child. OnMeasureItem sizes every item from one hidden control,
 * and OnDrawItem moves the matching child onto the item's rectangle. Scrolling and resizing
 * trigger a redraw or a width update so the children keep following their items. The list box
 * selection, each row's Selected flag and keyboard focus are kept in step, and row button clicks
 * are passed on as RowButtonClick with the row index.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using RentaZo.MTInterfaces;
using RentaZo.Framework;

#endregion Using Directives

namespace RentaZo.Common.Job
{
	[RentaZoLocalized]
	internal class JobListBox : System.Windows.Forms.ListBox
	{
		public delegate void RowActionHandler( int ix );
		/// <summary>
		/// Backing delegate for RowButtonClick; null while nobody subscribes.
		/// </summary>
		private RowActionHandler br = null;

		public event RowActionHandler RowButtonClick
		{
			add { br += value; }
			remove { br -= value; }
		}

		/// <summary>
		/// Hidden control used only to read the height every item gets.
		/// </summary>
		private JobInfoRowControl jriMeasure;
		private List<JobInfoRowControl> infoRows = new List<JobInfoRowControl>();
		private const int WM_ERASEBKGND = 0x0014;
		private const int WM_VSCROLL = 0x0115;

		public JobListBox()
		{
			DrawMode = DrawMode.OwnerDrawVariable;
			jriMeasure = new JobInfoRowControl( null );
			jriMeasure.BackColor = Color.Red;
			Controls.Add( jriMeasure );
			jriMeasure.Visible = false;
		}

		/// <summary>
		/// Any assigned mode is replaced with OwnerDrawVariable, so OnMeasureItem and OnDrawItem
		/// are always used.
		/// </summary>
		public override DrawMode DrawMode
		{
			get
			{
				return DrawMode.OwnerDrawVariable;
			}
			set
			{
				base.DrawMode = DrawMode.OwnerDrawVariable;
			}
		}

		public int ItemCount
		{
			get { return infoRows.Count; }
		}

		/// <summary>
		/// Returns null instead of throwing when ix is out of range.
		/// </summary>
		public JobInfoDisplayed GetItemInfo( int ix )
		{
			if( ix < 0 || ix >= infoRows.Count )
				return null;
			return infoRows[ ix ].Info;
		}

		/// <summary>
		/// Unsubscribes both handlers before the control is removed and disposed.
		/// </summary>
		private void wireDownInfoRow( JobInfoRowControl jirc )
		{
			jirc.Activated -= new JobInfoRowControl.RowEventHandler( jirc_Activated );
			jirc.ButtonClicked -= new JobInfoRowControl.RowEventHandler( jirc_ButtonClicked );
			Controls.Remove( jirc );
			jirc.Dispose();
		}

		public void Clear()
		{
			Items.Clear();
			foreach( JobInfoRowControl jirc in infoRows )
				wireDownInfoRow( jirc );
			infoRows.Clear();
		}
		/// <summary>
		/// The selection stays near the removed row, e.g. removing index 2 of 5 selects the new
		/// index 2, and removing index 4 of 5 selects index 3.
		/// </summary>
		public void RemoveAt( int ix )
		{
			wireDownInfoRow( infoRows[ ix ] );
			infoRows.RemoveAt( ix );
			Items.RemoveAt( ix );
			if( ix < Items.Count )
				SelectedIndex = ix;
			else if( Items.Count > 0 )
				SelectedIndex = Items.Count - 1;
			Invalidate();
		}
		public void AddItem( JobInfoDisplayed jid )
		{
			// The empty string only reserves an item slot; the row control carries the content.
			Items.Add( "" );
			JobInfoRowControl jirc = new JobInfoRowControl( jid );
			jirc.TabStop = false;
			jirc.Selected = false;
			Controls.Add( jirc );
			infoRows.Insert( 0, jirc );
			jirc.Activated += new JobInfoRowControl.RowEventHandler( jirc_Activated );
			jirc.ButtonClicked += new JobInfoRowControl.RowEventHandler( jirc_ButtonClicked );
			// Selects the new control's position in infoRows and gives it focus.
			jirc_Activated( jirc );
			Invalidate();
		}

		private void jirc_ButtonClicked( JobInfoRowControl sender )
		{
			if( br == null )
				return;
			// Linear search turns the sender into its row index for subscribers.
			for( int i = 0 ; i != infoRows.Count ; i++ )
			{
				if( infoRows[ i ] == sender )
				{
					br( i );
					return;
				}
			}
		}

		private void jirc_Activated( JobInfoRowControl sender )
		{
			int newIndex = infoRows.IndexOf( sender );
			// A change raises OnSelectedIndexChanged, which also updates the rows; the loop below
			// covers the case where the index did not change.
			if( newIndex != SelectedIndex )
				SelectedIndex = newIndex;
			for( int i = 0 ; i != infoRows.Count ; i++ )
				infoRows[ i ].Selected = i == SelectedIndex;
			infoRows[ SelectedIndex ].Focus();
		}

		protected override void OnSelectedIndexChanged( EventArgs e )
		{
			base.OnSelectedIndexChanged( e );
			for( int i = 0 ; i != infoRows.Count ; i++ )
			{
				infoRows[ i ].Selected = i == SelectedIndex;
				if( i == SelectedIndex )
					infoRows[ SelectedIndex ].Focus();
			}
		}

		/// <summary>
		/// Nothing is painted here; the row control is moved over the item rectangle and brought in
		/// front.
		/// </summary>
		protected override void OnDrawItem( DrawItemEventArgs e )
		{
			base.OnDrawItem( e );
			if( e.Index < 0 || e.Index >= Items.Count )
				return;
			Rectangle itemRect = GetItemRectangle( e.Index );
			infoRows[ e.Index ].Location = itemRect.Location;
			infoRows[ e.Index ].Width = itemRect.Width;
			infoRows[ e.Index ].BringToFront();
			infoRows[ e.Index ].Invalidate();
		}

		protected override void OnMeasureItem( MeasureItemEventArgs e )
		{
			base.OnMeasureItem( e );
			// Setting the width first means the height is read at the list box's width.
			jriMeasure.Width = Width;
			e.ItemHeight = jriMeasure.Height;
		}

		protected override void OnSizeChanged( EventArgs e )
		{
			base.OnSizeChanged( e );
			// Only widths change here; item heights stay as measured.
			for( int i = 0 ; i != infoRows.Count ; i++ )
				infoRows[ i ].Width = GetItemRectangle( i ).Width;
		}

		protected override void WndProc( ref Message m )
		{
			// After a scroll the whole list is invalidated, so OnDrawItem moves each child back
			// over its item.
			if( m.Msg == WM_VSCROLL )
				Invalidate();
			base.WndProc( ref m );
		}
		protected override void OnMouseWheel( MouseEventArgs e )
		{
			Invalidate();
			base.OnMouseWheel( e );
		}
	}
}
