namespace RentaZo.Controls.WPF.Common
{
    /// <summary>
    /// One link command of HorizontalLinkCommandControlView's three lists; the view shows the command
    /// only while IsVisible is true and lays out the visible ones.
    /// (In no part of the first commit: written from HorizontalLinkCommandControlView and its view model.)
    /// </summary>
    public class CommandViewModel : ViewModelBase
    {
        private bool isVisible = true;

        public bool IsVisible
        {
            get { return isVisible; }
            set { Set(ref isVisible, value); }
        }
    }
}
