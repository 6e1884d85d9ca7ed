/*
 * Holds one category entry for the selector. It has a fixed category, name and description, plus
 * selected and visible flags that raise change notification when set. Two commands forward to
 * callbacks supplied by the owner, and the click command passes the item itself back.
 */
using System;
using GalaSoft.MvvmLight.Command;
using System.Windows;
using RentaZo.Common;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Controls.WPF.CategorySelector
{
    public class MainCatsItemViewModel : ViewModelBase
    {
        #region Private class variables
        bool isSelected;
        bool isVisible;
        /// <summary>
        /// The owner's selection method. The item never changes its own selection when clicked.
        /// </summary>
        private MainCatSelectorViewModel.CategoryClickedDelegate categoryClicked;
        private Action helpClicked;
        #endregion
        #region Public properties
        public RelayCommand ClickCommand { get; private set; }
        public RelayCommand HelpCommand { get; private set; }
        #endregion

        #region Constructors
        public MainCatsItemViewModel(
                MainCatSelectorCategories category,
                string name,
                string description,
                bool isSelected,
                MainCatSelectorViewModel.CategoryClickedDelegate categoryClicked,
                Action helpClicked
            )
        {
            this.Category = category;
            this.Name = name;
            this.Description = description;
            // Fields are written directly, so building an item raises no notifications. Every item
            // starts visible.
            this.isSelected = isSelected;
            this.isVisible = true;
            this.categoryClicked = categoryClicked;
            this.helpClicked = helpClicked;

            // Click is enabled only while the item is not selected.
            ClickCommand = new RelayCommand(
                    clickCommandExecute,
                    clickCommandCanExecute
                );
            HelpCommand = new RelayCommand(
                    helpCommandExecute,
                    () => true
                );
        }
        #endregion

        #region Public properties
        public MainCatSelectorCategories Category { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // Notification is raised on every set, even when the value is unchanged.
                this.isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                this.isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }
        #endregion

        #region Click dealer methods
        private void clickCommandExecute()
        {
            // Hands this item back to the owner, which clears the old selection and sets this one.
            this.categoryClicked(this);
        }

        private bool clickCommandCanExecute()
        {
            return !isSelected;
        }

        private void helpCommandExecute()
        {
            // The same help action is shared by every item, so it carries no category.
            helpClicked();
        }
        #endregion
    }

}
