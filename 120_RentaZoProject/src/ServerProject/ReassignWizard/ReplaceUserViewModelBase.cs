/*
 * Adds a parameterless Changed event to the shared view model base; OnChanged raises it only when
 * a handler is attached.
 */
using GalaSoft.MvvmLight;

namespace RentaZo.Project.ServerProject.ReassignWizard
{
    public class ReplaceUserViewModelBase : Controls.WPF.Common.ViewModelBase
    {
        public event ChangedEventHandler Changed;

        public void OnChanged()
        {
            if (this.Changed != null)
            {
                this.Changed();
            }
        }
    }
}
