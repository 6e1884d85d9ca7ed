/*
 * A dialog window that loads its texts with SetAllWPFTexts and hides its minimize and maximize
 * buttons once its native window exists. Only the overwrite button sets a result, making
 * DialogResult true; any other close leaves it unset.
 */
namespace RentaZo.CommonControls.RegexAssistant
{
    using System;
    using System.Reflection;
    using System.Windows;
    using RentaZo.CommonControls.WPF;

    /// <summary>
    /// Interaction logic for RegexNameConflictDialog.xaml
    /// </summary>
    public partial class RegexNameConflictDialog : Window
    {
        public RegexNameConflictDialog()
        {
            InitializeComponent();
            this.SetAllWPFTexts(Assembly.GetExecutingAssembly());
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The native window handle exists only from SourceInitialized on, so the buttons
            // cannot be changed in the constructor.
            this.HideMinimizeAndMaximizeButtons();
        }

        private void Overwrite_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
            this.Close();
        }
    }
}
