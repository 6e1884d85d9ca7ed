/*
 * Contract for a language picker: it receives its languages through Initialize, exposes the
 * current selection with a change event, and hands out its UserControl for hosting.
 */
using System.Windows.Forms;

namespace Bridarix.Utils.GUI.CommonControls
{
    public interface ILanguageControl
    {
        void Initialize(string[] supportedLanguages, bool supportsNeutralLang = false);

        Language SelectedLanguage { get; set; }

        event SelectedLanguageChangedEventHandler SelectedLanguageChanged;

        UserControl Control { get; }

        bool Enabled { get; set; }
    }
}
