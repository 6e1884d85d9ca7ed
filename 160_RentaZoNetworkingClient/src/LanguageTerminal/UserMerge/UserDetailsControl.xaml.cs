/*
 * Shows a user's full name, e-mail and user name, with a bindable switch for each field that makes
 * it bold. Each of the three bool dependency properties defaults to false and shares one static
 * change callback. That callback passes the property's registered name to the instance method,
 * which sets the FontWeight of the matching field.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using RentaZo.Utils.Gui;

namespace RentaZo.Networking.Client.LanguageTerminal.UserMerge
{
    [NonLocalized]
    public partial class UserDetailsControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The registered name must equal the string compared in OnPropertyChanged, or changes to
        /// it would not reach the field.
        /// </summary>
        public static readonly DependencyProperty IsFullNameBoldProperty =
            DependencyProperty.Register("IsFullNameBold", typeof(bool), typeof(UserDetailsControl),
            new FrameworkPropertyMetadata(false, OnDependencyPropertyChanged ));

        public bool IsFullNameBold
        {
            get { return (bool)this.GetValue(IsFullNameBoldProperty); }
            set { this.SetValue(IsFullNameBoldProperty, value); }
        }

        public static readonly DependencyProperty IsEmailBoldProperty =
            DependencyProperty.Register("IsEmailBold", typeof(bool), typeof(UserDetailsControl),
            new FrameworkPropertyMetadata(false, OnDependencyPropertyChanged ));

        public bool IsEmailBold
        {
            get { return (bool)this.GetValue(IsEmailBoldProperty); }
            set { this.SetValue(IsEmailBoldProperty, value); }
        }

        public static readonly DependencyProperty IsUsernameBoldProperty =
            DependencyProperty.Register("IsUsernameBold", typeof(bool), typeof(UserDetailsControl),
            new FrameworkPropertyMetadata(false, OnDependencyPropertyChanged));

        public bool IsUsernameBold
        {
            get { return (bool)this.GetValue(IsUsernameBoldProperty); }
            set { this.SetValue(IsUsernameBoldProperty, value); }
        }

        private static void OnDependencyPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static and shared, so it recovers the instance from sender.
            UserDetailsControl control = sender as UserDetailsControl;
            if (control != null)
            {
                control.OnPropertyChanged(control, new PropertyChangedEventArgs(e.Property.Name));
            }
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Example: setting IsEmailBold to true arrives here as "IsEmailBold" and makes
            // EmailField bold, and setting it back to false restores Normal. The callback fires
            // only on a change, so each field keeps its XAML weight until its property is first
            // set to true.
            if (e.PropertyName.Equals("IsFullNameBold"))
            {
                this.FullNameField.FontWeight = this.IsFullNameBold ? FontWeights.Bold : FontWeights.Normal;
            }
            else if (e.PropertyName.Equals("IsEmailBold"))
            {
                this.EmailField.FontWeight = this.IsEmailBold ? FontWeights.Bold : FontWeights.Normal;
            }
            else if (e.PropertyName.Equals("IsUsernameBold"))
            {
                this.UsernameField.FontWeight = this.IsUsernameBold ? FontWeights.Bold : FontWeights.Normal;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public UserDetailsControl()
        {
            this.InitializeComponent();
        }
    }
}
