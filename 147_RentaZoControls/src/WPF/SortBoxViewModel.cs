using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace RentaZo.Controls.WPF
{
    public class SortBoxItem
    {
        public string DisplayName { get; private set; }
        public string PropertyName { get; private set; }

        public SortBoxItem(string displayName, string propertyName)
        {
            this.DisplayName = displayName;
            this.PropertyName = propertyName;
        }
    }

    public class SortBoxViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// A new RelayCommand is created on every read of this property; the command itself holds
        /// no state.
        /// </summary>
        public ICommand ChangeSortDirectionCommand { get { return new RelayCommand(onChangeSortDirection); } }

        #region View binded data

        private ObservableCollection<SortBoxItem> sortBoxItems = new ObservableCollection<SortBoxItem>();

        public ObservableCollection<SortBoxItem> SortBoxItems
        {
            get
            {
                return sortBoxItems;
            }
            set
            {
                sortBoxItems = value;
                RaisePropertyChanged();
            }
        }        

        public delegate void OnSortPreferenceChangedDelegate(string sortPropertyName, ListSortDirection sortDirection);
        public event OnSortPreferenceChangedDelegate OnSortPreferenceChanged;

        private ListSortDirection sortDirection;
        public ListSortDirection SortDirection
        {
            get
            {
                return sortDirection;
            }
            set
            {
                // No event when the direction is unchanged; updateSortDirection has already raised
                // PropertyChanged otherwise.
                if (!updateSortDirection(value))
                {
                    return;
                }

                if(OnSortPreferenceChanged != null)
                {
                    OnSortPreferenceChanged(this.sortPropertyName, this.sortDirection);
                }
            }
        }


        private string sortPropertyName;

        public string SortPropertyName
        {
            get
            {
                return sortPropertyName;
            }
            set
            {
                // Setting the same name, including null over null, changes nothing and raises no
                // event.
                if (!updateSortPropertyName(value)) return;

                //when the sorting element is changed, set the sortdirection to default
                if (sortDirection != ListSortDirection.Ascending)
                {
                    // The field is set directly instead of through updateSortDirection, so only
                    // one OnSortPreferenceChanged fires, carrying the new name together with
                    // Ascending.
                    sortDirection = ListSortDirection.Ascending;
                    RaisePropertyChanged("SortDirection");
                }

                if (OnSortPreferenceChanged != null)
                {
                    OnSortPreferenceChanged(this.sortPropertyName, this.sortDirection);
                }
            }
        }
        #endregion

        #region private methods

        private void onChangeSortDirection()
        {
            // The toggle goes through the public setter, so OnSortPreferenceChanged subscribers
            // are notified.
            SortDirection = SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
        }

        #endregion

        #region Silent update

        /// <summary>
        /// SortingInfo model can provide the initial, stored sorting settings for the control. In that case we need a
        /// silent update that does not raise OnSortPreferenceChanged.
        /// </summary>
        public void SetSortDirectionSilently(ListSortDirection sortDirection)
        {
            // PropertyChanged is still raised so the bound view refreshes; only
            // OnSortPreferenceChanged is skipped.
            updateSortDirection(sortDirection);
        }

        /// <summary>
        /// SortingInfo model can provide the initial, stored sorting settings for the control. In that case we need a
        /// silent update that does not raise OnSortPreferenceChanged.
        /// </summary>
        public void SetSortPropertyNameSilently(string sortPropertyName)
        {
            // Unlike the public setter, this leaves the sort direction as it is.
            updateSortPropertyName(sortPropertyName);
        }
        #endregion

        #region Silent update helper

        /// <summary>
        /// <returns>true if the update was successfull, false if the value was the same as the new one, and change is useless</returns>
        /// </summary>
        private bool updateSortDirection(ListSortDirection value)
        {
            // A false return is what lets the public setters skip OnSortPreferenceChanged for a
            // repeated value.
            if (sortDirection == value) return false;

            sortDirection = value;
            RaisePropertyChanged("SortDirection");
            return true;
        }
        
        /// <summary>
        /// <returns>true if the update was successfull, false if the value was the same as the new one, and change is useless</returns>
        /// </summary>
        private bool updateSortPropertyName(string value)
        {
            if (sortPropertyName == value) return false;

            sortPropertyName = value;
            RaisePropertyChanged("SortPropertyName");
            return true;
        }
        #endregion

        #region Implement INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Setters may omit the name, and CallerMemberName then supplies the calling member's name.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
