/*
 * Code-behind for the onboarding page: after loading its XAML, it applies the localized texts and
 * binds the given view model.
 */
using System.Reflection;
using System.Windows.Controls;

namespace RentaZo.Controls.Dictation.Ui
{
    public partial class OnboardingPage : Page
    {
        public OnboardingPage(OnboardingPageViewModel viewModel)
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
            this.DataContext = viewModel;
        }
    }
}
