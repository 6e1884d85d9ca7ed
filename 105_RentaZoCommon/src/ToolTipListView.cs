using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Reflection;
using System.Collections.Generic;

namespace RentaZo.Common
{
	/// <summary>
	/// Listview that displays tooltips.
	/// To use, simply inherit this control and implement CreateListViewItem with your own items.
	/// </summary>
	public class ToolTipListView : UserControl
	{
		#region Image indices

		/// <summary>
		/// Image index for local items.
		/// </summary>
		public int LocalIndex
		{
			get
			{
				return 0; 
			}
		}

		/// <summary>
		/// Image index for remote items.
		/// </summary>
		public int RemoteIndex
		{
			get
			{
				return 1;
			}
		}

		/// <summary>
		/// Image index for offline items.
		/// </summary>
		public int OfflineIndex
		{
			get
			{
				return 2;
			}
		}
		
		/// <summary>
		/// Image index for missing items.
		/// </summary>
		public int MissingIndex
		{
			get
			{
				return 3;
			}
		}			
		#endregion

		/// <summary>
		/// Defines the mode.
		/// </summary>
		public enum ClientServerMode { Client, Server }

		/// <summary>
		/// Disable sorting.
		/// </summary>
		[System.ComponentModel.DefaultValue(false)]
		public bool DisableSorting
		{
			get;
			set;
		}

		/// <summary>
		/// Client or server mode of the list.
		/// </summary>
		[System.ComponentModel.DefaultValue(ClientServerMode.Client)]
		public ClientServerMode Mode
		{
			get;
			set;
		}

		/// <summary>
		/// Stays null when DisableSorting is true at Load time, because it is only created in
		/// ToolTipListView_Load; every use must check DisableSorting first.
		/// </summary>
		private ListViewItemSorter sorter;
		private Timer timer;
		private ListViewItem lastItem;
		private ColumnHeader colName;
		private ColumnHeader colSecond;
		private ColumnHeader colThird;
		private ToolTip toolTip;
		private ListView list;
		private ImageList ilStatuses;
		private System.ComponentModel.IContainer components;
		#region C'tor
		/// <summary>
		/// Constructor.
		/// </summary>
		public ToolTipListView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Columns and the sorter are built once, here. DisableSorting and Mode must therefore be
		/// set before the control loads, and later changes to them have no effect on the columns or
		/// on sorting.
		/// </summary>
		private void ToolTipListView_Load(object sender, EventArgs e)
		{
			InitColumns();
			list.Layout += new LayoutEventHandler(list_Layout);
			list.Resize += new EventHandler(list_Resize);
			// Sizes the last column straight away, before any real layout or resize event has
			// arrived.
			list_Layout(null, null);

			if (!DisableSorting)
			{
				sorter = new ListViewItemSorter();
				list.ListViewItemSorter = sorter;
			}
		}

		/// <summary>
		/// Initializes the columns.
		/// </summary>
		private void InitColumns()
		{
			colName = new System.Windows.Forms.ColumnHeader();
			colSecond = new System.Windows.Forms.ColumnHeader();
			colThird = new System.Windows.Forms.ColumnHeader();

			// The width of the last column is only a starting value, because list_Layout
			// overwrites it with the remaining space.
			colName.Width = 158;
			colSecond.Width = 56;
			colThird.Width = 148;

			if (DisableSorting)
			{
				list.Sorting = SortOrder.None;
			}

			colName.Text = "Name";
			// Any mode other than Client gets the server headers.
			if (Mode == ClientServerMode.Client)
			{
				colSecond.Text = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TMTBList.Location");
				colThird.Text = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TMTBList.PathURL");
			}
			else
			{
				colSecond.Text = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TMTBList.Client");
				colThird.Text = RentaZoResourceManager.Instance.GetString(Assembly.GetExecutingAssembly(), "TMTBList.Project");
			}

			list.Columns.AddRange(new ColumnHeader[] {
															this.colName,
															this.colSecond,
															this.colThird});


		}
		#endregion

