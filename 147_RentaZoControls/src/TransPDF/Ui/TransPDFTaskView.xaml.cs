/*
 * Code-behind for the task view: it builds the XAML content, applies localized texts from this
 * assembly and can bind a given task view model.
 */
using System.Reflection;
using System.Windows.Controls;

namespace RentaZo.Controls.TransPDF.Ui
{
    public partial class TransPDFTaskView : UserControl
    {
        public TransPDFTaskView()
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
        }
        /// <summary>
        /// Chains to the parameterless constructor so the content and its texts exist before
        /// DataContext is set.
        /// </summary>
        public TransPDFTaskView(TransPDFTaskViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }
    }
}
