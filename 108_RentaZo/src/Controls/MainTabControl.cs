/*
 * Hosts one fixed main page and a list of document pages in a single panel, and shows exactly one
 * of them below a custom-painted tab strip. Tab index 0 always means the main page, and index k >
 * 0 means document page k-1. The main tab is painted directly by this panel. The document tabs are
 * drawn by a MainTabHeader child that shares the same page list. Clicks, scrolling and the window
 * menu in that header are turned into ActiveTabIndex changes or re-raised as events. Sizes are
 * scaled from 96-DPI values in the constructor and kept in static fields, so every instance shares
 * and overwrites them.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Drawing = System.Drawing;
using RentaZo.ApplicationFramework.Controls.WinForms.Tabs.MainTab;
using RentaZo.ApplicationFramework.Images;
using Bridarix.Utils;
using RentaZo.ApplicationFramework.Controls.Delayer;
using RentaZo.Utils.Gui;
using RentaZo.Common;
using DesignHelper = RentaZo.Common.DesignHelper;
using System.Collections.Generic;
using RentaZo.Common.Framework;

namespace RentaZo.Controls
{
	[ParentLocalizedObsolete]
	public class MainTabControl  : Panel
	{
		/// <summary>
		/// Floor for MinimumSize: a requested size smaller than this in either dimension is
		/// replaced by this whole size.
		/// </summary>
		private static Drawing.Size _minimumSize = new Drawing.Size(350,200);

		#region MainTabCloseClicked Member Variables and Definitions
		/// <summary>
		/// Current main tab width in pixels. It grows in OnPaint when the title does not fit, and
		/// MainTabTitle resets it to mainTabDefaultWidth.
		/// </summary>
		private static int mainTabWidth = 201;
		private static int mainTabDefaultWidth = 201;
		private static int closeImageSize = 18;
		private static int locationX = 2;

		public delegate void MainTabCloseClickedHandler();
		#endregion MainTabCloseClicked Member Variables and Definitions

		#region TabChanged Member Variables and Definitions
		public delegate void TabChangedHandler(int oldTabIX);
		#endregion TabChanged Member Variables and Definitions
		#region TabCloseClicked Member Variables and Definitions
		public delegate void TabCloseClickedHandler(int tabIX);
		#endregion TabCloseClicked Member Variables and Definitions

		#region OnCloseAllClicked Member Variables and Definitions

		#region OnCloseAllClicked Method

		public event EventHandler<CloseAllEventArgs> OnCloseAllClicked;
		/// <summary>
		/// Sets the header's IsClosing flag while subscribers close pages, then scrolls the header
		/// back to its first tab. The flag and scroll are skipped when nobody subscribes.
		/// </summary>
		private void InvokeOnCloseAllClicked(CloseAllEventArgs e)
		{
			var handler = OnCloseAllClicked;

			if (handler != null)
			{
				_tabHeader.IsClosing = true;
				handler(this, e);
				_tabHeader.SetFirstTabIndex(0);
				_tabHeader.IsClosing = false;
			}
				
		}
		#endregion OnCloseAllClicked Method

		#endregion OnCloseAllClicked Member Variables and Definitions

		/// <summary>
		/// 0 selects the main page; a value k &gt; 0 selects _documentTabPages[k-1].
		/// </summary>
		private int _activeTabIndex;
		private string _mainTabTitle = "";
		private System.Windows.Forms.Control _mainTabPage;
		/// <summary>
		/// The same list instance is handed to MainTabHeader in initTabHeader, so adding or
		/// removing pages here is what the header draws.
		/// </summary>
		private List<DocTabPage> _documentTabPages = new List<DocTabPage>();
		private bool enableCloseButton;

		#region Tab Change Methods
		public event MainTabControl.TabChangedHandler TabChanged;
		public event MainTabControl.TabCloseClickedHandler TabCloseClicked;
		
		/// <summary>
		/// Setting to the current nonzero index does nothing. Setting 0 while already 0 still runs
		/// and raises TabChanged. The old page is hidden, the header is updated, the new page is
		/// shown, and handlers receive the previous index.
		/// </summary>
		public int ActiveTabIndex
		{
			get { return _activeTabIndex; }
			set
			{	
				if (_activeTabIndex == value && value != 0)
					return;

				// Brings the requested document tab into the header's visible range before
				// selecting it, scrolling the window from either side.
				if (value > 0)
				{
					int tabIX = value - 1;
					if (tabIX - _tabHeader.FirstVisibleTabIndex > _tabHeader.LastVisibleTabIndex)
						_tabHeader.SetLastTabIndex(tabIX-_tabHeader.FirstVisibleTabIndex);
					if(tabIX < _tabHeader.FirstVisibleTabIndex)
						_tabHeader.SetFirstTabIndex(tabIX);
				}
				
				int oldTabIndex = _activeTabIndex;
				
				bool invalidate = false;
				if (value != _activeTabIndex)
				{
					invalidate = true;
				}
					

				if (_activeTabIndex == 0 && _mainTabPage!= null)
				{
					_mainTabPage.Visible = false;
				}
				else if (_activeTabIndex > 0 && _documentTabPages.Count > _activeTabIndex-1 && _documentTabPages[_activeTabIndex-1].Control != null)
				{
					_documentTabPages[_activeTabIndex-1].Control.Visible = false;
				}
				
				// Main and document modes paint different backgrounds (see OnPaintBackground), so
				// switching between them needs a full repaint.
				bool toDoc2MainPaint = (value == 0 && _activeTabIndex > 0) || (value > 0 && _activeTabIndex == 0);
				_activeTabIndex = value;
				_tabHeader.ActiveTabIndex = value;
				
				if (_activeTabIndex == 0 && _mainTabPage!= null)
				{
					_mainTabPage.Visible = true;
				}
				else if (_activeTabIndex > 0 && _documentTabPages[_activeTabIndex-1].Control != null)
				{
					_documentTabPages[_activeTabIndex-1].Control.Visible = true;
				}

				if (toDoc2MainPaint)
					invalidate = true;

				if (invalidate)
					this.Invalidate();

				if (TabChanged != null)
				{
					TabChanged(oldTabIndex);
				}
			}
		}
		#endregion Tab Change Methods

		/// <summary>
		/// Together with initialized, this gates OnPaint: the first paint runs, and later paints
		/// return early until Initialized is set, which clears initializing.
		/// </summary>
		private bool initializing = false;
		private bool initialized = false;
		private MainTabColorScheme _colorScheme;
		private MainTabPaintResources _paintResources;

		/// <summary>
		/// Coalesces resize layout work in OnSizeChanged so it is not redone on every size event.
		/// </summary>
		private RepeatedCallDelayer delayer = new RepeatedCallDelayer(200, true);
	    
        #region MainTabControl element
        private MainTabHeader _tabHeader;
        private float dpiX;
        private float dpiY;
        private static int mainTabHeight;

        private static int locationY;

	    public System.Windows.Forms.Control MainTabPage
        {
            get { return _mainTabPage; }
            set
            {
                // The previous page is only hidden and detached from Controls here; it is not
                // disposed.
                if (_mainTabPage != null)
                {
                    _mainTabPage.Visible = false;
                    this.Controls.Remove(_mainTabPage);
                }
                if (value != null)
                {
                    _mainTabPage = value;
                    // Placed at the content origin below the tab strip and stretched to the
                    // panel's remaining width and height.
                    _mainTabPage.Location = new Drawing.Point(locationX, locationY);
                    _mainTabPage.Size = new Drawing.Size(this.Width-_mainTabPage.Left, this.Height - _mainTabPage.Top);
                    this.Controls.Add(_mainTabPage);
                }
                else
                {
                    _mainTabPage = null;
                }

                if (_activeTabIndex == 0 && _mainTabPage != null)
                {
                    _mainTabPage.Visible = true;
                }
            }
		}

		public string MainTabTitle
		{
			get {return _mainTabTitle;}
			set
			{
                //Need Resize MainTabHeader?
                if (_mainTabTitle != value)
                {
                    // Shrinks the header back to its default width (e.g. default 201, current 241
                    // gives diff -40); OnPaint widens it again if the new title needs more room.
                    resizeMainTabHeader(mainTabDefaultWidth - mainTabWidth);
                }

			    // Null is stored as "" so MeasureString and DrawString in OnPaint always get a
			    // string.
			    if (String.IsNullOrEmpty(value))
			    {
			        _mainTabTitle = "";
			    }
                else
                {
                    _mainTabTitle = value;
                }
                Invalidate();
            }
		}

		public bool EnableCloseButton
		{
			get { return enableCloseButton; }
            // Clears the hover flag so a stale highlighted close image is not drawn after
            // toggling.
            set { enableCloseButton = value; _mainTabCloseHover = false; }
        }

		public event MouseEventHandler OnHideBeginnersClicked;
		public bool IsHideBegginersButtonVisible
		{
			get { return _tabHeader.IsHideBeginnersVisible; }
			set { _tabHeader.IsHideBeginnersVisible = value; }
		}

		public bool IsHideBegginersButtonEnabled
		{
			get { return _tabHeader.IsHideBeginnersEnabled; }
			set { _tabHeader.IsHideBeginnersEnabled = value; }
		}
        #endregion MainTabControl element

		#region API Methods
		/// <summary>
		/// Appends a page at the end of the tab order without selecting it. Its tab index becomes
		/// the new TabPageCount - 1.
		/// </summary>
		public void AddDocumentPage(
			System.Windows.Forms.Control control, 
			string title, 
			string qualifiedName, 
			string fullPath)
		{
			DocTabPage docTabPage = new DocTabPage(control, title, qualifiedName, fullPath);
			_documentTabPages.Add(docTabPage);
			if (control != null)
			{
				// Document pages sit 3 pixels higher than the main page and extend 20 pixels past
				// the bottom edge. They stay hidden until ActiveTabIndex selects them.
				control.Location = new Drawing.Point(locationX, locationY-3);
				control.Size = new Drawing.Size(this.Width-control.Left, this.Height - control.Top + 20);
				control.Visible = false;
				this.Controls.Add(control);
			}
			_tabHeader.Invalidate();
		}

		/// <summary>
		/// pageIX is a 1-based tab index. The page's control is removed from Controls but not
		/// disposed.
		/// </summary>
		public void RemoveDocumentPage(int pageIX)
		{
			DocTabPage page = (DocTabPage)_documentTabPages[pageIX-1];
			_documentTabPages.Remove(page);
			if (page.Control != null)
			{
				this.Controls.Remove(page.Control);
			}

			_tabHeader.TabsChanged();
			
			// A later tab was active: decrementing keeps the same page selected now that it sits
			// one slot earlier. For example, with 4 pages and tab 3 active, removing tab 2 makes
			// tab 2 active, which is the former tab 3.
			if (_activeTabIndex > pageIX)
			{
				this.ActiveTabIndex -= 1;
				return;
			}
			if (_activeTabIndex == pageIX)
			{
				// A following page has slid into the removed slot. The index is unchanged, so the
				// setter would return early; the page is shown and TabChanged is raised here
				// directly.
				if (_documentTabPages.Count >= pageIX)
				{
					if (_documentTabPages[pageIX-1].Control != null)
						_documentTabPages[pageIX-1].Control.Visible = true;
					this.Invalidate();
					if (TabChanged != null)
						TabChanged(pageIX);
					return;
				}
				else if (_documentTabPages.Count > 0)
				{
					this.ActiveTabIndex -= 1;
					return;
				}
				else
				{
					this.ActiveTabIndex = 0;
				}
			}
		}

	    /// <summary>
	    /// The predicate also sees null controls. SingleOrDefault throws InvalidOperationException
	    /// when more than one page matches and yields null when none does.
	    /// </summary>
	    public System.Windows.Forms.Control GetDocumentControl(Func<System.Windows.Forms.Control, bool> predicate)
	    {
	        return _documentTabPages.SingleOrDefault(p => predicate(p.Control))?.Control;
	    }

        public System.Windows.Forms.Control ActiveTabControl
		{
			get
			{
				// Index 0 is the main page; other indices are 1-based into the document list,
				// which throws for positions past its end.
				if (_activeTabIndex == 0)
				{
					return _mainTabPage;
				}
				return _documentTabPages[_activeTabIndex-1].Control;
			}
		}

		public System.Windows.Forms.Control GetTabControl(int tpIX)
		{
			if (tpIX == 0)
				return _mainTabPage;
			
			return _documentTabPages[tpIX-1].Control;
		}
			
		/// <summary>
		/// Returns 0 for the main page, k for document page k-1, and -1 when the control is not
		/// hosted here.
		/// </summary>
		public int GetTabIndex(System.Windows.Forms.Control tabCtrl)
		{
			if (_mainTabPage == tabCtrl)
				return 0;
			
			for (int tpIX = 0; tpIX != _documentTabPages.Count; tpIX++)
			{
				if (((DocTabPage)_documentTabPages[tpIX]).Control == tabCtrl)
					return tpIX + 1;
			}
			
			return -1;
		}
			
		public string GetTabTitle(int tpIX)
		{
			if (tpIX == 0)
				return _mainTabTitle;

			return ((DocTabPage)_documentTabPages[tpIX-1]).Title;
		}
			
		public void SetTabTitle(int tpIX, string title)
		{
			if (tpIX == 0)
			{
				MainTabTitle = title;
			}

			else
			{
				((DocTabPage)_documentTabPages[tpIX-1]).Title = title;
			}
			_tabHeader.Invalidate();
		}

		public int TabPageCount
		{
			// The main page counts as one tab, so an empty document list gives 1.
			get { return _documentTabPages.Count + 1;}
		}
		#endregion API

	    public RentaZo.ApplicationFramework.Controls.WinForms.Tabs.MainTab.IHideBeginnerControlsInfoSource HideBeginnerControlsInfoSource { get; set; }

		public MainTabControl()
		{
			// Double buffering with all painting in WM_PAINT, plus a repaint on resize, since the
			// whole surface is custom painted.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

			this._colorScheme = new MainTabColorScheme();
			// Paint resources are not created in the designer; the paint and ColorScheme code uses
			// them unconditionally.
			if (!DesignHelper.IsDesigning())
				this._paintResources = new MainTabPaintResources(this._colorScheme);

			using (Drawing.Graphics graphics = this.CreateGraphics())
			{
				dpiX = graphics.DpiX;
				dpiY = graphics.DpiY;
			}

			// Scales 96-DPI design sizes to the screen. At 144 DPI, the tab height becomes 39, the
			// width 301 and the close image 27 pixels.
			mainTabHeight = (int)(26f * dpiY/96f);
            mainTabWidth = (int)(201f * dpiX / 96f);
		    closeImageSize = (int)(18f * dpiX/96f);
		    mainTabDefaultWidth = (int)(201f * dpiX / 96f);

		    _rMainTab.Width = mainTabWidth + 19;
            _rMainTab.Height = mainTabHeight;

		    // The factor is truncated to an int, so at 144 DPI it is 1 and the width stays 24,
		    // while at 192 DPI it becomes 48.
		    _rMainTabCloseButton.Width *= (int)(dpiX/96f);
		    _rMainTabCloseButton.Height = mainTabHeight;
            // Right-aligns the close button inside the main tab's hover rectangle and centers it
            // vertically.
            _rMainTabCloseButton.X = _rMainTab.X + _rMainTab.Width - _rMainTabCloseButton.Width;
            _rMainTabCloseButton.Y = _rMainTab.Y + (_rMainTab.Height - _rMainTabCloseButton.Height)/2;

            // Content pages start 8 pixels below the tab row, e.g. at 34 when the tab height is
            // 26.
            locationY = mainTabHeight + 8;
            
            initTabHeader();
		}

		public void Init(IHideBeginnerControlsInfoSource hideBeginnerControlsInfoSource)
		{
			_tabHeader.HideBeginnerControlsInfoSource = hideBeginnerControlsInfoSource;
		}
        
        private void initTabHeader()
		{
			// The header gets the live page list, so it sees later Add and Remove calls without
			// copying.
			this._tabHeader = new MainTabHeader(this._paintResources, _colorScheme, this._documentTabPages, null);
			// The initial x of locationX+200 is replaced by locationX+mainTabWidth-1 after the
			// first resize or title change.
			this._tabHeader.Location = new Drawing.Point(locationX+200, 0);
			this._tabHeader.Size = new Drawing.Size(Width-_tabHeader.Left, locationY-5);
			this._tabHeader.TabClicked += new MainTabHeader.TabClickedEventHandler(tabHeader_TabClicked);
			this._tabHeader.TabCloseClicked += new MainTabHeader.TabCloseClickedEventHandler(tabHeader_TabCloseClicked);
			this._tabHeader.OnChooseWindowClicked += new MouseEventHandler(_tabHeader_OnChooseWindowClicked);
			this._tabHeader.OnRightScrollClicked += new MouseEventHandler(_tabHeader_OnRightScrollClicked);
			this._tabHeader.OnLeftScrollClicked += new MouseEventHandler(_tabHeader_OnLeftScrollClicked);
			this._tabHeader.OnHideBeginnersClicked += new MouseEventHandler(_tabHeader_OnHideBeginnersClicked);
			
			this.Controls.Add(this._tabHeader);
		}

		public int DocumentTabTop
		{
			// Top of the content area, just below the main tab row.
			get {return mainTabHeight + 2;}
		}

		public void UpdateCommandUI()
		{
			_tabHeader.Invalidate();
		}
        #region OnHideBeginnersClicked Method

        private void _tabHeader_OnHideBeginnersClicked(object sender, MouseEventArgs e)
        {
            if (this.OnHideBeginnersClicked != null)
            {
                OnHideBeginnersClicked(sender, e);
            }
        }
        #endregion OnHideBeginnersClicked Method

        #region OnLeftScrollClicked Method
        private void _tabHeader_OnLeftScrollClicked(object sender, MouseEventArgs e)
		{
			// Scrolls the visible tab window one tab left or right through the header's own index
			// methods.
			_tabHeader.SetFirstTabIndex(_tabHeader.FirstVisibleTabIndex-1);
		}
        #endregion OnLeftScrollClicked Method

        #region OnRightScrollClicked Method
        private void _tabHeader_OnRightScrollClicked(object sender, MouseEventArgs e)
		{
			_tabHeader.SetLastTabIndex(_tabHeader.LastVisibleTabIndex+1);
		}
        #endregion OnRightScrollClicked Method

		#region OnChooseWindowClicked Member Variables and Definitions
		private void _tabHeader_OnChooseWindowClicked(object sender, MouseEventArgs e)
		{
			// With no document pages, no menu is shown.
			if (this._documentTabPages.Count <= 0)
			{
				return;
			}
			ContextMenuStripEx cmsc = new ContextMenuStripEx();
			Drawing.Font boldFont = null;

			foreach (DocTabPage item in _documentTabPages)
			{
				// Each item carries its DocTabPage in Tag, so ContextMenuClicked can find the page
				// even if positions change while the menu is open.
				var toolStripItem = cmsc.Items.Add(item.Title, null, new EventHandler(ContextMenuClicked));
                toolStripItem.Tag = item;

			    // The active document is shown in bold. The font is kept so it can be disposed
			    // with the menu.
			    if (_documentTabPages.IndexOf(item) == (ActiveTabIndex - 1))
			    {
			        boldFont = new Drawing.Font(toolStripItem.Font, Drawing.FontStyle.Bold);
			        toolStripItem.Font = boldFont;
			    }
			}

		    string closeAllToolTip = RentaZoResourceManager.Instance.GetTrickyString("TabPages.ToolTips.ActiveDocuments.CloseAll");
		    var closeAllSeparator = new ToolStripSeparator();
		    cmsc.Items.Add(closeAllSeparator);
		    cmsc.Items.Add(closeAllToolTip, null, ContextMenuCloseAllClicked);
		    // Disposal is posted with BeginInvoke so it runs after the menu finishes its own close
		    // handling, instead of inside the Closed event.
		    cmsc.Closed += (s, a) => BeginInvoke(new Action(() =>
		    {
		        cmsc.Dispose();
		        if (boldFont != null)
		            boldFont.Dispose();
		    }));

			// Anchors the menu at the bottom-right corner of the header's down arrow, opening
			// below and to the left.
			cmsc.Show(this._tabHeader, new Drawing.Point(
				_tabHeader.DownArrowLocation.X + _tabHeader.DownArrowSize.Width,
				_tabHeader.DownArrowLocation.Y + _tabHeader.DownArrowSize.Height),
				ToolStripDropDownDirection.BelowLeft);
		}

        private void ContextMenuCloseAllClicked(object sender, EventArgs e)
		{
		    // The count passed on includes the main page, because it is TabPageCount.
		    InvokeOnCloseAllClicked(new CloseAllEventArgs(TabPageCount));
		}

		private void ContextMenuClicked(object sender, EventArgs e)
		{
		    if (!(sender is ToolStripItem toolStripItem)) return;
            var docTabPage = toolStripItem.Tag as DocTabPage;
			if (docTabPage == null) return;

		    // The position is looked up again at click time because pages may have been removed
		    // while the menu was open. If the page is gone, index equals Count and nothing is
		    // selected.
		    var index = 0;
		    foreach (DocTabPage item in _documentTabPages)
		    {
		        if (item == docTabPage)
		            break;
		        index++;
		    }
		    if (index >= _documentTabPages.Count)
		        return;
		    
            // Converts the 0-based list position to a tab index, where 0 is the main page.
            if(this.ActiveTabIndex != index+1)
                this.ActiveTabIndex = index+1;
		}
		#endregion OnChooseWindowClicked Method

		/// <summary>
		/// The panel owns the hosted document controls and disposes them, along with the header,
		/// paint resources and delayer.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this._tabHeader.TabClicked -= new MainTabHeader.TabClickedEventHandler(tabHeader_TabClicked);
				this._tabHeader.TabCloseClicked -= new MainTabHeader.TabCloseClickedEventHandler(tabHeader_TabCloseClicked);
				this._tabHeader.OnChooseWindowClicked -= new MouseEventHandler(_tabHeader_OnChooseWindowClicked);

				this._tabHeader.Dispose();
				this._tabHeader = null;
				
				if (this._paintResources != null)
				{
					this._paintResources.Dispose();
				}
				this._paintResources = null;

				foreach (DocTabPage item in this._documentTabPages) 
				{
					if (item.Control != null) 
					{
						this.Controls.Remove(item.Control);
						item.Control.Dispose();
					}
				}
				this._documentTabPages.Clear();

				this.delayer.Dispose();
			}
			base.Dispose (disposing);
		}

		#region MainTabCloseClicked Member Variables and Definitions

		public event MainTabControl.MainTabCloseClickedHandler MainTabCloseClicked;
		#endregion MainTabCloseClicked Member Variables and Definitions

		#region LookAndFeel Method

		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
		public MainTabColorScheme ColorScheme
		{
			get
			{
				return this._colorScheme;
			}

			// Rebuilds the brush and pen cache from the new scheme and hands both to the header so
			// the two parts paint consistently.
			set
			{
				this._colorScheme = value;
				this._paintResources.Dispose();
				this._paintResources = new MainTabPaintResources(this._colorScheme);
				this._tabHeader.PaintResources = this._paintResources;
				this._tabHeader.ColorScheme = this._colorScheme;
			}
		}

		public override Drawing.Size MinimumSize
		{
			get { return base.MinimumSize;}
			set
			{
				// If either dimension is too small, the whole floor is used. For example, (400,
				// 100) becomes (350, 200).
				if (value.Width < _minimumSize.Width || value.Height < _minimumSize.Height)
				{
					base.MinimumSize = _minimumSize;
					return;
				}
				base.MinimumSize = value;
			}
		}

		#endregion LookAndFeel Method


		#region tabHeader event methods
		/// <summary>
		/// The header reports 0-based document positions; adding 1 maps to a tab index. Right
		/// clicks do not change the selection.
		/// </summary>
		private void tabHeader_TabClicked(int docTabIndex, bool rightClick)
		{
			if (rightClick)
				return;

			if (this.ActiveTabIndex != docTabIndex+1)
			{
				this.ActiveTabIndex = docTabIndex+1;
			}
		}

		/// <summary>
		/// Only reports the request as a 1-based tab index; closing is left to subscribers, e.g. by
		/// calling RemoveDocumentPage.
		/// </summary>
		private void tabHeader_TabCloseClicked(int docTabIndex)
		{
			if (this.TabCloseClicked != null)
			{
				this.TabCloseClicked(docTabIndex+1);
			}
		}
		#endregion


		#region draw MainTab
		/// <summary>
		/// Background when the main page is active: strips and content fill in the main background
		/// color, plus the shade line under the tab row.
		/// </summary>
		private void doPaintMainTabBackground(Drawing.Graphics g, Drawing.Rectangle clip)
		{
			drawRectangleIfInvalidated(g, clip, _paintResources.HeaderBgBrush, new Drawing.Rectangle(10, locationY-14, 10, this.Height-locationY+14));
			drawRectangleIfInvalidated(g, clip, _paintResources.HeaderBgBrush, new Drawing.Rectangle(locationX-1, 2, mainTabWidth+1, DocumentTabTop));

			int x = locationX - 1, y = 2;
			// main tab content background

			int tabY;
			tabY = y + mainTabHeight;
			using (Drawing.Brush brush = new Drawing.SolidBrush(this._colorScheme.ContentVerticalLineTop))
			{
				drawRectangleIfInvalidated(g, clip, brush, new Drawing.Rectangle(x, tabY, 1, this.Height-tabY));
			}
			using (Drawing.Brush brush = new Drawing.SolidBrush(_colorScheme.MainBgColor))
			{
				drawRectangleIfInvalidated(g, clip, brush, new Drawing.Rectangle(locationX, tabY, 199, this.Height-tabY));
			}

			tabY = DocumentTabTop;
			using (Drawing.Brush brush = new Drawing.SolidBrush(_colorScheme.MainBgColor))
			{
				drawRectangleIfInvalidated(g, clip, brush, new Drawing.Rectangle(locationX, tabY, this.Width, this.Height-tabY));
			}
			
			// draw the vertical shade line not covered by a tab page

			int lineFromX = locationX - 3 + mainTabWidth;
			int lineFromY = 3 + mainTabHeight;
			int endX = lineFromX + this.Width-mainTabWidth;
			// Horizontal line starting at the main tab's right edge across the rest of the width,
			// just below the tab row.
			g.DrawLine(_paintResources.ContentVerticalLinePen, lineFromX, lineFromY, endX, lineFromY);
		}

		private void doPaintMainTab(Drawing.Graphics g, Drawing.Rectangle clip)
		{
			MainTabPaintResources res = this._paintResources;

			// The main tab outline reaches down to DocumentTabTop so it merges with the content
			// area below.
			Drawing.Rectangle tabRect = new Drawing.Rectangle(locationX - 2, 2, mainTabWidth, DocumentTabTop);

			if (!clip.IntersectsWith(tabRect))
				return;

            DrawMainTabHeader(g, tabRect, 0);

		    if(EnableCloseButton && _mainTabCloseHover)
		    {
                // Pixels matching the image's top-left color become transparent before drawing.
                // The image is centered in the close button rectangle at closeImageSize.
                res.ImgMainTabCloseActive.MakeTransparent(res.ImgMainTabCloseActive.GetPixel(0, 0));
                g.DrawImage(res.ImgMainTabCloseActive, _rMainTabCloseButton.X + (_rMainTabCloseButton.Width - (closeImageSize)) / 2,
                    _rMainTabCloseButton.Y + (_rMainTabCloseButton.Height - (closeImageSize)) / 2, closeImageSize, closeImageSize);
            }
            else if (EnableCloseButton)
            {
                res.ImgMainTabClose.MakeTransparent(res.ImgMainTabClose.GetPixel(0, 0));
                g.DrawImage(res.ImgMainTabClose, _rMainTabCloseButton.X + (_rMainTabCloseButton.Width - (closeImageSize)) / 2,
                    _rMainTabCloseButton.Y + (_rMainTabCloseButton.Height - (closeImageSize)) / 2, closeImageSize, closeImageSize);
            }
          
            // main page
            int mainPageY = DocumentTabTop;

            using (Drawing.Brush brush = new Drawing.SolidBrush(_colorScheme.MainBgColor))
            {
                drawRectangleIfInvalidated(g, clip, brush, new Drawing.Rectangle(locationX, mainPageY, this.Width, this.Height - mainPageY));
            }

            // draw the vertical shade line not covered by a tab page
            int lineFromX = locationX - 3 + mainTabWidth;
            int lineFromY = 3 + mainTabHeight;
            int endX = lineFromX + this.Width - mainTabWidth;
            g.DrawLine(_paintResources.ContentVerticalLinePen, lineFromX, lineFromY, endX, lineFromY);
		}

        /// <summary>
        /// Draws a tab outline with left, top and right edges, and optional rounded corners when
        /// CornerRadius is above 0; both callers pass 0.
        /// </summary>
        private void DrawMainTabHeader(Drawing.Graphics gfx, Drawing.Rectangle Bounds, int CornerRadius)
	    {
	        var borderPen = _paintResources.MainTabHeaderBorderPen; 

            gfx.SmoothingMode = Drawing.Drawing2D.SmoothingMode.HighQuality;
            int strokeOffset = Convert.ToInt32(Math.Ceiling(borderPen.Width));
            // Shrinks the bounds by the pen width rounded up, so the stroke stays inside the given
            // rectangle.
            Bounds = Drawing.Rectangle.Inflate(Bounds, -strokeOffset, -strokeOffset);

	        borderPen.EndCap = borderPen.StartCap = Drawing.Drawing2D.LineCap.Square;

            gfx.FillRectangle(_paintResources.HeaderBgBrush, Bounds);

            using (Drawing.Drawing2D.GraphicsPath gfxPath = new Drawing.Drawing2D.GraphicsPath())
            {
                using (var solidBrush = new Drawing.SolidBrush(_colorScheme.MainBgColor))
	            {
                    // The figure runs up the left side, across the top through the arc segments or
                    // the implicit connection, then down the right side. FillPath closes it along
                    // the bottom, while DrawPath leaves the bottom open.
                    gfxPath.AddLine(Bounds.X, Bounds.Y + Bounds.Height, Bounds.X, Bounds.Y + CornerRadius);

                    if (CornerRadius > 0)
                    {
                        gfxPath.AddArc(Bounds.X, Bounds.Y, CornerRadius, CornerRadius, 180, 90);
                        gfxPath.AddArc(Bounds.X + Bounds.Width - CornerRadius, Bounds.Y, CornerRadius, CornerRadius, 270, 90);
                    } 

	                gfxPath.AddLine(Bounds.X + Bounds.Width, Bounds.Y + CornerRadius, Bounds.X + Bounds.Width, Bounds.Y + Bounds.Height);

	                gfx.FillPath(solidBrush, gfxPath);
                    gfx.DrawPath(borderPen, gfxPath);
                }
	        }
	    }
        #endregion draw MainTab

        #region draw DocTab
        /// <summary>
        /// Background when a document page is active: darker content colors, plus a dark band under
        /// the active header tab so it joins its page.
        /// </summary>
        private void doPaintDocTabBackground(Drawing.Graphics g, Drawing.Rectangle clip)
		{
			drawRectangleIfInvalidated(g, clip, _paintResources.HeaderBgBrush, new Drawing.Rectangle(locationX-1, 2, mainTabWidth+1, DocumentTabTop));

			int x = locationX-1, y=locationY-2;

			
			using (Drawing.Brush brush = new Drawing.SolidBrush(_colorScheme.ContentDocVerticalLineTop))
			{
				drawRectangleIfInvalidated(g, clip, brush, new Drawing.Rectangle(x, y, 1, this.Height-y));
			}

			x = locationX-1;
			y = locationY-2;

			using (Drawing.Brush brush = new Drawing.SolidBrush(_colorScheme.ContentDarkBgTop))
			{
				drawRectangleIfInvalidated(g, clip, brush, new Drawing.Rectangle(10, y, 10, this.Height-y));
				drawRectangleIfInvalidated(g, clip, brush, new Drawing.Rectangle(locationX, y, this.Width, this.Height-y));
			}
			drawRectangleIfInvalidated(g, clip, _paintResources.ContentDarkBgBrush, new Drawing.Rectangle(locationX, locationY-6, this.Width, 4));
			drawRectangleIfInvalidated(g, clip, _paintResources.ContentDarkBgBrush, new Drawing.Rectangle(locationX+199, locationY-12, this.Width-199, 5));
			drawRectangleIfInvalidated(g, clip, _paintResources.ContentDarkBgBrush, new Drawing.Rectangle(10, locationY, 10, 10));
			
			int lineFromX = locationX - 3 + mainTabWidth;
			int lineFromY = 3 + mainTabHeight;
			int endX = lineFromX + this.Width;
			g.DrawLine(_paintResources.ContentVerticalLinePen, lineFromX, lineFromY, endX, lineFromY);
			
			Drawing.Rectangle activeTabZone = _tabHeader.GetActiveTabZoneArea();
			// The header reports the active tab zone in its own coordinates, so it is offset by
			// the header's x position to paint in panel coordinates.
			drawRectangleIfInvalidated(g, clip, _paintResources.ContentDarkBgBrush, new Drawing.Rectangle(locationX-1+ mainTabWidth + activeTabZone.X, 2+ mainTabHeight , activeTabZone.Width -3, 5));
		}

		/// <summary>
		/// Only draws the inactive-looking main tab outline and close button; the document tabs are
		/// drawn by the header control.
		/// </summary>
		private void doPaintDocTab(Drawing.Graphics g)
		{
			MainTabPaintResources res = this._paintResources;

            // draw main tab header
            DrawMainTabHeader(g, new Drawing.Rectangle(locationX - 2, 2, mainTabWidth, mainTabHeight + 5), 0);

            if (EnableCloseButton && _mainTabCloseHover)
            {
                res.ImgMainTabCloseActive.MakeTransparent(res.ImgMainTabCloseActive.GetPixel(0, 0));
                g.DrawImage(res.ImgMainTabCloseActive, _rMainTabCloseButton.X + (_rMainTabCloseButton.Width - (closeImageSize)) / 2,
                    _rMainTabCloseButton.Y + (_rMainTabCloseButton.Height - (closeImageSize)) / 2, closeImageSize, closeImageSize);
            }
            else if (EnableCloseButton)
            {
                res.ImgMainTabClose.MakeTransparent(res.ImgMainTabClose.GetPixel(0, 0));
                g.DrawImage(res.ImgMainTabClose,_rMainTabCloseButton.X + (_rMainTabCloseButton.Width - (closeImageSize)) / 2,
                    _rMainTabCloseButton.Y + (_rMainTabCloseButton.Height - (closeImageSize)) / 2, closeImageSize, closeImageSize);
            }
        }
        #endregion draw DocTab

        public bool Initialized
		{
			get {return initialized;}
			set
			{
				// A change clears initializing and repaints, which re-enables the OnPaint gate.
				if (this.initialized != value)
				{
					this.initialized = value;
					this.initializing = false;
					this.Invalidate();
				}
			}
		}

		#region OnPaint Member Variables and Definitions

		/// <summary>
		/// Skips rectangles outside the invalidated region so partial repaints stay cheap.
		/// </summary>
		void drawRectangleIfInvalidated(Drawing.Graphics g, Drawing.Rectangle invalidatedArea, 
			Drawing.Brush brushToDrawWidth, Drawing.Rectangle rectangleToDraw)
		{
			if (!invalidatedArea.IntersectsWith(rectangleToDraw))
				return;
			g.FillRectangle(brushToDrawWidth, rectangleToDraw);
		}

		protected override void OnPaintBackground(PaintEventArgs e)
		{
			Drawing.Graphics g = e.Graphics;
			Drawing.Rectangle tt= e.ClipRectangle;
			
			// main tab header

			//draw first rectangle
			drawRectangleIfInvalidated(g, e.ClipRectangle, this._paintResources.HeaderBgBrush, new Drawing.Rectangle(0, 0, this.Width, 4));
			//draw left-bottom trans rectangle in main tab
			drawRectangleIfInvalidated(g, e.ClipRectangle, this._paintResources.HeaderBgBrush, new Drawing.Rectangle(0, 4, 20, 35));
			drawRectangleIfInvalidated(g, e.ClipRectangle, this._paintResources.HeaderBgBrush, new Drawing.Rectangle(0, 35, 10, this.Height - 35));

			
			if (this._activeTabIndex == 0)
			{
				this.doPaintMainTabBackground(g, tt);
				return;
			}
			this.doPaintDocTabBackground(g, tt);
		}

		protected override void OnPaint(PaintEventArgs e)
		{

			if (!this.initializing && !this.initialized)
			{
				this.initializing = true;
			} 
			else if (this.initializing) 
			{
				return;
			}

			MainTabPaintResources res = this._paintResources;
			Drawing.Graphics g = e.Graphics;
			Drawing.Rectangle clip = e.ClipRectangle;

			this.drawTab(g, clip);
			// Measures the title to center it in the main tab. The usable width ends at the close
			// button when it is enabled.
			Drawing.SizeF textSize = g.MeasureString(this._mainTabTitle, res.MainTabHeaderFont);
			int strw = (int)textSize.Width;
			Drawing.Brush strBrush = (this._activeTabIndex == 0 || this._mainHover) ? res.ActiveForeBrush : res.InactiveForeBrush;
            var areaW = this.EnableCloseButton? _rMainTabCloseButton.Left -1: mainTabWidth;

		    int diff = strw - areaW;
			// A title that is too wide widens the main tab by the overflow, repaints, and skips
			// drawing this pass. For example, a 230-pixel title in a 201-pixel area gives diff 29,
			// and the next pass fits.
			if (strw > areaW)
			{
				diff = strw - areaW;
                resizeMainTabHeader(diff);
                this.Invalidate();
			    return;
			}

		    // Centers the text horizontally. With areaW 201 and a width of 101, x is 100 - 50 =
		    // 50.
		    Drawing.Rectangle strRect = new Drawing.Rectangle(areaW / 2 - strw / 2, 6, strw + 1, mainTabHeight - 2);
		    if (clip.IntersectsWith(strRect))
		    {
		        g.DrawString(this._mainTabTitle, res.MainTabHeaderFont, strBrush, strRect);
		    }
		}

        private void drawTab(Drawing.Graphics g, Drawing.Rectangle clip)
		{
			if (this._activeTabIndex == 0)
			{
				this.doPaintMainTab(g, clip);
				return;
			}
			this.doPaintDocTab(g);
		}

		#endregion OnPaint Member Variables and Definitions

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// Layout after resizing runs through the delayer: the header moves next to the main
			// tab and every hosted page is stretched to the new size.
			delayer.Delay(this, delegate {
				this._tabHeader.Location = new Drawing.Point(locationX + mainTabWidth-1, 0);
				this._tabHeader.Size = new Drawing.Size(Width-_tabHeader.Left, locationY-5);
				// Re-anchors the close button to the main tab's right edge using the DPI-scaled
				// button width.
				this._rMainTabCloseButton.X = mainTabWidth - (int)(_rMainTabCloseButton.Width * dpiX/96f);

				if (this._mainTabPage != null)
                {
                    this._mainTabPage.Size = new Drawing.Size(this.Width-_mainTabPage.Left, this.Height - _mainTabPage.Top);
				}
	
				foreach (DocTabPage item in this._documentTabPages)
				{
					if (item.Control != null)
					{
						item.Control.Size = new Drawing.Size(this.Width - item.Control.Left, this.Height - item.Control.Top);
					}
				}
				this.Invalidate();
			});
		}

		#region resizeMainTabHeader()
        /// <summary>
        /// A positive diff widens the main tab and a negative one narrows it. The close button,
        /// hover rectangle and header all shift by the same amount.
        /// </summary>
        private void resizeMainTabHeader(int diff)
        {
            mainTabWidth += diff;
            this._rMainTabCloseButton.X += diff;
            this._rMainTab.Width += diff;

            this._tabHeader.Location = new Drawing.Point(locationX + mainTabWidth-1, 0);
            this._tabHeader.Size = new Drawing.Size(this.Width-this._tabHeader.Left, locationY-5);
        }
		#endregion
        #region OverrideMethod for MainTab Mouse event
        /// <summary>
        /// Hit areas at 96-DPI sizes; the constructor and resizeMainTabHeader adjust them, and the
        /// close button lies inside the main tab rectangle.
        /// </summary>
        private Drawing.Rectangle _rMainTab = new Drawing.Rectangle(locationX - 1, 4,
            220, 24);
        private Drawing.Rectangle _rMainTabCloseButton = new Drawing.Rectangle(locationX - 1 + 175, 4,
            24, 24);

        private bool _mainHover = false;
        private bool _mainTabCloseHover = false;

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // Repaints only when a hover state actually flips. The close button hover is tracked
            // only while the button is enabled.
            bool hov = _rMainTab.Contains(e.Location);
            bool inv = false;
            if (hov != this._mainHover)
            {
                this._mainHover = hov;
                inv = true;
            }

            hov = _rMainTabCloseButton.Contains(e.Location);
            if (hov != _mainTabCloseHover && EnableCloseButton)
            {
                _mainTabCloseHover = hov;
                inv = true;
            }

            if (inv)
                this.Invalidate();
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            bool inv = false;
            if (this._mainHover)
            {
                this._mainHover = false;
                inv = true;
            }
            if (_mainTabCloseHover && EnableCloseButton)
            {
                _mainTabCloseHover = false;
                inv = true;
            }

            if (inv)
                this.Invalidate();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // The close button sits inside the main tab rectangle, so it is tested first. Any
            // non-right click there raises MainTabCloseClicked instead of selecting the main page.
            if (e.Button != MouseButtons.Right && _rMainTabCloseButton.Contains(e.Location) && EnableCloseButton &&
                EnableCloseButton && MainTabCloseClicked != null)
            {
                MainTabCloseClicked();
            }
            else if (e.Button != MouseButtons.Right && _rMainTab.Contains(e.Location))
            {
                this.ActiveTabIndex = 0;
            }
        }
        #endregion OverrideMethod
        
        public void ScrollHeaderToRightEnd()
		{
			_tabHeader.ScrollToRightEnd();
		}
    }

    /// <summary>
    /// Carries the tab count taken when Close All was chosen, including the main page.
    /// </summary>
    public class CloseAllEventArgs : EventArgs
    {
        public CloseAllEventArgs(int docPageCount)
        {
            DocPageCount = docPageCount;
        }

        public int DocPageCount { get; private set; }
    }

}