		#region windows component code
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

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolTipListView));
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.list = new System.Windows.Forms.ListView();
			this.ilStatuses = new System.Windows.Forms.ImageList(this.components);
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// timer
			// 
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// list
			// 
			this.list.Dock = System.Windows.Forms.DockStyle.Fill;
			this.list.FullRowSelect = true;
			this.list.HideSelection = false;
			this.list.Location = new System.Drawing.Point(0, 0);
			this.list.MultiSelect = false;
			this.list.Name = "list";
			this.list.Size = new System.Drawing.Size(368, 200);
			this.list.SmallImageList = this.ilStatuses;
			this.list.TabIndex = 15;
			this.list.UseCompatibleStateImageBehavior = false;
			this.list.View = System.Windows.Forms.View.Details;
			this.list.SelectedIndexChanged += new System.EventHandler(this.list_SelectedIndexChanged);
			this.list.DoubleClick += new System.EventHandler(this.list_DoubleClick);
			this.list.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.list_ColumnClick);
			this.list.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tbList_MouseMove);
			// 
			// ilStatuses
			// 
			this.ilStatuses.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilStatuses.ImageStream")));
			this.ilStatuses.TransparentColor = System.Drawing.Color.Transparent;
			this.ilStatuses.Images.SetKeyName(0, "");
			this.ilStatuses.Images.SetKeyName(1, "remote.gif");
			this.ilStatuses.Images.SetKeyName(2, "offline.gif");
			this.ilStatuses.Images.SetKeyName(3, "");
			// 
			// toolTip
			// 
			this.toolTip.AutoPopDelay = 16000;
			this.toolTip.InitialDelay = 500;
			this.toolTip.ReshowDelay = 100;
			// 
			// ToolTipListView
			// 
			this.Controls.Add(this.list);
			this.Name = "ToolTipListView";
			this.Size = new System.Drawing.Size(368, 200);
			this.Load += new System.EventHandler(this.ToolTipListView_Load);
			this.ResumeLayout(false);

		}
		#endregion
		#region list events
		/// <summary>
		/// Hover tooltips work like this. Entering a different item hides the tooltip and starts
		/// the timer, and the tick shows it. Moving within the same item leaves the timer running,
		/// so the delay is counted from the moment the item is entered.
		/// </summary>
		private void tbList_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Determine, which item are we above
			ListViewItem item = list.GetItemAt(e.X, e.Y);
			if (item == null)
			{
				// Nothing, hide the tooltip and stop the timer;
				// will be restarted by the next MouseMove.
				toolTip.Active = false;
				this.timer.Enabled = false;
			}
			else
			{
				// Does this item equal to the last used one?
				if (!Object.ReferenceEquals(item, lastItem))
				{
					// Really a new item
					// Hide tooltip, reset stopper
					toolTip.Active = false;
					this.timer.Enabled = true;
				}
			}
			// Stored even when null, so leaving the list and coming back onto the same item counts
			// as entering a new item.
			this.lastItem = item;
		}

		/// <summary>
		/// Shows the Tag text of the item remembered at the last mouse move, then stops the timer,
		/// so a tooltip appears at most once for each item entered.
		/// </summary>
		private void timer_Tick(object sender, System.EventArgs e)
		{
			// Enough to hover, display tooltip
			this.toolTip.Active = true;
			this.toolTip.SetToolTip(this.list, Convert.ToString(this.lastItem.Tag));
			// Stop the timer
			this.timer.Enabled = false;
		}

		/// <summary>
		/// The last column takes whatever width the other columns leave. For example, a client
		/// width of 400 with columns of 158 and 56 gives the last column 186.
		/// </summary>
		private void list_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
			// Resize the last column so much that it takes up all remaining space
			int spaceLeft = list.ClientSize.Width;
			for (int i = 0; i < list.Columns.Count - 1; i++)
				spaceLeft -= list.Columns[i].Width;
			list.Columns[list.Columns.Count - 1].Width = spaceLeft;
		}

		private void list_Resize(object sender, System.EventArgs e)
		{
			list_Layout(null, null);
		}

		private void list_DoubleClick(object sender, EventArgs e)
		{
			this.OnDoubleClick(e);
		}

		/// <summary>
		/// OnSelectedIndexChanged occurs when SelectedIndex has changed.
		/// </summary>
		public event EventHandler SelectedIndexChanged;
		/// <summary>
		/// Raised again with this control as the sender, so subscribers never see the inner
		/// ListView.
		/// </summary>
		private void list_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (SelectedIndexChanged != null)
				SelectedIndexChanged(this, e);
		}
		#endregion


		/// <summary>
		/// Number of images in the image list of this control.
		/// </summary>
		public int ImageCount
		{
			get
			{
				return this.ilStatuses.Images.Count;
			}
		}

		/// <summary>
		/// Gets the selected item in the list.
		/// </summary>
		protected virtual object SelectedItem
		{
			get
			{
				if (this.list.SelectedItems.Count > 0)
				{
					return this.list.SelectedItems[0].Tag;
				}
				else
				{
					return null;
				}
			}
		}
		/// <summary>
		/// Gets the selected items in the list.
		/// </summary>
		public virtual ICollection SelectedItems
		{
			get
			{
				ArrayList result = new ArrayList();
				// Returns the Tag of each selected item, so the collection can hold nulls and has
				// the same order as the selection.
				foreach (ListViewItem item in this.list.SelectedItems)
				{
					if (item.Selected)
					{
						result.Add(item.Tag);
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Returns the item collection of this list.
		/// </summary>
		/// <returns>An ICollection that contains of the items of this list.</returns>
		public ICollection GetItems()
		{
			// Items without a Tag are skipped, so the count can be lower than the number of rows
			// shown.
			ArrayList result = new ArrayList();
			foreach (ListViewItem item in this.list.Items)
			{
				if (item.Tag != null)
				{
					result.Add(item.Tag);
				}
			}

			return result;
		}

		/// <summary>
		/// Sets the items of this list to the given set.
		/// </summary>
		/// <param name="items">The new item set. If null, the item set will be empty.</param>
		public virtual void SetItems(ICollection items)
		{
			// Does nothing at design time, so the designer never calls CreateListViewItem.
			if (!DesignHelper.IsDesigning())
			{
				// Store selection, will have to be redone
				int selectedIndex = -1;
				if (this.list.SelectedIndices.Count > 0)
				{
					selectedIndex = this.list.SelectedIndices[0];
				}
				this.list.Items.Clear();
				

				// A null set leaves the list empty with no selection.
				if (items == null)
				{
					// No items at all, so no selection
					return;
				}
				else
				{
					// Create the items
					foreach (object o in items)
					{
						ListViewItem item = CreateListViewItem(o);
						this.list.Items.Add(item);
					}
				}

				if (selectedIndex >= 0 && list.Items.Count > selectedIndex)
				{
					// was a selection, restore
					list.Items[selectedIndex].Selected = true;
				}
			}
		}

		/// <summary>
		/// Creates the list view item for the given object.
		/// </summary>
		/// <param name="o">The object to create the list view item for.</param>
		protected virtual ListViewItem CreateListViewItem(object o)
		{
			// Placeholder row meant to be overridden. Image index 0 matches LocalIndex and 1
			// matches RemoteIndex.
			ListViewItem result;
			result = new ListViewItem("item");
			result.SubItems.Add("subitem1");
			result.SubItems.Add("subitem2");
			if (this.Mode == ClientServerMode.Client)
			{
				result.ImageIndex = 0;
			}
			else if (this.Mode == ClientServerMode.Server)
			{
				result.ImageIndex = 1;
			}
			result.Tag = o;
			return result;
		}

		/// <summary>
		/// List
		/// </summary>
		protected ListView List
		{
			get
			{
				return this.list;
			}
			set
			{
				this.list = value;
			}
		}

		/// <summary>
		/// Multiselect
		/// </summary>
		public bool Multiselect
		{
			get
			{
				return this.list.MultiSelect;
			}
			set
			{
				this.list.MultiSelect = value;
			}
		}

		/// <summary>
		/// Column click
		/// </summary>
		private void list_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// Clicking the same column again reverses the order, and a new column starts
			// ascending.
			if (!DisableSorting)
			{
				sorter.Change(e.Column);
				list.Sort();
			}
		}
	}

	#region list view item sorter
	/// <summary>
	/// Sorter.
	/// </summary>
	public class ListViewItemSorter : IComparer
	{
		/// <summary>
		/// Column must be a valid subitem index for every row, or Compare throws.
		/// </summary>
		public SortOrder Order { get; private set; }

		public int Column { get; private set; }

		public System.Collections.CaseInsensitiveComparer comparer = new CaseInsensitiveComparer();

		/// <summary>
		/// C-tor.
		/// </summary>
		public ListViewItemSorter()
		{
			this.Column = 0;
			this.Order = SortOrder.Ascending;
		}

		/// <summary>
		/// Compares the subitems' ToString output without regard to case. Every subitem string
		/// carries the same prefix, so the order follows the subitem Text.
		/// </summary>
		public int Compare(Object x, Object y)
		{
			ListViewItem viewItemX = (ListViewItem)x;
			ListViewItem viewItemY = (ListViewItem)y;
			int returnVal = comparer.Compare(viewItemX.SubItems[Column].ToString(), viewItemY.SubItems[Column].ToString());
			if (Order == SortOrder.Ascending)
			{
				return returnVal;
			}
			else if (Order == SortOrder.Descending)
			{
				return -returnVal;
			}
			else
			{
				// With SortOrder.None every pair compares equal.
				return 0;
			}
		}

		/// <summary>
		/// Changes the instances according the the column clicked.
		/// </summary>
		/// <param name="column"></param>
		public void Change(int column)
		{
			// Example: clicking column 2 twice while the sort is on column 0 gives column 2
			// ascending, then column 2 descending.
			if (this.Column == column)
			{
				invertOrder();
			}
			else
			{
				this.Column = column;
				Order = SortOrder.Ascending;
			}
		}

		/// <summary>
		/// Method to invert the order when a repeated column click comes
		/// </summary>
		private void invertOrder()
		{
			if (this.Order == SortOrder.Ascending)
			{
				this.Order = SortOrder.Descending;
			}
			else if (this.Order == SortOrder.Descending)
			{
				this.Order = SortOrder.Ascending;
			}
		}
	}
	#endregion
}
