/*
 * Shows one table row per key of a color dictionary, each with the key (plus an optional gray
 * description) and a button filled with that key's color, and lets the user change a color through
 * a color dialog. Assigning Colors copies the entries, rebuilds the table from scratch, then adds
 * one row per key in sorted key order. A button click maps the button back to its key by name,
 * opens the dialog, and writes the chosen "#RRGGBB" string both onto the button and into the
 * stored entry. Colors travel as hex strings and are converted to and from Color only for display
 * and the dialog.
 */
namespace RentaZo.Controls.CommonControls
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    using RentaZo.Utils.Gui;

    /// <summary>
    /// Represents a color control which assigns a color to a key.
    /// </summary>
    [NonLocalized]
    public class ColoringControl : UserControl
    {
        /// <summary>
        /// The designer components.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The table holding the color rows.
        /// </summary>
        private TableLayoutPanel tableLayoutPanel1;

        /// <summary>
        /// The buttons.
        /// </summary>
        private List<Button> buttons = new List<Button>();

        /// <summary>
        /// The colors.
        /// </summary>
        private Dictionary<string, ColorWithDescription> colors = new Dictionary<string, ColorWithDescription>();

        /// <summary>
        /// Constructor.
        /// </summary>
        public ColoringControl()
        {
            // Builds the initial empty table, which the Colors setter later throws away and
            // recreates.
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the colors.
        /// </summary>
        /// <value>
        /// The colors.
        /// </value>
        public Dictionary<string, ColorWithDescription> Colors
        {
            get
            {
                // Returns the live internal dictionary, so colors picked in the dialog are visible
                // through it, but not in the caller's original entries, because the setter copies
                // every entry.
                return this.colors;
            }

            set
            {
                // Snapshot taken before clearTable empties this.colors, so assigning the getter's
                // own dictionary back (Colors = Colors) does not end up empty; a null value makes
                // this constructor throw before anything is cleared.
                var source = new Dictionary<string, ColorWithDescription>(value);
                // Order matters: the old rows are removed, then the data is copied, then new rows
                // are built from the copy.
                this.clearTable();
                this.copyColorDictionary(source);
                this.updateColorControls();
            }
        }

        /// <summary>
        /// Handles the color button click event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The arguments.</param>
        private void btnOpenColorPicker_Click(object sender, EventArgs e)
        {
            var colorButton = sender as Button;
            if (colorButton == null)
            {
                return;
            }

            // Buttons are named "btn" + key in addColorControl, so dropping the first three
            // characters yields the key, e.g. "btnBackground" gives "Background".
            var keyString = colorButton.Name.Substring(3);
            using (var colorPicker = new ColorDialog())
            {
                colorPicker.AllowFullOpen = true;
                colorPicker.AnyColor = true;
                // Starts the dialog on the current color; an unreadable stored string opens it on
                // black.
                colorPicker.Color = this.convertHexToColor(this.colors[keyString].Color);
                var result = colorPicker.ShowDialog();
                // Cancelling leaves button and data unchanged.
                if (result != DialogResult.OK)
                {
                    return;
                }

                // The alpha channel is dropped here, so the stored value is always "#RRGGBB".
                var colorString = this.convertColorToHex(colorPicker.Color);
                colorButton.BackColor = colorPicker.Color;
                colorButton.Text = colorString;
                // Updates the entry object in place, which is the copy made by
                // copyColorDictionary.
                this.colors[keyString].Color = colorString;
            }
        }

        /// <summary>
        /// Adds a color control to the color table.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        private void addColorControl(string key, ColorWithDescription value)
        {
            // The table starts with RowCount 1, so the first call raises it to 2 and uses row 0,
            // the second raises it to 3 and uses row 1; the count always stays one above the last
            // used row.
            this.tableLayoutPanel1.RowCount += 1;
            var controlIndex = this.tableLayoutPanel1.RowCount - 2;
            var descriptionLabel = new Label { Text = key };
            descriptionLabel.Anchor = AnchorStyles.Left;
            descriptionLabel.AutoSize = true;
            // Without a description the key label sits directly in column 0; otherwise a top-down
            // flow panel stacks the key label above a gray description label.
            if (string.IsNullOrEmpty(value.Description))
            {
                this.tableLayoutPanel1.Controls.Add(descriptionLabel, 0, controlIndex);
            }
            else
            {
                var otherLayout = new FlowLayoutPanel();
                otherLayout.Anchor = AnchorStyles.Left;
                otherLayout.AutoSize = true;
                otherLayout.FlowDirection = FlowDirection.TopDown;
                otherLayout.Controls.Add(descriptionLabel);
                var additionalLabel = new Label { Text = value.Description };
                additionalLabel.Anchor = AnchorStyles.Left;
                additionalLabel.AutoSize = true;
                additionalLabel.ForeColor = Color.Gray;
                otherLayout.Controls.Add(additionalLabel);
                this.tableLayoutPanel1.Controls.Add(otherLayout, 0, controlIndex);
            }

            // The button shows the hex string as its text and the parsed color as its background.
            var buttonColor = new ColoredButton() { Text = value.Color };
            buttonColor.Anchor = AnchorStyles.Right;
            buttonColor.AutoForeColor = true;
            buttonColor.Click += this.btnOpenColorPicker_Click;
            buttonColor.BackColor = this.convertHexToColor(value.Color);
            // This name is the only link from the button back to its key, read again in
            // btnOpenColorPicker_Click.
            buttonColor.Name = "btn" + key;          
            this.tableLayoutPanel1.Controls.Add(buttonColor, 1, controlIndex);
        }

        /// <summary>
        /// Clears the table.
        /// </summary>
        private void clearTable()
        {
            // Handlers are detached before the old table is replaced, and both collections are
            // emptied last.
            this.unsubscribeButtonEventHandlers();
            this.createNewTable();
            // Drops the single 100% row style that createNewTable adds, so added rows are not
            // sized by it.
            this.tableLayoutPanel1.RowStyles.Clear();
            this.buttons.Clear();
            this.colors.Clear();
        }

        /// <summary>
        /// Converts a <see cref="Color" /> to Hex.
        /// </summary>
        /// <param name="color">The <see cref="Color" />.</param>
        /// <returns>
        /// The Hex <see cref="string" />.
        /// </returns>
        private string convertColorToHex(Color color)
        {
            // Each channel becomes two uppercase hex digits, e.g. R=255, G=128, B=0 gives
            // "#FF8000".
            return "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
        }

        /// <summary>
        /// Converts a Hex <see cref="string" /> to <see cref="Color" />.
        /// </summary>
        /// <param name="hex">The Hex <see cref="string" />.</param>
        /// <returns>
        /// The <see cref="Color" />.
        /// </returns>
        private Color convertHexToColor(string hex)
        {
            try
            {
                // Expects "#RRGGBB": "#FF8000" yields r=255, g=128, b=0; characters after the
                // seventh are not read.
                var r = int.Parse(hex.Substring(1, 2), System.Globalization.NumberStyles.HexNumber);
                var g = int.Parse(hex.Substring(3, 2), System.Globalization.NumberStyles.HexNumber);
                var b = int.Parse(hex.Substring(5, 2), System.Globalization.NumberStyles.HexNumber);
                return Color.FromArgb(0xff, r, g, b);
            }
            catch
            {
            }

            // Reached when the string is null, too short, or not hex, since Substring or Parse
            // throws and the exception is swallowed.
            return Color.Black;
        }

        /// <summary>
        /// Copies the color dictionary.
        /// </summary>
        /// <param name="colors">The colors.</param>
        private void copyColorDictionary(Dictionary<string, ColorWithDescription> colors)
        {
            this.colors.Clear();
            foreach (var color in colors)
            {
                // New ColorWithDescription objects are created, so later edits in this control do
                // not change the caller's entries.
                this.colors[color.Key] = new ColorWithDescription(color.Value.Color, color.Value.Description);
            }
        }

        /// <summary>
        /// Creates a new color table.
        /// </summary>
        private void createNewTable()
        {
            // Detached before disposing, so the old panel no longer points at this control's
            // handler.
            this.tableLayoutPanel1.Layout -= this.tableLayoutPanel1_Layout;
            this.Controls.Remove(this.tableLayoutPanel1);
            // Disposing the panel also disposes the row controls it still contains.
            this.tableLayoutPanel1.Dispose();
            // Same settings as in InitializeComponent, so a rebuilt table looks like the original.
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 75F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Layout += this.tableLayoutPanel1_Layout;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(580, 380);
            this.tableLayoutPanel1.TabIndex = 0;
            this.Controls.Add(this.tableLayoutPanel1);
        }

        /// <summary>
        /// Unsubscribes the button event handlers.
        /// </summary>
        private void unsubscribeButtonEventHandlers()
        {
            if (this.buttons == null || this.buttons.Count <= 0)
            {
                return;
            }

            foreach (var button in this.buttons)
            {
                button.Click -= this.btnOpenColorPicker_Click;
            }
        }

        /// <summary>
        /// Updates the color controls.
        /// </summary>
        private void updateColorControls()
        {
            // An empty dictionary leaves the freshly created table without rows.
            if (this.colors == null || this.colors.Count <= 0)
            {
                return;
            }

            // Rows follow the sorted key order, not the dictionary's insertion order.
            foreach (var keyValuePair in this.colors.OrderBy(c => c.Key))
            {
                this.addColorControl(keyValuePair.Key, keyValuePair.Value);
            }
        }

        /// <summary>
        /// Handles the control of the table layout event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The arguments.</param>
        private void tableLayoutPanel1_Layout(object sender, LayoutEventArgs e)
        {
            // While the horizontal scroll bar is visible, right padding the width of a vertical
            // scroll bar is reserved; otherwise padding is reset so it does not remain after the
            // bar disappears.
            if (this.tableLayoutPanel1.HorizontalScroll.Visible)
            {
                var scrollBarSize = SystemInformation.VerticalScrollBarWidth;
                this.tableLayoutPanel1.Padding = new Padding(0, 0, scrollBarSize, 0);
                return;
            }

            this.tableLayoutPanel1.Padding = new Padding(0);
        }

        /// <summary>
        /// Called when the control is disposed.
        /// </summary>
        /// <param name="disposing">If set to <see langword="true" />, the resources have to be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            // Button handlers are detached before the base disposal runs.
            this.unsubscribeButtonEventHandlers();
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Initializes the components of the control.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.SuspendLayout();
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 75F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Layout += this.tableLayoutPanel1_Layout;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(580, 380);
            this.tableLayoutPanel1.TabIndex = 0;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ColoringControl";
            this.Size = new Size(580, 380);
            this.ResumeLayout(false);
        }
    }
}
