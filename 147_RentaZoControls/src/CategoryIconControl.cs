/*
 * Shows a strip of square icon tiles, one per visible category, stacked top to bottom or left to
 * right, and reports the chosen category through ResourceCategorySelected with its id and name.
 * Categories stay in insertion order in items. The selected and hovered positions count only
 * visible entries, and GetItem maps such a position back to its entry. Only OnPaint recomputes
 * visibleItemCount, so mouse hit tests use the count from the latest paint and ignore clicks
 * before the first one. Mouse moves, leaves and clicks update the indices and invalidate, and the
 * next paint draws the selected background in preference to the hovered one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing.Imaging;

namespace RentaZo.Controls
{
    /// <summary>
    /// Holder for one category; Visible decides whether it gets a tile and whether it counts toward
    /// the visible positions.
    /// </summary>
    public class ItemInfo
    {     
        public string Id { get; set; }
        public string Name { get; set; }
        public Image Image { get; set; }
        public bool Visible { get; set; }
    }

    public class CategoryIconControl : System.Windows.Forms.Control
    {
        /// <summary>
        /// Raised with the id and name of the newly chosen category from three places: a mouse
        /// click, setting SelectedCategoryId, and adding the first category.
        /// </summary>
        public event ResourceCategorySelectedEventHandler ResourceCategorySelected;

        private System.ComponentModel.IContainer components;

        private List<ItemInfo> items;
        /// <summary>
        /// Number of tiles drawn by the last paint; OnMouseMove and OnMouseUp treat positions at or
        /// beyond it as empty space.
        /// </summary>
        private int visibleItemCount;

        /// <summary>
        /// These are shared system brushes, so the control never disposes them; when a tile is both
        /// selected and hovered, the selected brush is used.
        /// </summary>
        private Brush hoveredItemBackgroundColor = Brushes.LightCyan;        
        private Brush selectedItemBackgroundColor = Brushes.SkyBlue;

        /// <summary>
        /// Vertical stacks square tiles whose side equals Width; horizontal lines them up with side
        /// equal to Height. The setter only stores the value, and paint and hit tests read it each
        /// time.
        /// </summary>
        [Category("Layout")]
        [DefaultValue(Orientation.Vertical)]
        public Orientation Orientation
        {
            get { return controlOrientation; }
            set { controlOrientation = value; }        
        }
        private Orientation controlOrientation;

        public string SelectedCategoryId
        {
            get
            {
                if (Bridarix.Utils.DesignHelper.IsDesigning())
                {
                    return null;
                }

                // Maps the visible-item index to its entry; with no visible item at that index
                // this returns null.
                return GetItem(selectedItemIndex).Id;
            }

            set
            {
                if (value == null)
                {
                    return;
                }

                // The selection is stored as a visible position, so this counts the visible
                // entries before the match. Example: with A (visible), B (hidden), C (visible),
                // setting C's id gives index 1.
                int visibleIndex = 0;
                for (int i = 0; i < items.Count; ++i)
                {
                    // The first entry with a matching id wins, and the event fires even when that
                    // entry was already selected.
                    if (items[i].Id == value)
                    {
                        selectedItemIndex = visibleIndex;
                        this.Invalidate();
                        ItemInfo itemInfo = items[i];
                        if (ResourceCategorySelected != null)
                        {
                            ResourceCategorySelected(itemInfo.Id, itemInfo.Name);
                        }
                        return;
                    }
                    if (items[i].Visible)
                    {
                        ++visibleIndex;
                    }
                }

                // An id that matches no entry throws, while a null id is ignored above.
                throw new ArgumentException();
            }
        }


        public CategoryIconControl()
        {
            InitializeComponent();
            // All drawing happens in OnPaint into a double buffer, so the frequent invalidations
            // from mouse moves repaint without erasing first.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);            
            UpdateStyles();

            this.items = new List<ItemInfo>();
            this.visibleItemCount = 0;

            this.controlOrientation = Orientation.Vertical;

            // -1 means no tile is hovered; selectedItemIndex keeps its default of 0.
            this.hoveredItemIndex = -1;
        }

        public void AddResourceCategory(string id, string name, Image image, bool visible)
        {
            ItemInfo itemInfo = new ItemInfo();
            itemInfo.Id = id;
            itemInfo.Name = name;
            itemInfo.Image = image;
            itemInfo.Visible = visible;
            items.Add(itemInfo);

            // Only the first category added is auto-selected, and only when a handler is attached;
            // ids are not checked for duplicates.
            if (items.Count == 1 && ResourceCategorySelected != null)
            {
                this.selectedItemIndex = 0;
                ResourceCategorySelected(id, name);
            }
        }

        /// <summary>
        /// Walks all items once, giving each visible one the next square slot, filling the selected
        /// or hovered background, then drawing the image inset by one pixel. Example, vertical with
        /// Width 96: the third visible tile fills (0, 192, 96, 96) and its image goes to (1, 193,
        /// 94, 94).
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            int visibleItemIndex = 0;
            if (controlOrientation == Orientation.Vertical)
            {
                visibleItemIndex = 0;
                foreach (ItemInfo itemInfo in items)
                {
                    if (itemInfo.Visible)
                    {
                        if (visibleItemIndex == selectedItemIndex)
                        {
                            e.Graphics.FillRectangle(
                                this.selectedItemBackgroundColor,
                                0,
                                visibleItemIndex * this.Width,
                                this.Width,
                                this.Width);
                        }
                        else if (visibleItemIndex == hoveredItemIndex)
                        {
                            e.Graphics.FillRectangle(
                                this.hoveredItemBackgroundColor,
                                0,
                                visibleItemIndex * this.Width,
                                this.Width,
                                this.Width);
                        }
                        ImageAttributes imageAttributes = new ImageAttributes();
                        // Pure white pixels of the icon become transparent, so the tile background
                        // shows through them.
                        imageAttributes.SetColorKey(Color.White, Color.White);
                        Rectangle rectDest = new Rectangle(
                                1,
                                visibleItemIndex * this.Width + 1,
                                this.Width - 2,
                                this.Width - 2);
                        // Scales the whole source image into the inset square whatever its aspect
                        // ratio.
                        e.Graphics.DrawImage(
                                itemInfo.Image,
                                rectDest,
                                0,
                                0,
                                itemInfo.Image.Width,
                                itemInfo.Image.Height,
                                GraphicsUnit.Pixel,
                                imageAttributes);
                        imageAttributes.Dispose();

                        visibleItemIndex++;
                    }
                }
                // Kept for the mouse handlers, which use it to know how many tiles exist.
                visibleItemCount = visibleItemIndex;
            }
            else
            {
                visibleItemIndex = 0;
                foreach (ItemInfo itemInfo in items)
                {
                    if (itemInfo.Visible)
                    {
                        if (visibleItemIndex == selectedItemIndex)
                        {
                            e.Graphics.FillRectangle(
                                this.selectedItemBackgroundColor,
                                visibleItemIndex * this.Height,
                                0,
                                this.Height,
                                this.Height);
                        }
                        else if (visibleItemIndex == hoveredItemIndex)
                        {
                            e.Graphics.FillRectangle(
                                this.hoveredItemBackgroundColor,
                                visibleItemIndex * this.Height,
                                0,
                                this.Height,
                                this.Height);
                        }
                        ImageAttributes imageAttributes = new ImageAttributes();
                        imageAttributes.SetColorKey(Color.White, Color.White);
                        Rectangle rectDest = new Rectangle(
                                visibleItemIndex * this.Height + 1,
                                1,
                                this.Height - 2,
                                this.Height - 2);
                        e.Graphics.DrawImage(
                                itemInfo.Image,
                                rectDest,
                                0,
                                0,
                                itemInfo.Image.Width,
                                itemInfo.Image.Height,
                                GraphicsUnit.Pixel,
                                imageAttributes);
                        imageAttributes.Dispose();
                        visibleItemIndex++;
                    }
                }
                visibleItemCount = visibleItemIndex;
            }

            base.OnPaint(e);
        }

        private int hoveredItemIndex;

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (controlOrientation == Orientation.Vertical)
            {
                // Integer division maps a pixel to its tile: with Width 96, y = 200 gives 200 / 96
                // = 2, the third visible tile.
                hoveredItemIndex = e.Y / this.Width;
            }
            else
            {
                hoveredItemIndex = e.X / this.Height;
            }
            if (hoveredItemIndex >= visibleItemCount)
            {
                hoveredItemIndex = -1;
            }

            // Repaints on every move, even when the hovered tile did not change.
            Invalidate();

            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            hoveredItemIndex = -1;
            Invalidate();

            base.OnMouseLeave(e);
        }

        private int selectedItemIndex;

        /// <summary>
        /// Reacts to the release of any mouse button. Releasing over the tile that is already
        /// selected, or past the last tile, leaves the selection as it is and raises nothing.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            int newSelectedItemIndex;
            if (controlOrientation == Orientation.Vertical)
            {
                newSelectedItemIndex = e.Y / this.Width;
            }
            else
            {
                newSelectedItemIndex = e.X / this.Height;
            }

            if (newSelectedItemIndex < visibleItemCount && selectedItemIndex != newSelectedItemIndex)
            {
                selectedItemIndex = newSelectedItemIndex;
                if (this.ResourceCategorySelected != null)
                {
                    // Translates the visible position back to its entry to report that entry's id
                    // and name.
                    ItemInfo itemInfo = GetItem(selectedItemIndex);
                    ResourceCategorySelected(itemInfo.Id, itemInfo.Name);
                }
            }

            Invalidate();

            base.OnMouseUp(e);
        }

        /// <summary>
        /// Skips hidden entries to find the one at the given visible position. When there is none,
        /// it returns a blank ItemInfo with null or false fields rather than null.
        /// </summary>
        private ItemInfo GetItem(int index)
        {
            int visibleItemIndex = 0;
            foreach (ItemInfo itemInfo in items)
            {
                if (itemInfo.Visible)
                {
                    if (visibleItemIndex == index)
                    {
                        return itemInfo;
                    }
                    ++visibleItemIndex;
                }
            }

            return new ItemInfo();
        }

        /// <summary>
        /// Disposes the designer container when there is one; the shared brushes and the item
        /// images are not disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }



        /// <summary>
        /// Designer defaults are a white background and a 96 by 271 size, which in vertical layout
        /// fits two full 96-pixel tiles and part of a third.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // CategoryIconControl
            // 
            this.BackColor = Color.White;
            this.Name = "CategoryIconControl";
            this.Size = new System.Drawing.Size(96, 271);
            this.ResumeLayout(false);

        }
    }
}
