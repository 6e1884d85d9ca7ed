using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.ApplicationFramework.Controls.WinForms.Tabs.MainTab;

namespace RentaZo.Controls
{
    /// <summary>
    /// The document tab strip of the main tab control: one tab a document (title and close box), scrolled
    /// by a left and a right arrow, a down arrow listing the documents, and the hide-beginners button.
    /// Tabs are counted from 0; ActiveTabIndex counts like the main tab control (0 = the home tab, n = tab n-1).
    /// LastVisibleTabIndex is counted from FirstVisibleTabIndex.
    /// </summary>
    internal class MainTabHeader : Control
    {
        public delegate void TabClickedEventHandler(int docTabIndex, bool rightClick);
        public delegate void TabCloseClickedEventHandler(int docTabIndex);

        public event TabClickedEventHandler TabClicked;
        public event TabCloseClickedEventHandler TabCloseClicked;
        public event MouseEventHandler OnChooseWindowClicked;
        public event MouseEventHandler OnRightScrollClicked;
        public event MouseEventHandler OnLeftScrollClicked;
        public event MouseEventHandler OnHideBeginnersClicked;

        private const int ButtonWidth = 16, CloseSize = 12, TabPadding = 10;
        private readonly List<DocTabPage> tabs;
        private readonly ToolTip toolTip;
        private int firstVisible;
        private int activeTabIndex;

        public MainTabHeader(MainTabPaintResources paintResources, MainTabColorScheme colorScheme, List<DocTabPage> tabs, ToolTip toolTip)
        {
            PaintResources = paintResources;
            ColorScheme = colorScheme;
            this.tabs = tabs;
            this.toolTip = toolTip;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
        }

        public MainTabPaintResources PaintResources { get; set; }
        public MainTabColorScheme ColorScheme { get; set; }
        public IHideBeginnerControlsInfoSource HideBeginnerControlsInfoSource { get; set; }
        public bool IsClosing { get; set; }
        public bool IsHideBeginnersVisible { get; set; }
        public bool IsHideBeginnersEnabled { get; set; } = true;

        public int ActiveTabIndex
        {
            get => activeTabIndex;
            set { activeTabIndex = value; Invalidate(); }
        }

        public int FirstVisibleTabIndex => firstVisible;

        public int LastVisibleTabIndex
        {
            get
            {
                int n = 0, x = 0;
                for (int i = firstVisible; i < tabs.Count && x + tabWidth(i) <= tabAreaWidth; i++, n++)
                    x += tabWidth(i);
                return Math.Max(0, n - 1);
            }
        }

        private int buttonCount => IsHideBeginnersVisible ? 4 : 3;
        private int tabAreaWidth => Math.Max(0, Width - buttonCount * ButtonWidth);
        private Rectangle buttonRect(int i) => new Rectangle(Width - (buttonCount - i) * ButtonWidth, 0, ButtonWidth, Height);

        public Point DownArrowLocation => buttonRect(2).Location;
        public Size DownArrowSize => buttonRect(2).Size;

        public void SetFirstTabIndex(int index)
        {
            firstVisible = Math.Max(0, Math.Min(index, tabs.Count - 1));
            Invalidate();
        }

        /// <summary>Scrolls right until the tab <paramref name="index"/> places after the first visible one is visible.</summary>
        public void SetLastTabIndex(int index)
        {
            int target = Math.Min(firstVisible + index, tabs.Count - 1);
            while (firstVisible < target && firstVisible + LastVisibleTabIndex < target)
                firstVisible++;
            Invalidate();
        }

        public void ScrollToRightEnd() => SetLastTabIndex(tabs.Count - 1 - firstVisible);

        public void TabsChanged()
        {
            if (firstVisible > 0 && firstVisible >= tabs.Count)
                firstVisible = Math.Max(0, tabs.Count - 1);
            Invalidate();
        }

        /// <summary>The active document tab's area, in this control's coordinates (empty if it is not shown).</summary>
        public Rectangle GetActiveTabZoneArea()
        {
            int doc = activeTabIndex - 1;
            return doc >= 0 ? tabRect(doc) : Rectangle.Empty;
        }

        private int tabWidth(int i)
        {
            Font font = PaintResources?.DocTabHeaderFont ?? Font;
            return TextRenderer.MeasureText(tabs[i].Title ?? "", font).Width + TabPadding * 2 + CloseSize;
        }

        private Rectangle tabRect(int i)
        {
            if (i < firstVisible || i > firstVisible + LastVisibleTabIndex || i >= tabs.Count)
                return Rectangle.Empty;
            int x = 0;
            for (int j = firstVisible; j < i; j++)
                x += tabWidth(j);
            return new Rectangle(x, 0, tabWidth(i), Height);
        }

        private Rectangle closeRect(Rectangle tab) =>
            new Rectangle(tab.Right - TabPadding / 2 - CloseSize, (tab.Height - CloseSize) / 2, CloseSize, CloseSize);

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(ColorScheme?.HeaderBgColor ?? BackColor);
            Font font = PaintResources?.DocTabHeaderFont ?? Font;
            for (int i = firstVisible; i < tabs.Count; i++)
            {
                Rectangle r = tabRect(i);
                if (r.IsEmpty) break;
                bool active = i == activeTabIndex - 1;
                Color fore = active ? (ColorScheme?.ActiveForeColor ?? ForeColor) : (ColorScheme?.InactiveForeColor ?? ForeColor);
                TextRenderer.DrawText(g, tabs[i].Title ?? "", font, new Rectangle(r.X + TabPadding, r.Y, r.Width - TabPadding - CloseSize, r.Height), fore, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                Rectangle c = closeRect(r);
                using (var pen = new Pen(fore))
                {
                    g.DrawLine(pen, c.Left + 2, c.Top + 2, c.Right - 2, c.Bottom - 2);
                    g.DrawLine(pen, c.Left + 2, c.Bottom - 2, c.Right - 2, c.Top + 2);
                    g.DrawLine(pen, r.Right - 1, r.Top + 3, r.Right - 1, r.Bottom - 3);
                }
            }
            string[] glyphs = { "<", ">", "v", "?" };
            for (int i = 0; i < buttonCount; i++)
                TextRenderer.DrawText(g, glyphs[i], Font, buttonRect(i), ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            for (int i = 0; i < buttonCount; i++)
            {
                if (!buttonRect(i).Contains(e.Location)) continue;
                MouseEventHandler h = i == 0 ? OnLeftScrollClicked : i == 1 ? OnRightScrollClicked : i == 2 ? OnChooseWindowClicked
                    : IsHideBeginnersEnabled ? OnHideBeginnersClicked : null;
                h?.Invoke(this, e);
                return;
            }
            for (int i = firstVisible; i < tabs.Count; i++)
            {
                Rectangle r = tabRect(i);
                if (r.IsEmpty) break;
                if (!r.Contains(e.Location)) continue;
                if (e.Button == MouseButtons.Left && closeRect(r).Contains(e.Location))
                    TabCloseClicked?.Invoke(i);
                else
                    TabClicked?.Invoke(i, e.Button == MouseButtons.Right);
                return;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (toolTip == null) return;
            for (int i = firstVisible; i < tabs.Count; i++)
            {
                Rectangle r = tabRect(i);
                if (r.IsEmpty) break;
                if (r.Contains(e.Location)) { toolTip.SetToolTip(this, tabs[i].Title); return; }
            }
        }
    }
}
