using System.Drawing;
using System.Windows.Forms;
using Bridarix.Utils.GUI;
using Bridarix.Utils;
using RentaZo.TranslationEnvironment.MT.DTO;

namespace RentaZo.TranslationEnvironment.MT.GUI.MultiLanguageMTSelector
{
    /// <summary>
    /// One row of MultiLanguageMTSelector: a target language's name and the MT plugin chosen for it
    /// (written from its caller, MultiLanguageMTSelector; no part holds it).
    /// </summary>
    [NonLocalized]
    public class MultiLanguageMTSelectorItem : UserControl
    {
        private readonly Label lblLanguage;
        private readonly MTPluginSelectorCombo cmbPlugins;

        public MultiLanguageMTSelectorItem(Language language, SimplePluginData[] availableMTPlugins, string defaultPluginId)
        {
            LangCode = language.LangCode;

            lblLanguage = new Label
            {
                Text = language.DisplayName,
                AutoEllipsis = true,
                Location = new Point(3, 6),
                Size = new Size(140, 17)
            };
            cmbPlugins = new MTPluginSelectorCombo
            {
                Location = new Point(146, 3),
                Width = 200,
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
            };
            Controls.Add(lblLanguage);
            Controls.Add(cmbPlugins);
            Height = cmbPlugins.Height + 6;

            if (availableMTPlugins != null)
            {
                foreach (SimplePluginData plugin in availableMTPlugins)
                {
                    cmbPlugins.AddPlugin(plugin, false);
                }
            }
            cmbPlugins.SelectedPluginId = defaultPluginId;
        }

        public string LangCode { get; }

        public bool HasMTPluginSelected => cmbPlugins.SelectedPluginId != null;

        public string SelectedMTPluginId => cmbPlugins.SelectedPluginId;
    }
}
