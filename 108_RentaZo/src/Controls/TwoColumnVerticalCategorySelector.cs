/*
 * Lays out categories as icon-and-label pairs in two side-by-side columns of a four-column table,
 * filling rows from top to bottom, and lets the user pick one. AddCategory places each new item
 * alternately on the left and right, and AddSeparator inserts a full-width line after which items
 * start again on the left. Both keep the table's last row, which holds dummyLabel, at the end, so
 * new rows go in ahead of it and new controls land at RowStyles.Count - 3. Clicking an enabled
 * item's icon or label selects it, shows its active image and raises CategorySelected with its id,
 * while hovering only previews that look. Icon size and spacing are scaled from 96 DPI.
 */
#region Using directives

using System;
using System.Linq;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using RentaZo.Utils.Gui;
using RentaZo.Controls;
using RentaZo.Utils.Gui.CommonControls;
using RentaZo.ApplicationFramework.Images;

#endregion

namespace RentaZo.Controls 
{
	[NonLocalized]
	public partial class TwoColumnVerticalCategorySelector : UserControl
    {
        /// <summary>
        /// AddCategory rejects base icons that are not exactly this many pixels square, since the
        /// scaled layout assumes it; spacing is the total padding around one icon.
        /// </summary>
        const int constImgSize = 30;
        const int constImgSpacing = 8;

        /// <summary>
        /// Static, so shared by every instance; zero means not yet measured. At 144 DPI: 30 * 1.5 =
        /// 45 and 8 * 1.5 = 12.
        /// </summary>
        static int imgSize;
        static int imgSpacing;

        /// <summary>
        /// Categories added since the last separator; an even value starts a new row in columns
        /// 0-1, an odd one fills columns 2-3 of the current row.
        /// </summary>
        int parityCounter;

        /// <summary>
        /// Per-category state; the icon and label both feed the mouse handlers, and the label's Tag
        /// points back here.
        /// </summary>
        class ItemInfo
        {
            public string Id { get; set; }

            public string Name { get; set; }

            public Image Image { get; set; }

            public Image ImageActive { get; set; }

            public bool Enabled { get; set; }

            public PictureBox PictureBox;
            public Label ItemLabel;

            public ItemInfo()
            {
                Enabled = true;
            }
        }

        [Category("Appearance")]
        [Description("Prefix for the category icons")]
        public string IconNamePrefix { get; set; } = "Cats";

        [Category("Appearance")]
        [Description("Font for descriptive text")]
        public Font DescriptionFont { get; set; } = new Font("Segoe UI", 8.25f, FontStyle.Bold);

        [Category("Appearance")]
        [Description("Text color for non-selected categories")]
        public Color InactiveForeColor { get; set; } = Color.FromArgb(130, 130, 130);

        /// <summary>
        /// Kept in insertion order; selectedItemIndex indexes it and stays -1 until the first
        /// category is added.
        /// </summary>
        List<ItemInfo> items = new List<ItemInfo>();
        int selectedItemIndex = -1;

        Color disabledForeColor = Color.LightGray;

        public delegate void CategorySelectedHandler(string categoryId);
        public event CategorySelectedHandler CategorySelected;

        public TwoColumnVerticalCategorySelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Item images and handlers are released only when components is non-null.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();

                foreach (ItemInfo info in items)
                {
                    info.Image.Dispose();
                    info.ImageActive.Dispose();

                    info.PictureBox.MouseEnter -= ctrl_MouseEnter;
                    info.PictureBox.MouseLeave -= ctrl_MouseLeave;
                    info.PictureBox.Click -= ctrl_Click;

                    info.ItemLabel.MouseEnter -= ctrl_MouseEnter;
                    info.ItemLabel.MouseLeave -= ctrl_MouseLeave;
                    info.ItemLabel.Click -= ctrl_Click;
                }

