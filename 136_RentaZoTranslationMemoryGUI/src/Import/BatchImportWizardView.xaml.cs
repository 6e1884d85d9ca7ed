namespace RentaZo.TranslationMemory.GUI.Import
{
    using System.Reflection;
    using System.Windows;
    using RentaZo.Controls;
    using RentaZo.Controls.WPF;

    /// <summary>
    /// (In no part; written from its caller, TMImportExecuter: shown modally, true when the import is to start.)
    /// The batch import wizard's window over BatchImportWizardViewModel.
    /// </summary>
    public partial class BatchImportWizardView : Window
    {
        private readonly BatchImportWizardViewModel viewModel;

        public BatchImportWizardView(BatchImportWizardViewModel viewModel)
        {
            InitializeComponent();
            this.viewModel = viewModel;
            this.DataContext = viewModel;
            if (!WPFDesignHelper.IsDesigning())
            {
                ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
            }
        }

        public void ButtonBackClicked(object sender, RoutedEventArgs e)
        {
            viewModel.GoBack();
        }

        public void ButtonNextClicked(object sender, RoutedEventArgs e)
        {
            viewModel.GoNext();
        }

        public void ButtonFinishClicked(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        public void ButtonCancelClicked(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
