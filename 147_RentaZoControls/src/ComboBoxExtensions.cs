using System;
using System.Windows.Forms;

namespace RentaZo.Controls
{
    public static class ComboBoxExtensions
    {
        /// <summary>
        /// The drop-down width that shows the longest entry whole (beside a scroll bar), and never less than the box's
        /// own width (147's resource console widens its filter boxes to it).
        /// </summary>
        public static int GetPreferredDropDownWidth(this ComboBox comboBox)
        {
            int width = comboBox.Width;
            foreach (object item in comboBox.Items)
                width = Math.Max(width, TextRenderer.MeasureText(comboBox.GetItemText(item), comboBox.Font).Width + SystemInformation.VerticalScrollBarWidth);
            return width;
        }
    }
}
