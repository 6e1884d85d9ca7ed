/*
 * An owner-drawn list that paints each item as a bordered box with a bold title, a details line
 * and up to three command icons, and raises OnCommand1–OnCommand4 when an icon, a row or a
 * context-menu entry is chosen. Items whose IsEmpty is true are parked in a side queue and move
 * into the visible Items when their ItemChanged event reports a change. Icon rectangles are
 * computed while drawing and cached per item in imagePositionTable; the mouse handlers hit-test
 * against that cache, so an icon can only be clicked or hovered after its row has been drawn.
 * Commands should be set before use, because that setter builds the context menu and the item
 * height. OnFilled and OnEmptied report the visible list going from empty to non-empty and back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.Controls
{
	public class RecentListBox : ListBox
	{
		/// <summary>
		/// None leaves the size alone; the other values choose which dimensions resize()
		/// recomputes, and callers test AutoSizeMode != 0 to mean "not None".
		/// </summary>
		public enum AutoSizeModes
		{
			None,
			Both,
			Horizontal,
			Vertical
		}

		/// <summary>
		/// Text is both the context-menu label and the key used to match a clicked menu entry;
		/// Image is drawn normally, ImageHover when the row is highlighted, ImageActive while the
		/// pointer is over the icon.
		/// </summary>
		public struct RecentListBoxCommand
		{
			public string Text;

			public string Tooltip;

			public int ImageWidth;

			public int ImageHeight;

			public Image Image;

			public Image ImageActive;

			public Image ImageHover;

			/// <summary>
			/// Assigns every field so the public constructors can chain to it and then fill in
			/// images.
			/// </summary>
			private RecentListBoxCommand(string text, string tooltip, int imageWidth, int imageHeight)
			{
				ImageHeight = imageHeight;
				Image = null;
				ImageActive = null;
				ImageHover = null;
				Text = text;
				Tooltip = tooltip;
				ImageWidth = imageWidth;
			}

			public RecentListBoxCommand(string text, string tooltip)
				: this(text, tooltip, 0, 0)
			{
			}

			/// <summary>
			/// A path that does not exist leaves its image null, and a null Image hides that
			/// command's icon entirely.
			/// </summary>
			public RecentListBoxCommand(string text, string tooltip, string fileNameImage, string fileNameImageHover, string fileNameActive, int imageWidth, int imageHeight)
				: this(text, tooltip, imageWidth, imageHeight)
			{
				loadImages(fileNameImage, fileNameActive, fileNameImageHover);
			}

			public RecentListBoxCommand(string text, string tooltip, Image image, Image imageHover, Image imageActive, int imageWidth, int imageHeight)
				: this(text, tooltip, imageWidth, imageHeight)
			{
				Image = image;
				ImageActive = imageActive;
				ImageHover = imageHover;
			}

			private void loadImages(string fileName, string fileNameActive, string fileNameHover)
			{
				if (System.IO.File.Exists(fileName))
				{
					Image = Image.FromFile(fileName);
				}
				if (System.IO.File.Exists(fileNameActive))
				{
					ImageActive = Image.FromFile(fileNameActive);
				}
				if (System.IO.File.Exists(fileNameHover))
				{
					ImageHover = Image.FromFile(fileNameHover);
				}
			}
		}

		public delegate void OnItemClickDelegate(RecentListBoxItem item);

		public delegate void OnContentChangeDelegate();

		/// <summary>
		/// Commands 1–3 are drawn as icons in that order and map to OnCommand1–OnCommand3.
		/// </summary>
		public struct RecentListBoxCommands
		{
			public RecentListBoxCommand Command1;

			public RecentListBoxCommand Command2;

			public RecentListBoxCommand Command3;

			// Open online (template lists): offered in the context menu only.
			public RecentListBoxCommand Command4;
		}

		/// <summary>
		/// Client-coordinate rectangle of one drawn icon plus the tooltip to show for it. The ==
		/// and != operators compare only X and Y, so the default value serves as the "no icon
		/// hovered" marker in the mouse handlers.
		/// </summary>
		private struct ImagePosition
		{
			public int X;

			public int Y;

			public int Width;

			public int Height;

			public string Tooltip;

			public ImagePosition(int x, int y, int width, int height)
			{
				X = x;
				Y = y;
				Width = width;
				Height = height;
				Tooltip = string.Empty;
			}

			public override int GetHashCode()
			{
				return base.GetHashCode();
			}

			public override bool Equals(object obj)
			{
				return base.Equals(obj);
			}

			public static bool operator ==(ImagePosition pos1, ImagePosition pos2)
			{
				return pos1.X == pos2.X && pos1.Y == pos2.Y;
			}

			public static bool operator !=(ImagePosition pos1, ImagePosition pos2)
			{
				return pos1.X != pos2.X || pos1.Y != pos2.Y;
			}
		}

		/// <summary>
		/// Icon rectangles for one item; a slot whose command has no image or is disabled for the
		/// item stays default.
		/// </summary>
		private struct ImagePositions
		{
			public ImagePosition Img1Position;

			public ImagePosition Img2Position;

			public ImagePosition Img3Position;
		}

		private AutoSizeModes autoSizeMode;

		private RecentListBoxCommands commands;

		private Font detailsFont;

		/// <summary>
		/// Icon currently under the pointer, or default when none; drawItem shows the active image
		/// for the slot that matches it.
		/// </summary>
		private ImagePosition hoveredImage;

		private bool isReadOnly;

		/// <summary>
		/// Items reporting IsEmpty, kept out of Items until ItemChanged shows they are no longer
		/// empty.
		/// </summary>
		private List<RecentListBoxItem> queue;

		/// <summary>
		/// Item that was right-clicked; drawItem keeps it highlighted until the context menu
		/// closes.
		/// </summary>
		private RecentListBoxItem selectedItem;

		/// <summary>
		/// Copied from selectedItem when the menu closes, because the Closed handler clears
		/// selectedItem while the menu-click handler still needs the item.
		/// </summary>
		private RecentListBoxItem selectedItemForContextMenu;

		private int spacing;

		private StringFormat stringFormat;

		private Font titleFont;

		private ContextMenuStrip contextMenu = new ContextMenuStrip();

		private ToolTip currentToolTip = new ToolTip();

		/// <summary>
		/// Filled lazily by drawItem and emptied by OnResize and resize(), so positions are
		/// recomputed after any size change.
		/// </summary>
		private Dictionary<RecentListBoxItem, ImagePositions> imagePositionTable = new Dictionary<RecentListBoxItem, ImagePositions>();

		/// <summary>
		/// Row currently drawn with hover highlight by OnMouseMove, or -1.
		/// </summary>
		private int indexOfPreviouslySelected = -1;

		/// <summary>
		/// Row opened by the context menu, or -1; redrawn when the menu closes.
		/// </summary>
		private int indexOfSelected = -1;

		public StringAlignment Alignment
		{
			get
			{
				return stringFormat.Alignment;
			}
			set
			{
				stringFormat.Alignment = value;
			}
		}

		/// <summary>
		/// Yields visible items first, then the queued empty ones.
		/// </summary>
		public IEnumerable<RecentListBoxItem> AllItems
		{
			get
			{
				foreach (RecentListBoxItem item in getRecentListBoxItems())
				{
					yield return item;
				}
				foreach (RecentListBoxItem item2 in queue)
				{
					yield return item2;
				}
			}
		}

		[Category("AutoSize")]
		public AutoSizeModes AutoSizeMode
		{
			get
			{
				return autoSizeMode;
			}
			set
			{
				autoSizeMode = value;
				resize();
			}
		}

		public Color BackHoverColor
		{
			get;
			set;
		}

		public Color BorderColor
		{
			get;
			set;
		}

		public Color BorderHoverColor
		{
			get;
			set;
		}

		public Color DetailsColor
		{
			get;
			set;
		}

		public Font DetailsFont
		{
			get
			{
				return detailsFont;
			}
			set
			{
				detailsFont = value;
			}
		}

		public Color DetailsHoverColor
		{
			get;
			set;
		}

		public bool ImageRightAlignment
		{
			get;
			set;
		}

		/// <summary>
		/// Write-only; setting it rebuilds the menu entries and recomputes ItemHeight from the
		/// first visible item and the icon heights.
		/// </summary>
		public RecentListBoxCommands Commands
		{
			set
			{
				commands = value;
				refreshContextMenuItems();
				reCalculateAndResize();
			}
		}

		public bool IsContextMenuEnabled
		{
			get;
			set;
		}

		public bool IsReadOnly
		{
			get
			{
				return isReadOnly;
			}
			set
			{
				isReadOnly = value;
			}
		}

		public bool IsWholeItemClickable
		{
			get;
			set;
		}

		public StringAlignment LineAlignment
		{
			get
			{
				return stringFormat.LineAlignment;
			}
			set
			{
				stringFormat.LineAlignment = value;
			}
		}

		public int MaxTextLength
		{
			get;
			set;
		}

		/// <summary>
		/// Padding used throughout layout; changing it does not recalculate height or clear cached
		/// icon positions.
		/// </summary>
		public int Spacing
		{
			get
			{
				return spacing;
			}
			set
			{
				spacing = value;
			}
		}

		public Color TitleColor
		{
			get;
			set;
		}

		public Font TitleFont
		{
			get
			{
				return titleFont;
			}
			set
			{
				titleFont = value;
			}
		}

		public Color TitleHoverColor
		{
			get;
			set;
		}

		public event OnItemClickDelegate OnCommand1;

		public event OnItemClickDelegate OnCommand2;

		public event OnItemClickDelegate OnCommand3;

		public event OnItemClickDelegate OnCommand4;

		public event OnContentChangeDelegate OnEmptied;

		public event OnContentChangeDelegate OnFilled;

		/// <summary>
		/// OwnerDrawVariable routes painting through OnDrawItem. Both fonts are derived from the
		/// control Font at construction time, and isReadOnly starts true, which filters input
		/// messages in DefWndProc.
		/// </summary>
		public RecentListBox()
		{
			BackHoverColor = Color.FromArgb(25, 71, 138);
			BorderColor = Color.FromArgb(255, 255, 255);
			BorderHoverColor = Color.FromArgb(25, 71, 138);
			DetailsColor = Color.Gray;
			DetailsHoverColor = Color.White;
			DrawMode = DrawMode.OwnerDrawVariable;
			ImageRightAlignment = true;
			IsContextMenuEnabled = true;
			IsWholeItemClickable = false;
			MaxTextLength = 30;
			TitleColor = Color.Black;
			TitleHoverColor = Color.White;
			detailsFont = new Font(Font, FontStyle.Regular);
			titleFont = new Font(Font, FontStyle.Bold);
			isReadOnly = true;
			queue = new List<RecentListBoxItem>();
			spacing = 5;
			stringFormat = new StringFormat();
			stringFormat.Alignment = StringAlignment.Near;
			stringFormat.LineAlignment = StringAlignment.Near;
			contextMenu.Closed += contextMenu_Closed;
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
		}

		/// <summary>
		/// Null input is ignored. Each non-empty item resets the control-wide ItemHeight through
		/// calculateItemHeight, so the last non-empty item in the array decides the height.
		/// </summary>
		public void AddItems(RecentListBoxItem[] items)
		{
			if (items == null)
			{
				return;
			}
			// Captured before adding so fireContentChangeEventIfNecessary can detect an
			// empty-to-filled transition.
			bool isEmptyAtTheBeginning = base.Items.Count <= 0;
			foreach (RecentListBoxItem item in items)
			{
				item.ItemChanged += recentListBoxItem_ItemChanged;
				if (item.IsEmpty)
				{
					queue.Add(item);
				}
				else
				{
					calculateItemHeight(item);
					base.Items.Add(item);
				}
			}
			if (AutoSizeMode != 0)
			{
				resize();
			}
			fireContentChangeEventIfNecessary(isEmptyAtTheBeginning);
		}

		/// <summary>
		/// The queue is searched only when Items is empty; otherwise only Items is searched.
		/// Breaking right after Remove keeps the foreach from continuing over a modified
		/// collection. No content-change event is raised here.
		/// </summary>
		public void RemoveItem(RecentListBoxItem item)
		{
			if (base.Items == null || base.Items.Count <= 0)
			{
				if (queue.Count <= 0)
				{
					return;
				}
				foreach (RecentListBoxItem queuedItem in queue)
				{
					if (queuedItem == item)
					{
						item.ItemChanged -= recentListBoxItem_ItemChanged;
						queue.Remove(item);
						break;
					}
				}
				return;
			}
			foreach (object recentListBoxItem in base.Items)
			{
				if (recentListBoxItem == item)
				{
					item.ItemChanged -= recentListBoxItem_ItemChanged;
					base.Items.Remove(item);
					break;
				}
			}
		}

		/// <summary>
		/// Unsubscribes the items currently in Items before base disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			foreach (RecentListBoxItem recentListBoxItem in getRecentListBoxItems())
			{
				recentListBoxItem.ItemChanged -= recentListBoxItem_ItemChanged;
			}
			contextMenu.Closed -= contextMenu_Closed;
			base.Dispose(disposing);
		}

		/// <summary>
		/// When read-only, messages numbered 513–525, 257–264, 8465 and 135 are withheld from
		/// default processing; every other message, and every message when not read-only, passes
		/// through.
		/// </summary>
		protected override void DefWndProc(ref Message m)
		{
			if (!isReadOnly || ((m.Msg <= 512 || m.Msg >= 526) && (m.Msg <= 256 || m.Msg >= 265) && m.Msg != 8465 && m.Msg != 135))
			{
				base.DefWndProc(ref m);
			}
		}

		/// <summary>
		/// Ignores e.Graphics; drawItem creates its own Graphics so it can also be called from the
		/// mouse handlers.
		/// </summary>
		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			drawItem(e.Index);
		}

		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			indexOfSelected = -1;
			selectedItem = null;
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			indexOfSelected = -1;
			selectedItem = null;
		}

		/// <summary>
		/// Each cached item is tested in slot order 1, 2, 3, and the first hit wins. The hover
		/// marker is cleared and the row redrawn before the event is raised, so the icon drops its
		/// active image first. If no icon was hit and IsWholeItemClickable is set, a click anywhere
		/// on a row raises OnCommand2.
		/// </summary>
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			RecentListBoxItem recentListBoxItem = null;
			int num = 0;
			foreach (KeyValuePair<RecentListBoxItem, ImagePositions> item in imagePositionTable)
			{
				if (checkHit(e.X, e.Y, item.Value.Img1Position))
				{
					recentListBoxItem = item.Key;
					num = 0;
					break;
				}
				if (checkHit(e.X, e.Y, item.Value.Img2Position))
				{
					recentListBoxItem = item.Key;
					num = 1;
					break;
				}
				if (checkHit(e.X, e.Y, item.Value.Img3Position))
				{
					recentListBoxItem = item.Key;
					num = 2;
					break;
				}
			}
			if (recentListBoxItem != null)
			{
				hoveredImage = default(ImagePosition);
				drawItem(IndexFromPoint(e.X, e.Y));
				if (num == 0 && this.OnCommand1 != null)
				{
					this.OnCommand1(recentListBoxItem);
				}
				else if (num == 1 && this.OnCommand2 != null)
				{
					this.OnCommand2(recentListBoxItem);
				}
				else if (num == 2 && this.OnCommand3 != null)
				{
					this.OnCommand3(recentListBoxItem);
				}
			}
			else
			{
				if (!IsWholeItemClickable)
				{
					return;
				}
				int index = IndexFromPoint(e.X, e.Y);
				if (index == ListBox.NoMatches)
				{
					return;
				}
				RecentListBoxItem recentListBoxItem2 = base.Items[index] as RecentListBoxItem;
				if (recentListBoxItem2 != null && this.OnCommand2 != null)
				{
					this.OnCommand2(recentListBoxItem2);
				}
			}
		}

		/// <summary>
		/// On a right click over a row, the first three menu entries are enabled from
		/// IsCommandEnabled(1), (2) and (3), which requires Commands to have been set so the menu
		/// holds at least three entries.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			selectedItem = null;
			if (IsContextMenuEnabled && e.Button == MouseButtons.Right)
			{
				int num = IndexFromPoint(e.X, e.Y);
				if (num == ListBox.NoMatches)
				{
					return;
				}
				indexOfSelected = num;
				selectedItem = (base.Items[num] as RecentListBoxItem);
				if (selectedItem == null)
				{
					return;
				}
				if (!selectedItem.IsCommandEnabled(1))
				{
					contextMenu.Items[0].Enabled = false;
				}
				else
				{
					contextMenu.Items[0].Enabled = true;
				}
				if (!selectedItem.IsCommandEnabled(2))
				{
					contextMenu.Items[1].Enabled = false;
				}
				else
				{
					contextMenu.Items[1].Enabled = true;
				}
				if (!selectedItem.IsCommandEnabled(3))
				{
					contextMenu.Items[2].Enabled = false;
				}
				else
				{
					contextMenu.Items[2].Enabled = true;
				}
				contextMenu.Show(this, new Point(e.X, e.Y));
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			if (IsWholeItemClickable)
			{
				Cursor = Cursors.Hand;
			}
		}

		/// <summary>
		/// Redraws every row without the hover flag; the right-clicked selectedItem still draws
		/// highlighted.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			indexOfPreviouslySelected = -1;
			for (int i = 0; i < base.Items.Count; i++)
			{
				drawItem(i);
			}
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// All cached icons are scanned and a later match overrides an earlier one. Rows are
		/// repainted only when the row under the pointer or the hovered icon changed, which avoids
		/// redrawing on every move. The tooltip is re-shown at the icon's bottom-right corner for
		/// 800 ms only when the hovered icon changes.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			ImagePosition imagePosition = hoveredImage;
			hoveredImage = default(ImagePosition);
			foreach (KeyValuePair<RecentListBoxItem, ImagePositions> item in imagePositionTable)
			{
				if (checkHit(e.X, e.Y, item.Value.Img1Position))
				{
					hoveredImage = item.Value.Img1Position;
					Cursor = Cursors.Hand;
				}
				if (checkHit(e.X, e.Y, item.Value.Img2Position))
				{
					hoveredImage = item.Value.Img2Position;
					Cursor = Cursors.Hand;
				}
				if (checkHit(e.X, e.Y, item.Value.Img3Position))
				{
					hoveredImage = item.Value.Img3Position;
					Cursor = Cursors.Hand;
				}
			}
			int num = IndexFromPoint(e.X, e.Y);
			bool flag = imagePosition != hoveredImage;
			if (indexOfPreviouslySelected != num || flag)
			{
				if (indexOfPreviouslySelected != -1)
				{
					drawItem(indexOfPreviouslySelected);
				}
				if (num != -1)
				{
					drawItem(num, isSelected: true);
					indexOfPreviouslySelected = num;
				}
			}
			if (hoveredImage != default(ImagePosition))
			{
				if (flag)
				{
					currentToolTip.Hide(this);
					currentToolTip.Show(hoveredImage.Tooltip, this, hoveredImage.X + hoveredImage.Width, hoveredImage.Y + hoveredImage.Height, 800);
				}
			}else if (!IsWholeItemClickable)
			{
				Cursor = Cursors.Default;
			}
		}

		/// <summary>
		/// Cleared because right-aligned icon positions depend on ClientRectangle.Width.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			imagePositionTable.Clear();
		}

		/// <summary>
		/// Hands the item over for onContextMenuItemClick, then redraws the row without highlight.
		/// </summary>
		private void contextMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
		{
			selectedItemForContextMenu = selectedItem;
			selectedItem = null;
			drawItem(indexOfSelected);
			indexOfSelected = -1;
		}

		/// <summary>
		/// The menu entry is matched to a command by its Text, so commands sharing the same text
		/// would all fire. Command4 also requires non-null text and IsCommandEnabled(4). The
		/// selection state is reset afterwards.
		/// </summary>
		private void onContextMenuItemClick(object sender, EventArgs e)
		{
			if (selectedItemForContextMenu == null)
			{
				return;
			}
			ToolStripMenuItem toolStripMenuItem = sender as ToolStripMenuItem;
			if (toolStripMenuItem == null)
			{
				return;
			}
			if (toolStripMenuItem.Text == commands.Command1.Text && this.OnCommand1 != null)
			{
				this.OnCommand1(selectedItemForContextMenu);
			}
			if (toolStripMenuItem.Text == commands.Command2.Text && this.OnCommand2 != null)
			{
				this.OnCommand2(selectedItemForContextMenu);
			}
			if (toolStripMenuItem.Text == commands.Command3.Text && this.OnCommand3 != null)
			{
				this.OnCommand3(selectedItemForContextMenu);
			}
			if (commands.Command4.Text != null && toolStripMenuItem.Text == commands.Command4.Text && selectedItemForContextMenu.IsCommandEnabled(4) && this.OnCommand4 != null)
			{
				this.OnCommand4(selectedItemForContextMenu);
			}
			indexOfSelected = -1;
			selectedItem = null;
			selectedItemForContextMenu = null;
		}

		/// <summary>
		/// Moves the item to the queue when it becomes empty, or back into Items when it stops
		/// being empty. The content-change check then compares against the count taken before the
		/// move.
		/// </summary>
		private void recentListBoxItem_ItemChanged(RecentListBoxItem item)
		{
			if (base.Items == null)
			{
				return;
			}
			bool isEmptyAtTheBeginning = base.Items.Count <= 0;
			if (item.IsEmpty && base.Items.Contains(item))
			{
				queue.Add(item);
				base.Items.Remove(item);
			}
			else if (!item.IsEmpty && queue.Contains(item))
			{
				calculateItemHeight(item);
				base.Items.Add(item);
				queue.Remove(item);
			}
			if (AutoSizeMode != 0)
			{
				resize();
			}
			fireContentChangeEventIfNecessary(isEmptyAtTheBeginning);
		}

		/// <summary>
		/// x0 is the starting edge and f the direction: +1 lays icons out rightward, -1 leftward
		/// from the right edge. Example with right alignment, width 300, spacing 5 and 16-px icons:
		/// x0 = 295, img1 at 279, img2 at 258, img3 at 237. Each icon is centred vertically on y0.
		/// If Command1 is skipped, img2 starts one width plus spacing from x0.
		/// </summary>
		private void calculateImagePositions(RecentListBoxItem item, ref ImagePositions imagePositions, int x0, int y0, int f)
		{
			int num = x0;
			if (commands.Command1.Image != null && item.IsCommandEnabled(1))
			{
				num = x0 + f * commands.Command1.ImageWidth;
				ImagePosition value = new ImagePosition(num, y0 - commands.Command1.ImageHeight / 2, commands.Command1.ImageWidth, commands.Command1.ImageHeight);
				value.Tooltip = commands.Command1.Tooltip;
				imagePositions.Img1Position = value;
			}
			if (commands.Command2.Image != null && item.IsCommandEnabled(2))
			{
				num += f * (commands.Command2.ImageWidth + spacing);
				ImagePosition value2 = new ImagePosition(num, y0 - commands.Command2.ImageHeight / 2, commands.Command2.ImageWidth, commands.Command2.ImageHeight);
				value2.Tooltip = commands.Command2.Tooltip;
				imagePositions.Img2Position = value2;
			}
			if (commands.Command3.Image != null && item.IsCommandEnabled(3))
			{
				num += f * (commands.Command3.ImageWidth + spacing);
				ImagePosition value3 = new ImagePosition(num, y0 - commands.Command3.ImageHeight / 2, commands.Command3.ImageWidth, commands.Command3.ImageHeight);
				value3.Tooltip = commands.Command3.Tooltip;
				imagePositions.Img3Position = value3;
			}
		}

		/// <summary>
		/// Height is the larger of text height + 3*spacing and each icon height + 2*spacing. For
		/// example, text 30 and spacing 5 gives 45, and 16-px icons give 26, so the result is 45.
		/// The result applies to the whole control, and a null item contributes a text height of 0.
		/// </summary>
		private void calculateItemHeight(RecentListBoxItem item = null)
		{
			if (item == null)
			{
				item = getRecentListBoxItems().FirstOrDefault();
			}
			int num = Math.Max(getStringHeight(item) + 3 * spacing, commands.Command1.ImageHeight + 2 * spacing);
			num = Math.Max(commands.Command2.ImageHeight + 2 * spacing, num);
			num = Math.Max(commands.Command3.ImageHeight + 2 * spacing, num);
			base.ItemHeight = num;
		}

		/// <summary>
		/// Bounds are inclusive, so a 16-px-wide icon accepts 17 pixel columns.
		/// </summary>
		private bool checkHit(int xC, int yC, ImagePosition imagePosition)
		{
			if (imagePosition.X <= xC && xC <= imagePosition.X + imagePosition.Width && imagePosition.Y <= yC && yC <= imagePosition.Y + imagePosition.Height)
			{
				return true;
			}
			return false;
		}

		private void drawImage(Graphics g, Image image, ImagePosition imagePosition)
		{
			g.DrawImage(image, imagePosition.X, imagePosition.Y, imagePosition.Width, imagePosition.Height);
		}

		/// <summary>
		/// Paints one row directly onto a CreateGraphics surface outside the paint cycle. It
		/// returns early when the list has no items or the row is empty. The row is highlighted
		/// when the caller asks for it or when it is the right-clicked item.
		/// </summary>
		private void drawItem(int index, bool isSelected = false)
		{
			if (base.Items.Count <= 0)
			{
				return;
			}
			RecentListBoxItem recentListBoxItem = base.Items[index] as RecentListBoxItem;
			if (recentListBoxItem == null || recentListBoxItem.IsEmpty)
			{
				return;
			}
			isSelected = (isSelected || recentListBoxItem == selectedItem);
			Brush brush = null;
			Brush brush2 = null;
			Brush brush3 = null;
			Brush brush4 = null;
			if (isSelected)
			{
				brush = new SolidBrush(BackHoverColor);
				brush2 = new SolidBrush(BorderHoverColor);
				brush4 = new SolidBrush(DetailsHoverColor);
				brush3 = new SolidBrush(TitleHoverColor);
			}
			else
			{
				brush = new SolidBrush(BackColor);
				brush2 = new SolidBrush(BorderColor);
				brush4 = new SolidBrush(DetailsColor);
				brush3 = new SolidBrush(TitleColor);
			}
			Pen pen = new Pen(brush2, 2f);
			Graphics graphics = CreateGraphics();
			base.GetItemHeight(index);
			Rectangle itemRectangle = GetItemRectangle(index);
			// Inset by 2 px so the 2-px border stays inside the item rectangle.
			Rectangle rect = new Rectangle(itemRectangle.X + 2, itemRectangle.Y + 2, itemRectangle.Width - 3, itemRectangle.Height - 3);
			graphics.FillRectangle(brush, rect);
			graphics.DrawRectangle(pen, rect);
			int num = (int)titleFont.GetHeight();
			// The title band is titleFont height + 2 tall at the top; the details area starts
			// below the title plus twice the spacing.
			Rectangle layoutRectangle = new Rectangle(itemRectangle.X + spacing, itemRectangle.Y + num + spacing * 2, itemRectangle.Width - spacing * 2, itemRectangle.Height - num - 2 - spacing * 2);
			Rectangle layoutRectangle2 = new Rectangle(itemRectangle.X + spacing, itemRectangle.Y + spacing, itemRectangle.Width - spacing * 2, num + 2);
			graphics.DrawString(getDisplayText(recentListBoxItem.Title), titleFont, brush3, layoutRectangle2, stringFormat);
			graphics.DrawString(getDisplayText(recentListBoxItem.Description), detailsFont, brush4, layoutRectangle, stringFormat);
			int num2 = 0;
			int y0 = itemRectangle.Y + itemRectangle.Height / 2;
			int f = 1;
			if (ImageRightAlignment)
			{
				// With right alignment, icons run leftward from the client edge minus spacing.
				// Otherwise they start just past the wider of the untruncated title and
				// description.
				num2 = base.ClientRectangle.Width - spacing;
				f = -1;
			}
			else
			{
				SizeF sizeF = graphics.MeasureString(recentListBoxItem.Description, detailsFont);
				float width = sizeF.Width;
				float width2 = graphics.MeasureString(recentListBoxItem.Title, titleFont).Width;
				num2 = (int)Math.Ceiling(Math.Max(width, width2));
			}
			// Positions are computed once per item and reused until the cache is cleared.
			if (!imagePositionTable.TryGetValue(recentListBoxItem, out ImagePositions value))
			{
				value = default(ImagePositions);
				calculateImagePositions(recentListBoxItem, ref value, num2, y0, f);
				imagePositionTable[recentListBoxItem] = value;
			}
			Image image = null;
			if (commands.Command1.Image != null && recentListBoxItem.IsCommandEnabled(1))
			{
				// The active image is used when the hovered icon has this slot's X and Y, the
				// hover image when the row is highlighted, and the normal image otherwise.
				image = ((!(hoveredImage == value.Img1Position)) ? (isSelected ? commands.Command1.ImageHover : commands.Command1.Image) : commands.Command1.ImageActive);
				drawImage(graphics, image, value.Img1Position);
			}
			if (commands.Command2.Image != null && recentListBoxItem.IsCommandEnabled(2))
			{
				image = ((!(hoveredImage == value.Img2Position)) ? (isSelected ? commands.Command2.ImageHover : commands.Command2.Image) : commands.Command2.ImageActive);
				drawImage(graphics, image, value.Img2Position);
			}
			if (commands.Command3.Image != null && recentListBoxItem.IsCommandEnabled(3))
			{
				image = ((!(hoveredImage == value.Img3Position)) ? (isSelected ? commands.Command3.ImageHover : commands.Command3.Image) : commands.Command3.ImageActive);
				drawImage(graphics, image, value.Img3Position);
			}
		}

		/// <summary>
		/// OnFilled fires for an empty-to-non-empty change and OnEmptied for the reverse; only
		/// Items is counted, not the queue.
		/// </summary>
		private void fireContentChangeEventIfNecessary(bool isEmptyAtTheBeginning)
		{
			if (this.OnFilled != null)
			{
				if (isEmptyAtTheBeginning && base.Items.Count > 0)
				{
					this.OnFilled();
					return;
				}
			}
			if (this.OnEmptied != null && !isEmptyAtTheBeginning && base.Items.Count <= 0)
			{
				this.OnEmptied();
			}
		}

		/// <summary>
		/// Sums the widths of commands that have images, regardless of whether each item enables
		/// them, and adds no spacing.
		/// </summary>
		private int getImagesWidth()
		{
			int num = 0;
			if (commands.Command1.Image != null)
			{
				num += commands.Command1.ImageWidth;
			}
			if (commands.Command2.Image != null)
			{
				num += commands.Command2.ImageWidth;
			}
			if (commands.Command3.Image != null)
			{
				num += commands.Command3.ImageWidth;
			}
			return num;
		}

		/// <summary>
		/// Widest truncated title or description across visible items, rounded up.
		/// </summary>
		private int getMaxStringWidth()
		{
			Graphics graphics = CreateGraphics();
			float num = 0f;
			foreach (RecentListBoxItem recentListBoxItem in getRecentListBoxItems())
			{
				SizeF sizeF = graphics.MeasureString(getDisplayText(recentListBoxItem.Description), detailsFont);
				float width = sizeF.Width;
				float width2 = graphics.MeasureString(getDisplayText(recentListBoxItem.Title), titleFont).Width;
				num = Math.Max(num, Math.Max(width, width2));
			}
			return (int)Math.Ceiling(num);
		}

		/// <summary>
		/// Null or empty text is returned as is. With MaxTextLength 30, a 45-character string
		/// becomes its first 30 characters plus "...", 33 characters in total.
		/// </summary>
		private string getDisplayText(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return text;
			}
			if (text.Length > MaxTextLength)
			{
				return text.Substring(0, MaxTextLength) + "...";
			}
			return text;
		}

		private IEnumerable<RecentListBoxItem> getRecentListBoxItems()
		{
			foreach (object item in base.Items)
			{
				RecentListBoxItem recentListBoxItem = item as RecentListBoxItem;
				if (recentListBoxItem != null)
				{
					yield return recentListBoxItem;
				}
			}
		}

		/// <summary>
		/// Uses the full, untruncated strings, so this can exceed what drawItem actually shows.
		/// </summary>
		private int getStringHeight(RecentListBoxItem item)
		{
			if (item == null)
			{
				return 0;
			}
			Graphics graphics = CreateGraphics();
			SizeF sizeF = graphics.MeasureString(item.Description, detailsFont);
			float height = sizeF.Height;
			float height2 = graphics.MeasureString(item.Title, titleFont).Height;
			return (int)Math.Ceiling(height + height2);
		}

		private void reCalculateAndResize()
		{
			calculateItemHeight();
			if (AutoSizeMode != 0)
			{
				resize();
			}
		}

		private void refreshContextMenuItems()
		{
			if (contextMenu.Items != null)
			{
				foreach (object item in contextMenu.Items)
				{
					MenuItem menuItem = item as MenuItem;
					if (menuItem == null)
					{
						return;
					}
					menuItem.Click -= onContextMenuItemClick;
				}
			}
			contextMenu.Items.Add(commands.Command2.Text, null, onContextMenuItemClick);
			contextMenu.Items.Add(commands.Command3.Text, null, onContextMenuItemClick);
			contextMenu.Items.Add(commands.Command1.Text, null, onContextMenuItemClick);
			if (commands.Command4.Text != null)
			{
				contextMenu.Items.Add(commands.Command4.Text, null, onContextMenuItemClick);
			}
		}

		/// <summary>
		/// Height becomes non-empty visible rows times ItemHeight, and width becomes the widest
		/// text plus icon widths plus 8*spacing. For example, 4 rows at 45 give 180, and text 120
		/// with icons 48 and spacing 5 gives 208. The icon cache is cleared because the layout
		/// changed.
		/// </summary>
		private void resize()
		{
			int num = 0;
			using (IEnumerator<RecentListBoxItem> enumerator = getRecentListBoxItems().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					RecentListBoxItem current = enumerator.Current;
					if (!current.IsEmpty)
					{
						num++;
					}
				}
			}
			switch (autoSizeMode)
			{
			case AutoSizeModes.Both:
				base.Height = num * ItemHeight;
				base.Width = getMaxStringWidth() + getImagesWidth() + 8 * spacing;
				break;
			case AutoSizeModes.Horizontal:
				base.Width = getMaxStringWidth() + getImagesWidth() + 8 * spacing;
				break;
			case AutoSizeModes.Vertical:
				base.Height = num * ItemHeight;
				break;
			}
			imagePositionTable.Clear();
		}
	}
}
