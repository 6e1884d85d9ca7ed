using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.TexTraMT
{
    /// <summary>
    /// A drop-down of the service's languages (source languages only, or all), optionally with a blank first item.
    /// </summary>
    public class ComboBoxLanguage : ComboBox
    {
        public ComboBoxLanguage(IContainer container)
        {
            container?.Add(this);
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        /// <summary>Source languages only.</summary>
        public bool ForOrg { get; set; }

        /// <summary>A blank first item (no language).</summary>
        public bool InsertBlank { get; set; }

        /// <summary>The language selected when the items are filled.</summary>
        public ModuleConstants.Language InitialSelectedLanguage { get; set; } = ModuleConstants.Language.none;

        public ModuleConstants.Language SelectedLanguage
        {
            get => SelectedItem is ModuleBean.ComboItem item && item.id is ModuleConstants.Language lang ? lang : ModuleConstants.Language.none;
            set => SelectedItem = Items.OfType<ModuleBean.ComboItem>().FirstOrDefault(i => Equals(i.id, value));
        }

        public bool contain_language(ModuleConstants.Language language) => Items.OfType<ModuleBean.ComboItem>().Any(i => Equals(i.id, language));

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (Items.Count == 0)
            {
                if (InsertBlank)
                    Items.Add(new ModuleBean.ComboItem(ModuleConstants.Language.none, ""));
                Items.AddRange(get_lang_combo_item(null, ForOrg, false).ToArray());
                SelectedLanguage = InitialSelectedLanguage;
            }
        }

        /// <summary>The languages as items (id: the language, text: its name), source languages only when asked.</summary>
        internal static List<ModuleBean.ComboItem> get_lang_combo_item(CommonInfo.Settings settings, bool forOrg, bool all)
        {
            var languages = forOrg && !all ? ModuleConstants.LANGUAGE_FOR_ORG
                : System.Enum.GetValues(typeof(ModuleConstants.Language)).Cast<ModuleConstants.Language>().Where(l => l != ModuleConstants.Language.none);
            return languages.Select(l => new ModuleBean.ComboItem(l, ModuleConstants.get_lang_name(l))).ToList();
        }
    }
}
