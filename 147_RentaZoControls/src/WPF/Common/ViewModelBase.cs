namespace RentaZo.Controls.WPF.Common
{
    /// <summary>
    /// Base of the program's view models: MVVM Light's property change support (Set,
    /// RaisePropertyChanged, Cleanup) plus IsBusy, which a ViewBase binds to show its busy state.
    /// </summary>
    public class ViewModelBase : GalaSoft.MvvmLight.ViewModelBase
    {
        private bool isBusy;

        public bool IsBusy
        {
            get { return isBusy; }
            set { Set(ref isBusy, value); }
        }
    }
}
