/*
 * Dialog window for editing smart quote characters. The constructor builds the XAML controls,
 * gives the four quote boxes the editor font, applies localized texts and binds the view model.
 * The view model also gets a reference to the window and a delegate that closes it. When the
 * language list's selection changes, the chosen entry is scrolled into view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using RentaZo.Addins.Common.Utils;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.CommonControls;
using RentaZo.CommonControls.WPF;

namespace RentaZo.TranslationEnvironment.AutoCorrect.CustomizeSmartQuotes
{
    public partial class CustomizeSmartQuotesDialog : Window
    {
        public CustomizeSmartQuotesDialog(CustomizeSmartQuotesDialogViewModel viewModel)
        {
            InitializeComponent();
            // Must run after InitializeComponent, because the quote text box fields are only
            // created there.
            InitFontFamily();
            this.SetAllWPFTexts(Assembly.GetExecutingAssembly());
            DataContext = viewModel;

            viewModel.CustomizeSmartQuotesDialog = this;
            viewModel.CloseCommand = () => Close();
        }

        private void InitFontFamily()
        {
            var fontFamily = new FontFamily(EditboxOptions.Instance.EditorFontFamilyAlfa);

            var allTbs = new List<TextBox>
            {
                txtSingleQuoteOpening,
                txtSingleQuoteClosing,
                txtDoubleQuoteOpening,
                txtDoubleQuoteClosing,
            };

            foreach (var textBox in allTbs)
                textBox.FontFamily = fontFamily;
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            // Base handling runs first, so the window's native source is set up before its title
            // bar buttons are changed.
            base.OnSourceInitialized(e);

            this.HideMinimizeAndMaximizeButtons();
        }

        private void lvLangs_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var listView = sender as Selector;

            if (listView is ListView)
            {
                var scrollItem = listView.SelectedItem;

                //ha nincs selected akkor nem műxik és ez nem engedi még a SelectedItemot sem beállítani
                //ezért ebben az esetben a [Kk] lesz scrolloítva is
                //tehát mindig a kijelöltet kell scrollolni, ha van
                if (listView.SelectedItem == null)
                {
                    var items = (List<Models.SmartQuoteLanguageUIItem>)listView.ItemsSource;
                    // SingleOrDefault yields null when no item is flagged and throws if more than
                    // one is, so at most one IsSelected item is expected.
                    scrollItem = items.SingleOrDefault(item => item.IsSelected);
                }
                (listView as ListView).ScrollIntoView(scrollItem);
            }  
        }
    }
}
