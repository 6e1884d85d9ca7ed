/*
 * Hosts the translation view in a split container whose Panel2 holds a nested SplitContainer with
 * the horizontal editing control in its lower panel. Save and Load keep that lower panel's height
 * in a settings dictionary, or collapse and fix it when the control is turned off.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.Common.Application;

namespace RentaZo.Controls
{
    public class TranslationSplitContainer : SplitContainer, ISavableControl
    {
        public HorizontalEditingControl HorizontalEditingControl
        { get { return (this.Panel2.Controls[0] as SplitContainer).Panel2.Controls[0] as HorizontalEditingControl; } }

        public Control GetEmbeddedControl()
        {
            return Panel2.Controls[0].Controls[0].Controls[0];
        }

        public void Save(Dictionary<string, object> settings)
        {
            if (UserApplicationData.Instance.ShowHorizontalEditingControl)
            {
                SplitContainer split = (SplitContainer)Panel2.Controls[0];
                // 4 pixels are added on top of the panel height, and Load subtracts the stored
                // value as is.
                settings["HorizontalEditingControlHeight"] = split.Panel2.Height + 4;
            }
        }

        public void Load(Dictionary<string, object> settings)
        {
            SplitContainer split = (SplitContainer)Panel2.Controls[0];
            if (UserApplicationData.Instance.ShowHorizontalEditingControl)
            {
                if (settings == null)
                {
                    // Without settings the lower panel gets a fifth of the height: a height of 500
                    // puts the splitter at 400.
                    split.SplitterDistance = (int)(split.Height - split.Height * 0.2);
                    return;
                }
                if (settings.ContainsKey("HorizontalEditingControlHeight"))
                    split.SplitterDistance = split.Height - (int)settings["HorizontalEditingControlHeight"];
            }
            else
            {
                // With the control turned off, the splitter is pushed to the bottom and fixed so
                // the lower panel stays hidden.
                split.SplitterDistance = split.Height;
                split.IsSplitterFixed = true;
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }
    }
}