                items.Clear();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Reading indexes items directly, so it throws while no category exists. Setting selects
        /// the first matching id, throws ArgumentException for an unknown id, and leaves the
        /// selection unchanged if the match is disabled.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedCategoryId
        {
            get
            {
                return items[selectedItemIndex].Id;
            }
            set
            {
                for (int i = 0; i < items.Count; ++i)
                {
                    if (items[i].Id == value)
                    {
                        selectItem(i);
                        return;
                    }
                }

                throw new ArgumentException();
            }
        }

        /// <summary>
        /// Rescales from the horizontal DPI of this control's graphics.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            using (Graphics g = CreateGraphics())
            {
                imgSize = (int)(constImgSize * (g.DpiX / 96));
                imgSpacing = (int)(constImgSpacing * (g.DpiX / 96));
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedCategoryName
        {
            get
            {
                return items[selectedItemIndex].Name;
            }
        }

        /// <summary>
        /// Loads "&lt;prefix&gt;-&lt;imgNameBase&gt;-base.png" and "-active.png" from
        /// "FancyControls"; with prefix "Cats" and base "Car" that is "Cats-Car-base.png" and
        /// "Cats-Car-active.png".
        /// </summary>
        public void AddCategory(string id, string name, string imgNameBase)
        {
            // Categories can be added before OnLoad has measured, so measure here on first use.
            if (imgSize == 0)
            {
                using (Graphics g = CreateGraphics())
                {
                    imgSize = (int)(constImgSize * (g.DpiX / 96));
                    imgSpacing = (int)(constImgSpacing * (g.DpiX / 96));
                }
            }

            // On even parity, add an icon row (imgSize + imgSpacing) and a 4-pixel gap row before
            // the filler, then move dummyLabel back into the final row. Starting from one row this
            // gives icon, gap, filler, so Count - 3 is 0, the icon row; odd parity leaves Count
            // unchanged and reuses that row.
            if (parityCounter % 2 == 0)
            {
                tableLayoutPanel.RowStyles.Insert(tableLayoutPanel.RowStyles.Count - 1, new RowStyle(SizeType.Absolute, imgSize + imgSpacing));
                tableLayoutPanel.RowStyles.Insert(tableLayoutPanel.RowStyles.Count - 1, new RowStyle(SizeType.Absolute, 4));
                tableLayoutPanel.SetRow(dummyLabel, tableLayoutPanel.RowStyles.Count - 1);
            }

            ItemInfo ctrl = new ItemInfo();
            ctrl.Id = id;
            ctrl.Name = name;
            ctrl.Image = BasicImageProvider.GetImageFromFile("FancyControls", IconNamePrefix + "-" + imgNameBase + "-base.png");
            ctrl.ImageActive = BasicImageProvider.GetImageFromFile("FancyControls", IconNamePrefix + "-" + imgNameBase + "-active.png");
            ctrl.PictureBox = new PictureBox();
            // Only the base image is checked against the unscaled size; the active image just has
            // to match it.
            if (ctrl.Image.Width != constImgSize || ctrl.Image.Height != constImgSize)
            {
                throw new ArgumentException("Incorrect image size");
            }
            if (ctrl.Image.Size != ctrl.ImageActive.Size)
            {
                throw new ArgumentException("Images are not the same size");
            }
            // Scaled box with half the spacing as padding on each side; at 144 DPI that is a
            // 57-pixel box with 6 pixels padding, stretching the 30-pixel icon.
            ctrl.PictureBox.Size = new Size(imgSize + imgSpacing, imgSize + imgSpacing);
            ctrl.PictureBox.Padding = new Padding(imgSpacing / 2);
            ctrl.PictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            ctrl.PictureBox.Image = ctrl.Image;
            ctrl.PictureBox.Margin = new Padding(0);
            ctrl.PictureBox.MouseEnter += ctrl_MouseEnter;
            ctrl.PictureBox.MouseLeave += ctrl_MouseLeave;
            ctrl.PictureBox.Click += ctrl_Click;
            ctrl.ItemLabel = new Label();
            ctrl.ItemLabel.BackColor = pnlBorder.BackColor;
            ctrl.ItemLabel.ForeColor = InactiveForeColor;
            ctrl.ItemLabel.Dock = DockStyle.Fill;
            ctrl.ItemLabel.Font = DescriptionFont;
            ctrl.ItemLabel.Margin = new Padding(0);
            ctrl.ItemLabel.TextAlign = ContentAlignment.MiddleLeft;
            ctrl.ItemLabel.Text = ctrl.Name;
            // Lets ctrl_SizeChanged get back to this item from the label.
            ctrl.ItemLabel.Tag = ctrl;
            ctrl.ItemLabel.MouseEnter += ctrl_MouseEnter;
            ctrl.ItemLabel.MouseLeave += ctrl_MouseLeave;
            ctrl.ItemLabel.Click += ctrl_Click;

            // Icon goes to column 0 or 2 and label to 1 or 3, by parity, in the newest icon row.
            tableLayoutPanel.Controls.Add(ctrl.PictureBox);
            tableLayoutPanel.SetRow(ctrl.PictureBox, tableLayoutPanel.RowStyles.Count - 3);
            tableLayoutPanel.SetColumn(ctrl.PictureBox, (parityCounter % 2 == 0) ? 0 : 2);

            tableLayoutPanel.Controls.Add(ctrl.ItemLabel);
            tableLayoutPanel.SetRow(ctrl.ItemLabel, tableLayoutPanel.RowStyles.Count - 3);
            tableLayoutPanel.SetColumn(ctrl.ItemLabel, (parityCounter % 2 == 0) ? 1 : 3);

            items.Add(ctrl);

            // Wrap now for the current width; the SizeChanged hook attached below re-wraps
            // whenever the label is resized.
            arrangeLabelText(ctrl);

            ctrl.ItemLabel.SizeChanged += ctrl_SizeChanged;

            // The first category becomes selected at once, which also raises CategorySelected.
            if (items.Count == 1)
            {
                selectItem(0);
            }

            parityCounter++;
        }

        void ctrl_SizeChanged(object sender, EventArgs e)
        {
            ItemInfo info = (sender as Label).Tag as ItemInfo;
            arrangeLabelText(info);
        }

        /// <summary>
        /// Measures the name in DescriptionFont with a throwaway label; only names that are too
        /// wide, contain a hyphen and no space are rewrapped, by adding a space after a hyphen so
        /// the label can break there. Prefixes are tried from the shortest, so "Ab-Cd-Ef" becomes
        /// "Ab- Cd-Ef" when "Ab-" fits, and is left as is when none fits. With two or fewer parts
        /// every hyphen gets a space, so "Ab-Cd" becomes "Ab- Cd".
        /// </summary>
        void arrangeLabelText(ItemInfo item)
        {
            using (Label dummy = new Label())
            {
                dummy.Font = DescriptionFont;
                dummy.Text = item.Name;

                if (dummy.PreferredWidth > item.ItemLabel.Width)
                {
                    if (item.Name.Contains("-") && !item.Name.Contains(" "))
                    {
                        string[] parts = item.Name.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                        if (parts.Length > 2)
                        {
                            for (int i = 1; i < parts.Length; i++)
                            {
                                dummy.Text = String.Join("-", parts.Take(i).ToArray()) + "-";
                                if (dummy.PreferredWidth <= item.ItemLabel.Width)
                                {
                                    item.ItemLabel.Text = dummy.Text + " " + String.Join("-", parts.Skip(i).ToArray());
                                    return;
                                }
                            }
                        }
                        else
                        {
                            item.ItemLabel.Text = item.Name.Replace("-", "- ");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds gap, line and gap rows (4, 10, 4) before the filler; the line sits in the middle
        /// one at Count - 3 and spans all four columns. Resetting parity makes the next category
        /// open a fresh row on the left.
        /// </summary>
        public void AddSeparator()
        {
            tableLayoutPanel.RowStyles.Insert(tableLayoutPanel.RowStyles.Count - 1, new RowStyle(SizeType.Absolute, 4));
            tableLayoutPanel.RowStyles.Insert(tableLayoutPanel.RowStyles.Count - 1, new RowStyle(SizeType.Absolute, 10));
            tableLayoutPanel.RowStyles.Insert(tableLayoutPanel.RowStyles.Count - 1, new RowStyle(SizeType.Absolute, 4));

            HorizontalLine line = new HorizontalLine();
            line.Dock = DockStyle.Fill;
            line.Margin = new Padding(0, 3, 0, 3);

            tableLayoutPanel.Controls.Add(line);
            tableLayoutPanel.SetRow(line, tableLayoutPanel.RowStyles.Count - 3);
            tableLayoutPanel.SetColumn(line, 0);
            tableLayoutPanel.SetColumnSpan(line, 4);

            parityCounter = 0;
        }

        /// <summary>
        /// Affects only the first item with this id; unknown ids are ignored. Disabling greys the
        /// label but keeps its image and any selection; enabling restores the selected or inactive
        /// color.
        /// </summary>
        public void SetCategoryEnabled(string id, bool enabled)
        {
            foreach (ItemInfo item in items)
            {
                if(item.Id == id)
                {
                    item.Enabled = enabled;

                    if (!enabled)
                    {
                        item.ItemLabel.ForeColor = disabledForeColor;
                    }
                    else
                    {
                        item.ItemLabel.ForeColor = (items.IndexOf(item) == selectedItemIndex) ? ForeColor : InactiveForeColor;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Disabled items are ignored. The previous item gets its base image and inactive color
        /// back before the new one is activated; selecting the current item again still raises the
        /// event.
        /// </summary>
        void selectItem(int ix)
        {
            if (!items[ix].Enabled)
            {
                return;
            }

            if (selectedItemIndex != -1)
            {
                items[selectedItemIndex].PictureBox.Image = items[selectedItemIndex].Image;
                items[selectedItemIndex].ItemLabel.ForeColor = InactiveForeColor;
            }

            selectedItemIndex = ix;
            items[ix].PictureBox.Image = items[ix].ImageActive;
            items[ix].ItemLabel.ForeColor = ForeColor;

            if (CategorySelected != null)
            {
                CategorySelected(items[ix].Id);
            }
        }

        /// <summary>
        /// Finds which item owns the sender by reference comparison; -1 for any other control.
        /// </summary>
        int getCategoryIX(object ctrl)
        {
            int ix = -1;
            for (int i = 0; i != items.Count; ++i)
            {
                if (items[i].PictureBox == ctrl || items[i].ItemLabel == ctrl)
                {
                    ix = i;
                    break;
                }
            }
            return ix;
        }

        #region event handlers

        void ctrl_Click(object sender, EventArgs e)
        {
            int ix = getCategoryIX(sender);
            if (ix == -1)
            {
                return;
            }
            selectItem(ix);
        }

        /// <summary>
        /// Hover shows the active look on enabled items only, without changing the selection.
        /// </summary>
        private void ctrl_MouseEnter(object sender, EventArgs e)
        {
            int ix = getCategoryIX(sender);
            if (ix == -1)
            {
                return;
            }
            if (items[ix].Enabled)
            {
                items[ix].PictureBox.Image = items[ix].ImageActive;
                items[ix].ItemLabel.ForeColor = ForeColor;
            }
        }

        /// <summary>
        /// The selected item keeps its active look; other enabled items revert to base image and
        /// inactive color.
        /// </summary>
        void ctrl_MouseLeave(object sender, EventArgs e)
        {
            int ix = getCategoryIX(sender);
            if (ix == -1)
            {
                return;
            }
            if (ix == selectedItemIndex)
            {
                return;
            }
            if (items[ix].Enabled)
            {
                items[ix].PictureBox.Image = items[ix].Image;
                items[ix].ItemLabel.ForeColor = InactiveForeColor;
            }
        }
        #endregion event handlers
	}
}
