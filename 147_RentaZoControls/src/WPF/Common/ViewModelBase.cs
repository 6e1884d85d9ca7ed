namespace RentaZo.Controls.WPF.Common
{
    /// <summary>
    /// Base of the program's view models: MVVM Light's property change support (Set,
    /// RaisePropertyChanged, Cleanup) plus IsBusy, which a ViewBase binds to show its busy state.
    /// </summary>
    public class ViewModelBase : GalaSoft.MvvmLight.ViewModelBase, System.ComponentModel.INotifyPropertyChanging
    {
        private bool isBusy;

        /// <summary>
        /// Raised before a property changes. MVVM Light 5 raises only PropertyChanged; written from the callers of
        /// RaisePropertyChanging (120's dashboard view models).
        /// </summary>
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

        protected virtual void RaisePropertyChanging(string propertyName)
        {
            PropertyChanging?.Invoke(this, new System.ComponentModel.PropertyChangingEventArgs(propertyName));
        }

        public bool IsBusy
        {
            get { return isBusy; }
            set { Set(ref isBusy, value); }
        }
    }
}
