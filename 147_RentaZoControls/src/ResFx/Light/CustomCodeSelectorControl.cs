using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common.ResFx;

namespace RentaZo.Controls.ResFx.Light
{
    /// <summary>Written from its callers (no part holds it): a drop-down of the custom code tools registered on the server, shown by name.</summary>
    public class CustomCodeSelectorControl : ComboBox
    {
        public CustomCodeSelectorControl()
        {
            DisplayMember = nameof(CustomCodeToolInfo.Name);
        }

        /// <summary>The selected tool, or null when nothing is selected.</summary>
        public CustomCodeToolInfo SelectedItemOrNull
        {
            get { return SelectedItem as CustomCodeToolInfo; }
        }

        public void SetItems(IEnumerable<CustomCodeToolInfo> tools)
        {
            BeginUpdate();
            try
            {
                Items.Clear();
                foreach (CustomCodeToolInfo tool in tools)
                    Items.Add(tool);
            }
            finally
            {
                EndUpdate();
            }
        }

        /// <summary>Selects the tool with the given id; an unknown or empty id clears the selection.</summary>
        public void SelectItem(string toolId)
        {
            SelectedItem = Items.Cast<CustomCodeToolInfo>().FirstOrDefault(t => t.Id == toolId);
        }
    }
}
