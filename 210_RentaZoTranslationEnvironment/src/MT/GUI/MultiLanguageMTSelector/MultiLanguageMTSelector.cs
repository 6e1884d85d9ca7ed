/*
 * A fixed-size control that shows one row per target language in a single-column table, each row a
 * MultiLanguageMTSelectorItem offering MT plugins. Callers add rows through AddElement and must
 * call SetSourceLanguageCode before SelectedMTPlugins. SelectedMTPlugins turns each row into a
 * source/target/plugin triple. Clear disposes all rows and resets the table's row styles.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Bridarix.Utils;
using Bridarix.Utils.GUI;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.MT;
using RentaZo.TranslationEnvironment.MT.DTO;

namespace RentaZo.TranslationEnvironment.MT.GUI.MultiLanguageMTSelector
{
    [NonLocalized]
    public partial class MultiLanguageMTSelector : UserControl
    {
        private string sourceLanguageCode = null;

        public MultiLanguageMTSelector()
        {
            InitializeComponent();
            // The designer adds two row styles. Clearing them lets each AddElement call add
            // exactly one absolute-height style, so the style count matches the row count.
            tlpMTElements.RowStyles.Clear();
            tlpMTElements.BorderStyle = BorderStyle.FixedSingle;
        }

        public void SetSourceLanguageCode(string sourceLanguageCode)
        {
            this.sourceLanguageCode = sourceLanguageCode;
        }

        public void AddElement(Language language, SimplePluginData[] availableMTPlugins, string defaultPluginId)
        {
            var element = new MultiLanguageMTSelectorItem(language, availableMTPlugins, defaultPluginId);

            tlpMTElements.Controls.Add(element);
            // The row height is fixed to the element's height at the moment it is added.
            tlpMTElements.RowStyles.Add(new RowStyle(SizeType.Absolute, element.Height));

            // Every row is resized, not only the new one.
            resizesItems();
        }

        public void Clear()
        {
            // The rows are copied into an array first, because Controls.Clear empties the
            // collection and would leave no way to reach the removed rows to dispose them.
            var removedControls = new Control[tlpMTElements.Controls.Count];
            tlpMTElements.Controls.CopyTo(removedControls, 0);
            tlpMTElements.Controls.Clear();
            foreach (Control removedControl in removedControls)
            {
                removedControl.Dispose();
            }
            tlpMTElements.RowStyles.Clear();
            tlpMTElements.AutoScroll = false;
            tlpMTElements.AutoScroll = true;
        }

        //Return SelectedMTPlugins
        public List<SelectedMTLanguagePluginPair> SelectedMTPlugins()
        {
            // This is a precondition: without a source code every returned pair would be
            // incomplete.
            if (sourceLanguageCode == null)
            {
                throw new Exception("The source language code cannot be null! Did you forget to call SetSourceLanguageCode?");
            }

            var ret = new List<SelectedMTLanguagePluginPair>();
            // The cast assumes the table holds only items. Only AddElement adds controls to it.
            foreach (MultiLanguageMTSelectorItem item in this.tlpMTElements.Controls)
            {
                // For example, a row for "de" with no plugin chosen yields (source, "de", "Off").
                var mtPluginId = "Off";
                if (item.HasMTPluginSelected)
                {
                    mtPluginId = item.SelectedMTPluginId;
                }

                ret.Add(new SelectedMTLanguagePluginPair(sourceLanguageCode, item.LangCode, mtPluginId));
            }

            return ret;
        }


        /// <summary>
        /// Each row is set to this control's own width, which the designer fixes at 416 through its
        /// minimum and maximum sizes.
        /// </summary>
        private void resizesItems()
        {
            if (tlpMTElements != null)
            {
                foreach (Control cntrl in tlpMTElements.Controls)
                {
                    ((MultiLanguageMTSelectorItem)cntrl).Width = this.Width;
                }
            }
        }
    }
}
