/*
 * View model for the quick find window that exposes a window title chosen by whether replace is
 * enabled on the shown control. It listens to the control's property changes and raises a change
 * for Title whenever ReplaceEnabled changes, so a bound title stays current.
 */
using GalaSoft.MvvmLight;
using RentaZo.Project.LogicAndData;
using System.ComponentModel;
using RentaZo.Common;
using RentaZo.Controls.FindReplace.Model;

namespace RentaZo.Project.Dialogs.FindReplace
{
    /// <summary>
    /// ViewModel for <see cref="QuickFindWindow"/>.
    /// </summary>
    public class QuickFindWindowViewModel : FindReplaceWindowViewModelBase
    {
        public QuickFindWindowViewModel(FindReplaceModel model, bool changingBetweenAdvancedQuick = false) : base(model,new QuickFindViewModel(changingBetweenAdvancedQuick))
        {
            // Subscribes once in the constructor so every later ReplaceEnabled change reaches the
            // title.
            shownControl.PropertyChanged += replaceChanged;
        }

        public string Title
        {
            get
            {
                if (!shownControl.ReplaceEnabled)
                    return RentaZoResourceManager.Instance.GetString("FindReplace.QuickFind.Caption");
                else
                    return RentaZoResourceManager.Instance.GetString("FindReplace.QuickFindReplace.Caption");
            }
        }

        private void replaceChanged(object sender, PropertyChangedEventArgs e)
        {
            // The property name is compared as a string, so it must match the ReplaceEnabled
            // property name exactly.
            if (e.PropertyName == "ReplaceEnabled")
                RaisePropertyChanged("Title");
        }
    }
}
