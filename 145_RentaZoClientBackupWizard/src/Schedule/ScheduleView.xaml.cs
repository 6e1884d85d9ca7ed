/*
 * Schedule page that acts as the dialog host for its view model. Whenever its DataContext becomes
 * a ScheduleViewModel, it assigns itself as that model's IScheduleContext, through which the model
 * opens the add-schedule dialog and the RentaZoIsRunningDialog prompt. Localization is applied to
 * the view's texts outside the designer.
 */
using RentaZo.ClientBackup.Wizard.Dialogs;
using RentaZo.Controls;
using ModernWpf.Controls;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using RentaZo.Common;
using System.Threading.Tasks;

namespace RentaZo.ClientBackup.Wizard.Schedule
{
    /// <summary>
    /// Interaction logic for ScheduleView.xaml
    /// </summary>
    internal partial class ScheduleView : UserControl, IScheduleContext
    {
        private AddScheduleDialog addScheduleDialog;
        private RentaZoIsRunningDialog rentaZoIsRunningDialog;

        public ScheduleView()
        {
            this.InitializeComponent();

            if (!WPFDesignHelper.IsDesigning())
            {
                // no runtime localization in designtime
                RentaZo.Controls.ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
            }

            DataContextChanged += this.OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Other DataContext values, including null, are ignored, which leaves any earlier view
            // model's Context unchanged.
            if(!(DataContext is ScheduleViewModel viewModel))
            {
                return;
            }
            viewModel.Context = this;
        }

        public async Task ShowAddScheduleDialog(AddScheduleDialogViewModel viewModel, Action<AddScheduleDialogViewModel> callBackOnPrimary)
        {
            addScheduleDialog = new AddScheduleDialog();
            // The lambda reads the addScheduleDialog field when it runs; nothing is awaited here,
            // so the returned task completes once ShowAsWindow returns.
            addScheduleDialog.ShowAsWindow(() => addScheduleDialog.ShowAsync(viewModel, callBackOnPrimary), true);
        }

        public async Task<bool> ShowRentaZoIsRunningDialog()
        {
            rentaZoIsRunningDialog = new RentaZoIsRunningDialog();

            ContentDialogResult result = await rentaZoIsRunningDialog.ShowAsync();

            // True only when the primary button closed the dialog; the secondary button, the close
            // button or no button all give false.
            return result == ContentDialogResult.Primary;
        }
    }
}
