using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Controls.CommonControls;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using RentaZo.ApplicationFramework.Images;
using RentaZo.Utils.Gui;

namespace RentaZo.Controls
{
    [NonLocalized]
    public partial class HorizontalCategorySelector : UserControl
    {
        public delegate void CategorySelectedHandler(string categoryId);
        public event CategorySelectedHandler CategorySelected;

        private class ItemInfo
        {
            public string Id { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }

            public bool Enabled { get; set; }

            public Image Image { get; set; }
            public Image ImageActive { get; set; }

            public DPIAwarePictureBox PictureBox;

            public ItemInfo()
            {
                this.Enabled = true; // Initialize to true by default
            }
        }

        /// <summary>
        /// Source icons must be exactly this size in pixels; AddCategory throws on any other size.
        /// </summary>
        private static int imgSize = 30;
        private static int imgSpacing = 16;
        /// <summary>
        /// Top of the label panel at 96 DPI; raised for higher DPI in the constructor and in
        /// AddCategory.
        /// </summary>
        private int pnlPosition = 38;

        private List<ItemInfo> items = new List<ItemInfo>();
        /// <summary>
        /// -1 means nothing is selected yet; SelectedCategoryId throws if it is read in that state.
        /// </summary>
        private int selectedItemIndex = -1;

        private Color textHintColor = SystemColors.GrayText;
        [Category("Appearance")]
        [Description("Text color when labels show the text hint for a category over which the mouse hovers")]
        public Color TextHintColor
        {
            get
            {
                return textHintColor;
            }
            set
            {
                textHintColor = value;
            }
        }

        // gradients over the labels

        private static Color lineGradientLeft = Color.FromArgb(255, 255, 255);
        private static Color lineGradientRight = Color.FromArgb(175, 180, 210);

        private string iconNamePrefix = "Cats";
        [Category("Appearance")]
        [Description("Prefix for the category icons")]
        public string IconNamePrefix
        {
            get { return iconNamePrefix; }
            set { iconNamePrefix = value; }
        }

        [Category("Appearance")]
        [Description("Font size in descriptive text")]
        public float DescriptionFontSize
        {
            get { return lblDescription.Font.SizeInPoints; }
            // Setting this replaces both fonts with Segoe UI, bold for the name and regular for
            // the description, so any font chosen in the designer is lost.
            set
            {
                lblName.Font = new Font("Segoe UI", value, FontStyle.Bold);
                lblDescription.Font = new Font("Segoe UI", value, FontStyle.Regular);
            }
        }

