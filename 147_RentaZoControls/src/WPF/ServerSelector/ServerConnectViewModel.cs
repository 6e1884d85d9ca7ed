using GalaSoft.MvvmLight.Command;
using RentaZo.Controls.WPF.Common;
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Drawing;
using Bridarix.Utils;

namespace RentaZo.Controls.WPF.ServerSelector
{
    /// <summary>
    /// Backs the server picker: the editable combo text binds to ServerAddress and DropdownItems
    /// holds the history list.
    /// </summary>
    public class ServerConnectViewModel : ViewModelBase
    {
        private String serverAddress;
        private String dropdownText;
        private SolidColorBrush textColor;

        private RelayCommand selectServerCommand;

        public ObservableCollection<String> DropdownItems { get; set;}

        public ServerConnectViewModel()
        {
            // Sets the text brush through TextColor, which raises the change for the bound
            // Foreground.
            this.setBackgroundColor(ServerSelectorLoginHelper.Colors.Normal);
            this.DropdownItems = new ObservableCollection<String>();
        }

        /// <summary>A server was picked in the selector (ServerAddress set to another one; 120's dashboard functions view model lists its projects then); returns whether it was taken.</summary>
        public event Func<string, bool> ServerSelected;

        public String ServerAddress
        {
            get
            {
                return this.serverAddress;
            }

            set
            {
                // The designer binds with a null data context, so two-way binding would push ""
                // here; designer writes are ignored to keep the value.
                if (DesignHelper.IsDesigning())
                {
                    // Ez kell, mert az osszes combobox a data contexthez lesz kotve,
                    // ami a design modban null. Ilyenkor viszont a ketiranyú kotes
                    // miatt mindig csak "" lenne a serverAddress.
                    return;
                }

                // No change notification is raised, so code-side writes do not refresh the combo
                // text.
                bool changed = this.serverAddress != value;
                this.serverAddress = value;
                // A picked server is told to the listener (120's dashboard functions view model).
                if (changed && !string.IsNullOrEmpty(value))
                    this.ServerSelected?.Invoke(value);
            }
        }

        public String DropdownText
        {
            get
            {
                return this.dropdownText;
            }

            set
            {
                this.dropdownText = value;
                this.RaisePropertyChanged("DropdownText");
            }
        }

        public SolidColorBrush TextColor
        {
            get
            {
                return this.textColor;
            }
            set
            {
                this.textColor = value;
                this.RaisePropertyChanged("TextColor");
            }
        }

        private bool isVisible = true;

        /// <summary>Whether the picker is shown; ServerSelectorWpfLogic.IsVisible sets it.</summary>
        public bool IsVisible
        {
            get { return this.isVisible; }
            set
            {
                this.isVisible = value;
                this.RaisePropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// Converts a System.Drawing colour to a WPF brush channel by channel, keeping alpha;
        /// despite the name it sets the text colour.
        /// </summary>
        private void setBackgroundColor(System.Drawing.Color color)
        {
            this.TextColor = new SolidColorBrush(System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B));
        }

        /// <summary>
        /// SelectServerCommand must be assigned from outside before this is called, or it throws on
        /// null.
        /// </summary>
        public void SelectServer()
        {
            if (this.SelectServerCommand.CanExecute(null))
            {
                this.SelectServerCommand.Execute(null);
            }
        }

        public RelayCommand SelectServerCommand
        {
            get
            {
                return this.selectServerCommand;
            }

            set
            {
                this.selectServerCommand = value;
            }
        }
    }
}
