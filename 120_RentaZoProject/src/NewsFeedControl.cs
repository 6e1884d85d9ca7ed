/*
 * Shows a news feed in a hosted HTML panel and scrolls it with two arrow strips instead of browser
 * scrollbars. Items arrive from the NewsLoader singleton and are marshalled onto the control's
 * thread through Invoke before the page is rendered. While an arrow is held, a 10 ms timer moves
 * the page's "scroller" element by rewriting its margin-top, speeding up over time. After release
 * it coasts to a stop and springs back if it overshot an edge. htmlSize must run after each render
 * or resize so the scroller's height matches the browser.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Web;
using System.Windows.Forms;
using RentaZo.Activator.Common;
using RentaZo.Common;
// using RentaZo.Common.Legacy; (no part holds this namespace; nothing here needs it)
using RentaZo.Controls;
using RentaZo.Controls.Application;
using Microsoft.Win32;
using RentaZo.Project.TabDocuments.Dashboard;
// using RentaZo.Controls.Basics; (no part holds this namespace; nothing here needs it)

namespace RentaZo.Project
{
    public partial class NewsFeedControl : UserControl
    {
        /// <summary>
        /// Matches updateHtml's signature so newsUpdated can pass the items through Invoke.
        /// </summary>
        private delegate void NewsUpdated(List<NewsItem> items);

        /// <summary>
        /// Direction being driven while an arrow is held; None when idle, or when an overshoot
        /// limit is reached.
        /// </summary>
        NewsFeedControl.ScrollState scrollState;
        /// <summary>
        /// Keeps the last pressed direction after release, so braking and the spring-back still
        /// know which way the content moved.
        /// </summary>
        NewsFeedControl.ScrollState prevScrollState;
        Timer timer = new Timer();
        /// <summary>
        /// Ticks counted since the last press or release; the acceleration schedule in timer_Tick
        /// is keyed on it.
        /// </summary>
        int tickCount;
        /// <summary>
        /// Pixels moved per tick; it starts at 2 on each press.
        /// </summary>
        int acceleration;
        /// <summary>
        /// How many pixels the content may overshoot an edge before it is pulled back one pixel per
        /// tick.
        /// </summary>
        int bounceParam = 10;
        Boolean braking = false;
        /// <summary>
        /// Set on press and cleared once an edge is reached, so a release at the edge does not
        /// start a coast past it.
        /// </summary>
        Boolean canBrake = false;
        private string defaultBrowserPath;

        private enum ScrollState
        {
            None,
            Up,
            Down
        };

        NewsUpdated newsUpdatedDelegate;
        NewsFeedPage newsFeedPage;
        HtmlPanel newsFeedPanel;
        WebBrowser wb;

        /// <summary>
        /// Any exception during setup is swallowed, which can leave wb null; timer_Tick and
        /// htmlSize both check for that.
        /// </summary>
        public NewsFeedControl()
        {
            try
            {
                InitializeComponent();
                newsFeedPage = new NewsFeedPage();
                newsFeedPanel = new HtmlPanel();
                newsFeedPanel.BorderStyle = BorderStyle.None;
                newsFeedPanel.Dock = DockStyle.Fill;
                newsFeedPanel.HtmlPage = newsFeedPage;
                this.pnlHost.Controls.Add(newsFeedPanel);

                wb = newsFeedPanel.WB;
                this.pbDown.Image = this.imageList.Images["down.bmp"];
                this.pbUp.Image = this.imageList.Images["up.bmp"];
                newsUpdatedDelegate = new NewsUpdated(updateHtml);
                defaultBrowserPath = getDefaultBrowserPath();
            }
            catch (Exception e) 
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a 14 px strip at the top and bottom with the host panel between them. Example:
        /// Height 440 puts pbDown at y 426 and gives pnlHost y 14 and height 412. The null check
        /// covers size changes that arrive before InitializeComponent has created the strips.
        /// </summary>
        void arrangeControls()
        {
            if (this.pbUp == null)
            {
                return;
            }
            this.pbUp.Location = new System.Drawing.Point(0, 0);
            this.pbUp.Size = new Size(this.Width, 14);

            this.pbDown.Size = new Size(this.Width, 14);
            this.pbDown.Location = new Point(0, this.Height - this.pbDown.Height);

            this.pnlHost.Location = new Point(0, this.pbUp.Bottom);
            this.pnlHost.Size = new Size(this.Width, pbDown.Top - pbUp.Bottom);
        }

        /// <summary>
        /// Runs on the UI thread through newsUpdatedDelegate; re-rendering replaces the page, so
        /// htmlSize has to set the heights again.
        /// </summary>
        void updateHtml(List<NewsItem> items)
        {
            newsFeedPage.ShowNews(items, defaultBrowserPath);
            newsFeedPage.Render();
            htmlSize();
        }

        void newsLoaded()
        {
            newsUpdated(NewsLoader.Instance.NewsLoaded ? NewsLoader.Instance.Items : null);
        }

        /// <summary>
        /// Invoke runs updateHtml on the control's thread whatever thread raised the loader event;
        /// failures such as a control without a handle are swallowed.
        /// </summary>
        void newsUpdated(List<NewsItem> items)
        {
            try
            {
                this.Invoke(this.newsUpdatedDelegate, items);
            }
            catch (Exception e)
            {
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            arrangeControls();
            // The news comes from NewsLoader, which loads it once per run (null items: loading failed).
            NewsLoader.Instance.NewsLoadedEvent += newsLoaded;
            NewsLoader.Instance.NewsLoadingFailedEvent += newsLoaded;
            // The check covers news that finished loading, or failed, before this control
            // subscribed, because those events would not fire again for it.
            if (NewsLoader.Instance.NewsLoaded || NewsLoader.Instance.NewsLoadingFailed)
                newsLoaded();
            timer.Interval = 10;
            timer.Tick += timer_Tick;
            htmlSize();
            timer.Start();

            try
            {
                newsFeedPanel.BrowserScrollbarsEnabled = false;
            }
            catch(Exception ex)
            {
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            arrangeControls();
            htmlSize();
        }

        private void pb_MouseEnter(object sender, EventArgs e)
        {
            if (sender == this.pbUp)
            {
                this.pbUp.Image = this.imageList.Images["up-hover.bmp"];
            }
            else if (sender == this.pbDown)
            {
                this.pbDown.Image = this.imageList.Images["down-hover.bmp"];
            }
        }

        private void pb_MouseLeave(object sender, EventArgs e)
        {
            if (sender == this.pbUp)
            {
                this.pbUp.Image = this.imageList.Images["up.bmp"];
            }
            else if (sender == this.pbDown)
            {
                this.pbDown.Image = this.imageList.Images["down.bmp"];
            }
        }

        /// <summary>
        /// Pressing the top strip sets ScrollState.Down, which raises offsetTop so earlier content
        /// comes into view; the bottom strip sets Up, which lowers it.
        /// </summary>
        private void pb_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (sender == this.pbUp)
            {
                this.pbUp.Image = this.imageList.Images["up-pressed.bmp"];
            }
            else if (sender == this.pbDown)
            {
                this.pbDown.Image = this.imageList.Images["down-pressed.bmp"];
            }

            tickCount = 0;
            acceleration = 2;
            canBrake = true;
            prevScrollState = scrollState = (sender == this.pbUp ? NewsFeedControl.ScrollState.Down : NewsFeedControl.ScrollState.Up);
        }

        /// <summary>
        /// Release only starts braking when canBrake is still set, meaning no edge was reached
        /// while the strip was held.
        /// </summary>
        private void pb_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (sender == this.pbUp)
            {
                this.pbUp.Image = this.imageList.Images["up-hover.bmp"];
            }
            else if (sender == this.pbDown)
            {
                this.pbDown.Image = this.imageList.Images["down-hover.bmp"];
            }

            tickCount = 0;
            scrollState = NewsFeedControl.ScrollState.None;
            if (canBrake == true) { braking = true; }
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            if (wb == null)
            {
                return;
            }
            if (wb.Disposing || wb.IsDisposed)
            {
                if (timer != null)
                {
                    timer.Stop();
                }
                return;
            }
            // While held, acceleration grows by one at ticks 30, 45, 60, 75 and 90, going from 2
            // to 7. When braking, it drops by 2 at ticks 10, 20, 30 and 40 while above 1, so 7
            // becomes 5, 3, 1. A quick press gives 2 becoming 0. Braking ends at tick 50.
            if (scrollState != ScrollState.None || braking == true)
            {
                tickCount++;
                if (scrollState != ScrollState.None)
                {
                    if (tickCount >= 30 && tickCount <= 90 && tickCount % 15 == 0)
                    {
                        acceleration++;
                    }
                }
                else
                {
                    if (tickCount <= 40 && tickCount % 10 == 0 && acceleration > 1)
                    {
                        acceleration -= 2;
                    }
                    else if (tickCount >= 50)
                    {
                        braking = false;
                        return;
                    }
                }


                HtmlElement scroller = wb.Document.GetElementById("scroller");
                if (scroller == null)
                {
                    return;
                }
                int offsetTop = Int32.Parse(scroller.GetAttribute("offsetTop"));
                int scrollHeight = Int32.Parse(scroller.GetAttribute("scrollHeight"));

                // Moves the content up until its bottom edge is bounceParam px above the usable
                // height. Example: wb.Height 300, scrollHeight 500: movement stops once offsetTop
                // is at or below -212. The idle branch then raises it one px per tick back to
                // -202, where the bottom sits at 298.
                if (scrollState == ScrollState.Up || (braking == true && prevScrollState == ScrollState.Up))
                {
                    if (offsetTop + scrollHeight <= wb.Height - 2)
                    {
                        if (offsetTop + scrollHeight <= wb.Height - 2 - bounceParam + 1)
                        {
                            scrollState = ScrollState.None;
                        }
                        braking = false;
                        canBrake = false;
                    }
                    if (offsetTop + scrollHeight > wb.Height - 2 - bounceParam)
                    {
                        offsetTop -= acceleration;
                        scroller.Style = "height: " + (wb.Height - 2).ToString() + "px; margin-top: " + offsetTop.ToString() + "px;";
                    }
                }
                else if (scrollState == ScrollState.Down || (braking == true && prevScrollState == ScrollState.Down))
                {
                    // Mirrors the upward case: offsetTop may rise to bounceParam, and the idle
                    // branch lowers it back to 0.
                    if (offsetTop >= 0)
                    {
                        if (offsetTop >= bounceParam - 1)
                        {
                            scrollState = ScrollState.None;
                        }
                        braking = false;
                        canBrake = false;
                    }
                    if (offsetTop < bounceParam)
                    {
                        offsetTop += acceleration;
                        scroller.Style = "height: " + (wb.Height - 2).ToString() + "px; margin-top: " + offsetTop.ToString() + "px;";
                    }
                }
            }
            else
            {
                if (wb.Document == null)
                {
                    return;
                }
                HtmlElement scroller = wb.Document.GetElementById("scroller");
                if (scroller == null)
                {
                    return;
                }
                int offsetTop = Int32.Parse(scroller.GetAttribute("offsetTop"));
                int scrollHeight = Int32.Parse(scroller.GetAttribute("scrollHeight"));

                if (prevScrollState == ScrollState.Down)
                {
                    if (offsetTop > 0)
                    {
                        offsetTop--;
                        scroller.Style = "height: " + (wb.Height - 2).ToString() + "px; margin-top: " + offsetTop.ToString() + "px;";
                    }
                }
                else if (prevScrollState == ScrollState.Up && offsetTop + scrollHeight < wb.Height - 2)
                {
                    offsetTop++;
                    scroller.Style = "height: " + (wb.Height - 2).ToString() + "px; margin-top: " + offsetTop.ToString() + "px;";
                }
            }
        }

        /// <summary>
        /// Sets the page's "mainframe" and "scroller" heights to the browser height minus 2, the
        /// same height that timer_Tick's edge tests use.
        /// </summary>
        private void htmlSize()
        {
            if (wb == null || wb.Document == null)
            {
                return;
            }
            
            HtmlElement mainFrame = wb.Document.GetElementById("mainframe");

            if (mainFrame == null)
            {
                return;
            }

            mainFrame.Style = "height: " + (wb.Height - 2).ToString() + "px; top: 0; left: 0;";
            HtmlElement scroller = wb.Document.GetElementById("scroller");
            scroller.Style = "height: " + (wb.Height - 2).ToString() + "px;";
        }

        /// <summary>
        /// Undoes the subscriptions made in OnLoad; the loader singleton would otherwise keep
        /// calling into this control.
        /// </summary>
        public void RemoveEventHandlers()
        {
            NewsLoader.Instance.NewsLoadedEvent -= newsLoaded;
            NewsLoader.Instance.NewsLoadingFailedEvent -= newsLoaded;
            timer.Tick -= timer_Tick;
        }

        /// <summary>
        /// Reads the default value of HKCR\http\shell\open\command and keeps the first quoted part.
        /// Example: "C:\App\browser.exe" -- "%1" splits on quotes into "", C:\App\browser.exe, " --
        /// ", %1, "", and index 1 is returned. An unquoted value gives one part and returns "", as
        /// does any exception.
        /// </summary>
        private string getDefaultBrowserPath()
        {
            try
            {
                // Creates a path to the "open" sub-key
                string browserPath = @"http\shell\open\command";

                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(browserPath, false))
                {
                    if (key == null)
                    {
                        return "";
                    }

                    // Trim ( remove ) the parameters which follows after the browser's EXE.
                    string[] pathSplit = key.GetValue(null).ToString().Split('"');
                    if (pathSplit.Length < 2)
                    {
                        return "";
                    }
                    return pathSplit[1];
                }
            }
            catch(Exception ex)
            {
                return("");
            }
        }
    }
}
