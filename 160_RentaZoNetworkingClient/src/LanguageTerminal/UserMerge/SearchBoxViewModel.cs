/*
 * Holds the text of a search box and announces each change to it through FilterChanged. Key events
 * from the view reach onKeyDown through KeyDownCommand, and Escape clears the filter there. The
 * view model listens to its own PropertyChanged and forwards Filter changes with the new value.
 */
using GalaSoft.MvvmLight.Command;
using RentaZo.Common;
using RentaZo.Controls.WPF.Common;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;

namespace RentaZo.Networking.Client.LanguageTerminal.UserMerge
{
    public class SearchBoxViewModel : ViewModelBase
    {
        /// <summary>
        /// The delegate to handle filter changes
        /// </summary>
        /// <param name="filter">Current filter.</param>
        public delegate void FilterChangedHandler(string filter);

        /// <summary>
        /// Occurs when filter changes.
        /// </summary>
        public event FilterChangedHandler FilterChanged;

        #region Properties

        private string filter = default(string);
        public string Filter
        {
            get { return filter; }
            set { Set(() => Filter, ref filter, value); }
        }

        public string WatermarkText
        {
            // Looked up from resources on every read, not cached.
            get { return RentaZoResourceManager.Instance.GetTrickyString("UserMerge.SearchBox.WatermarkText"); }
        }

        #endregion

        #region Commands

        public RelayCommand<KeyEventArgs> KeyDownCommand { get; private set; }

        #endregion

        public SearchBoxViewModel()
        {
            this.KeyDownCommand = new RelayCommand<KeyEventArgs>(this.onKeyDown);
            this.PropertyChanged += this.onPropertyChanged;
        }

        #region Handling events

        private void onKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Clears to null rather than an empty string, so FilterChanged subscribers receive
                // null.
                this.Filter = null;
            }
        }

        private void onPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only Filter changes are forwarded, and only when something has subscribed.
            if (e.PropertyName.Equals("Filter") && this.FilterChanged != null)
            {
                this.FilterChanged(this.Filter);
            }
        }

        #endregion
    }
}
