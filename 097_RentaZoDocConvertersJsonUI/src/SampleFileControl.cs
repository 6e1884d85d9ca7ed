using static Bridarix.Utils.GUI.ControlLocalizerBase;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.DocConverters.Json.UI
{
    /// <summary>
    /// Display the selected sample file paths, and provide to add new or remove the selected sample file path.
    /// </summary>
    public partial class SampleFileControl : UserControl
    {
        /// <summary>
        /// configuration
        /// </summary>
        private JsonConverterConfig configuration;

        /// <summary>
        /// Setter for the configuration
        /// </summary>
        internal JsonConverterConfig Configuration
        {
            set
            {
                this.configuration = value;
                // BindingList wraps the given list without copying, so adding and removing through
                // the list box changes configuration.SampleFiles itself.
                BindingList<string> sampleFilePaths = new BindingList<string>(this.configuration.SampleFiles);
                this.lbSampleFilePaths.DataSource = sampleFilePaths;
            }
        }

        /// <summary>
        /// constructor
        /// </summary>
        public SampleFileControl()
        {
            this.InitializeComponent();
            // In the designer, localization is skipped and the texts set in InitializeComponent
            // are shown.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                return;
            }

            ControlLocalizer.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// show file open dialog and adds new file path to the file path list box
        /// </summary>
        private void BtnAdd_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog fileDialog = new OpenFileDialog())
            {
                fileDialog.Multiselect = true;

                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    foreach (String file in fileDialog.FileNames)
                    {
                        // Items mirrors the bound list, so files added earlier in this loop are seen
                        // too. The comparison is exact, so paths that differ only in letter case are
                        // both kept.
                        if (!this.lbSampleFilePaths.Items.Contains(file))
                        {
                            (this.lbSampleFilePaths.DataSource as BindingList<String>).Add(file);
                        }
                    }
                }
            }
        }

        private void BtnRemove_Click(object sender, EventArgs e)
        {
            this.removeSelectedSamples();
        }

        /// <summary>
        /// removes the selected file path from selected file path list box
        /// </summary>
        private void lbSampleFilePaths_KeyPress(object sender, KeyEventArgs e)
        {
            // Delete produces no character, so it is caught in KeyDown, which this handler is
            // wired to.
            if (e.KeyCode == Keys.Delete)
            {
                this.removeSelectedSamples();
            }
        }

        private void removeSelectedSamples()
        {
            // Selected items are copied first, because removing from the bound list changes
            // SelectedItems while it would be enumerated.
            List<String> selectedSamples = new List<string>();
            
            foreach (object item in this.lbSampleFilePaths.SelectedItems)
            {
                selectedSamples.Add(item as String);
            }

            // Remove drops the first equal entry. Duplicates are kept out when adding.
            foreach (String item in selectedSamples)
            {
                (this.lbSampleFilePaths.DataSource as BindingList<String>).Remove(item);
            }
        }
    }
}