        public HorizontalCategorySelector()
        {
            InitializeComponent();

            lblName.Text = "";
            lblDescription.Text = "";

            // recalculates all dimensions for higher DPI resolution like 144
            float dpiX;
            float dpiY;
            using (Graphics graphics = CreateGraphics())
            {
                dpiX = graphics.DpiX;
                dpiY = graphics.DpiY;
            }

            // run this code only for DPI values above 100% (default is 96)
            if (dpiX > 96 || dpiY > 96)
            {
                // calculate the new bottom position to move categorySelector yellow rectangle 
                // which doesn't scale for DPI changes and which follow the contour of the picture icons
                // - call it "pnlPosition"
                // view the yellow rectangle around the "Transaltion Memories" or others navigator icons for more info 
                pnlPosition = 4 + (int)(imgSize * dpiY / 96) + 8; // Aligning the yellow rectangle beneath one row of icons, based on DPI.
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();

                // explicitly dispose the PictureBoxes we've added
                foreach (ItemInfo item in items)
                {
                    // Every item has both images, because AddCategory would already have thrown
                    // without them.
                    item.Image.Dispose();
                    item.ImageActive.Dispose();

                    // unsubscribe event handlers in code, instead of Designer
                    item.PictureBox.MouseEnter -= new System.EventHandler(this.pb_MouseEnter);
                    item.PictureBox.MouseLeave -= new System.EventHandler(this.pb_MouseLeave);
                    item.PictureBox.Click -= new System.EventHandler(this.pb_Click);

                    item.PictureBox.Dispose();
                }
                items.Clear();
            }
            base.Dispose(disposing);
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedCategoryId
        {
            // Throws if no category has been selected yet, because the index is still -1.
            get { return items[selectedItemIndex].Id; }
            set
            {
                // Ids are compared exactly and the first match wins; an unknown id throws.
                for (int i = 0; i < items.Count; ++i)
                    if (items[i].Id == value)
                    {
                        selectItem(i);
                        return;
                    }
                throw new ArgumentException();
            }
        }

        public void AddCategory(string id, string name, string description, string imgNameBase, string insertAfter = null)
        {
            ItemInfo item = new ItemInfo();
            item.Id = id;
            item.Name = name;
            item.Description = description;
            item.Image = BasicImageProvider.GetImageFromFile("FancyControls", iconNamePrefix + "-" + imgNameBase + "-base.png");
            item.ImageActive = BasicImageProvider.GetImageFromFile("FancyControls", iconNamePrefix + "-" + imgNameBase + "-active.png");
            
            // INFO: the custom size is set manually according to the DPI. The CustomImageHandling set to true means we will do the image paiting manually
            // see DPIAwarePictureBox class
            item.PictureBox = new DPIAwarePictureBox();
            item.PictureBox.CustomImageHandling = true;

            // Only the base image is size-checked; the active image is checked against it on the
            // next line.
            if (item.Image.Width != imgSize || item.Image.Height != imgSize)
                throw new ArgumentException("Incorrect image size");

            if (item.Image.Size != item.ImageActive.Size)
                throw new ArgumentException("Images are not the same size");

            // get the ImageDPI independent values only before we set the real PictureBox.Size
            // better way would be to modify the Resize pictures in Images folder to increase its resolution to larger size e.g: 256px
            // then when the size will be changed to any DPI size we should get no blur effect of the images or navigator icons
            float dpiX;
            float dpiY;
            using (Graphics graphics = CreateGraphics())
            {
                dpiX = graphics.DpiX;
                dpiY = graphics.DpiY;
            }
            // "resize" image PictureBox frame to fit the exact resized image for the current "Image" DPI according to the Windows DPI setting
            item.PictureBox.Size = new Size((int)(imgSize * dpiX / 96), (int)(imgSize * dpiY / 96));


            // position the HorizontalCategorySelector control by nav icon to fit recalculated dimensions for the current DPI form resolution 
            // run this code only for DPI values above 100% which is equivallent to 96 DPI size
            if (dpiX > 96 || dpiY > 96)
            {
                pnlPosition = 4 + item.PictureBox.Height + 8; // recalculate the yellow rectangle position for the resized DPI
            }

            // align the navigator icons to LEFT by 4px (default), then set space for each nav icon based on recalculated DPI Width and Height
            int left = 4 + (((int)(imgSize * dpiX / 96)) + imgSpacing) * items.Count;

            item.PictureBox.Image = item.Image;
            item.PictureBox.Location = new Point(left, 4);

            item.PictureBox.MouseEnter += new System.EventHandler(this.pb_MouseEnter);
            item.PictureBox.MouseLeave += new System.EventHandler(this.pb_MouseLeave);
            item.PictureBox.Click += new System.EventHandler(this.pb_Click);
            this.Controls.Add(item.PictureBox);

            // The item must be in the list before movePictureAfter, which shifts every picture to
            // the right of the anchor.
            items.Add(item);

            movePictureAfter(item, insertAfter, dpiX);

            // The first category added becomes selected, which fills the labels and raises
            // CategorySelected.
            if (items.Count == 1)
                selectItem(0);
        }

        public bool ContainsCategory(string id)
        {
            foreach (var it in items)
                if (it.Id == id)
                    return true;

            return false;
        }

        public void RemoveCategory(string id)
        {
            foreach (var it in items)
                if (it.Id == id)
                {
                    // Icons to the right of the removed one slide left by one slot to close the
                    // gap.
                    int savedLeft = getPictureLeftByItemId(id);
                    if (savedLeft != -1)
                    {
                        using (Graphics graphics = CreateGraphics())
                        {
                            float dpiX = graphics.DpiX;
                            int shiftX = (int)(imgSize * dpiX / 96) + imgSpacing;
                            foreach (var tmpit in items)
                                if (tmpit.PictureBox.Left > savedLeft)
                                    tmpit.PictureBox.Left -= shiftX;
                        }
                    }

                    this.Controls.Remove(it.PictureBox);
                    int ix = items.IndexOf(it);
                    if (ix < selectedItemIndex)
                        --selectedItemIndex;
                    else if (ix == selectedItemIndex)
                        selectedItemIndex = -1;
                    it.PictureBox.MouseEnter -= new System.EventHandler(this.pb_MouseEnter);
                    it.PictureBox.MouseLeave -= new System.EventHandler(this.pb_MouseLeave);
                    it.PictureBox.Click -= new System.EventHandler(this.pb_Click);
                    it.PictureBox.Dispose();
                    it.Image.Dispose();
                    it.ImageActive.Dispose();
                    // Removing from the list inside the foreach is allowed only because the method
                    // returns at once.
                    items.Remove(it);
                    return;
                }
        }

        private int getPictureLeftByItemId(string id)
        {
            if (String.IsNullOrEmpty(id))
                return -1;

            foreach (var it in items)
                if (it.Id == id)
                    return it.PictureBox.Left;

            return -1;
        }

        private void movePictureAfter(ItemInfo item, string insertAfter, float dpiX)
        {
            // An anchor that is null, empty or unknown leaves the item at the end of the row.
            int savedLeft = getPictureLeftByItemId(insertAfter);
            if (savedLeft == -1)
                return;

            int shiftX = (int)(imgSize * dpiX / 96) + imgSpacing;
            // The new item is still at the far right, so it is shifted too before it is placed
            // directly after the anchor.
            foreach (var it in items)
                if (it.PictureBox.Left > savedLeft)
                    it.PictureBox.Left += shiftX;

            item.PictureBox.Left = savedLeft + shiftX;
        }


        public void SetCategoryEnabled(string id, bool enabled)
        {
            foreach (var it in items)
                if (it.Id == id)
                {
                    // Only selection and hover are affected; the icon stays visible and an already
                    // selected item stays selected.
                    it.Enabled = enabled;
                    return;
                }
        }

        private void updateLabelTexts(string name, string descr, bool selectedCategoryTexts)
        {
            lblName.Text = name + ":";
            lblDescription.Text = descr;

            Color color = selectedCategoryTexts ? ForeColor : TextHintColor;
            lblName.ForeColor = color;
            lblDescription.ForeColor = color;

            updateLabelLayout();
        }

        private void selectItem(int ix)
        {
            // A disabled item is ignored silently; the current selection and labels remain
            // unchanged.
            if (!items[ix].Enabled)
                return; // can't be selected

            // The previous icon goes back to its base image before the new one gets its active
            // image.
            if (selectedItemIndex != -1)
                items[selectedItemIndex].PictureBox.Image = items[selectedItemIndex].Image;

            selectedItemIndex = ix;
            items[ix].PictureBox.Image = items[ix].ImageActive;

            updateLabelTexts(items[ix].Name, items[ix].Description, true);

            if (CategorySelected != null)
                CategorySelected(items[ix].Id);
        }

        private int getCategoryIX(object pbox)
        {
            int ret = -1;
            for (int i = 0; i != items.Count; ++i)
                if (items[i].PictureBox == pbox)
                {
                    ret = i;
                    break;
                }
            return ret;
        }

        // EVENT HANDLERS

        private void pb_Click(object sender, EventArgs e)
        {
            int ix = getCategoryIX(sender);
            if (ix == -1)
                return;

            selectItem(ix);
        }

        private void pb_MouseEnter(object sender, EventArgs e)
        {
            int ix = getCategoryIX(sender);
            if (ix == -1)
                return;

            if (items[ix].Enabled == true) // Check if the item is enabled
            {
                items[ix].PictureBox.Image = items[ix].ImageActive;
                showTooltip(items[ix].PictureBox, items[ix].Name, items[ix].Description);
            }
        }

        private void pb_MouseLeave(object sender, EventArgs e)
        {
            int ix = getCategoryIX(sender);
            // The selected icon keeps its active image after the mouse leaves.
            if (ix == -1 || ix == selectedItemIndex)
                return;

            if (items[ix].Enabled == true) // Check if the item is enabled
            {
                items[ix].PictureBox.Image = items[ix].Image;
            }
        }

        private void showTooltip(PictureBox pbShowAt, string categoryName, string categoryDescription)
        {
            toolTip.SetToolTip(pbShowAt, categoryName + " : " + categoryDescription);
        }

        /// <summary>
        /// This function is called whenever contents of the labels might have changed.
        /// </summary>
        private void updateLabelLayout()
        {
            // The name label takes its text width and the description fills the rest, cutting with
            // an ellipsis.
            lblName.Width = lblName.PreferredWidth;
            lblDescription.Left = lblName.Right;
            lblDescription.Width = Width - lblDescription.Left;
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PreferredHeight { get { return pnlLabelBg.Bottom; } }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The panel takes the control's back colour here, after the designer values are
            // applied.
            pnlLabelBg.BackColor = BackColor;

            pnlLabelBg.Top = pnlPosition;
            int h = pnlLabelBg.Bottom;
            // Height is fixed to the bottom of the label panel; the large MaximumSize width leaves
            // only the width free.
            Height = h; // fix the size of this user control
            MaximumSize = new Size(10000, h);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // pnlPosition may have been changed by AddCategory, so the panel is moved again on
            // every resize.
            pnlLabelBg.Top = pnlPosition;
            pnlLabelBg.Width = Width;
            updateLabelLayout();
        }
    }
}
