/*
 * View model and window for a WPF dialog about term base language mismatches. The view model holds
 * the user's choices and builds its texts from resource keys that depend on the all-languages
 * mode. The window localizes its own texts and closes with a true dialog result when OK is
 * clicked.
 */
using RentaZo.Controls;
using RentaZo.Controls.WPF.Common;
using RentaZo.Common;
using RentaZo.Termbase.Common;
using System.Runtime.CompilerServices;
using System.Windows;

namespace RentaZo.Termbase.GUI.Management
{
    public class TBLangsMismatchViewModel : ViewModelBase
    {
        /// <summary>
        /// Both flags start true, so a new view model defaults to adding all term bases in
        /// all-languages mode.
        /// </summary>
        private bool addAllTbs = true;
        private bool isAllLanguagesMode = true;
        private bool addMissingLanguages;

        public bool AddAllTbs
        {
            get
            {
                return addAllTbs;
            }

            set
            {
                Set(ref addAllTbs, value);
            }
        }

        public bool IsAllLanguagesMode
        {
            get
            {
                return isAllLanguagesMode;
            }

            set
            {
                this.Set(ref isAllLanguagesMode, value);
            }
        }

        public bool AddMissingLanguages
        {
            get
            {
                // Outside all-languages mode this always reports true, whatever was set, so the
                // stored choice only counts in all-languages mode.
                return !this.IsAllLanguagesMode || addMissingLanguages;
            }

            set
            {
                this.Set(ref addMissingLanguages, value);
            }
        }

        public string Message
        {
            get
            {
                return getLocalizedText();
            }
        }
        public string AddMissingLanguagesText
        {
            get
            {
                return getLocalizedText();
            }
        }

        public string AddOnlyMatchingTbsText
        {
            get
            {
                return getLocalizedText();
            }
        }

        /// <summary>
        /// The resource key is the calling property's name plus a mode suffix. For example, Message
        /// in all-languages mode reads "TBLangsMismatchWindow.Message.AllLanguages", and otherwise
        /// reads "TBLangsMismatchWindow.Message".
        /// </summary>
        private string getLocalizedText(
            [CallerMemberName]
            string textId = "")
        {
            string allLangsId = this.IsAllLanguagesMode ? ".AllLanguages" : "";
            return RentaZoResourceManager.Instance.GetTrickyString($"TBLangsMismatchWindow.{textId}{allLangsId}");
        }
    }

    public partial class TBLangsMismatchWindow : Window
    {
        public TBLangsMismatchWindow()
        {
            InitializeComponent();

            ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            Close();
        }
    }
}
