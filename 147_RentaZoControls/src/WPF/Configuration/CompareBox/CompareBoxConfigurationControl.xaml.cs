/*
 * Hosts a configuration panel whose view model is stored as the DataContext of dataGrid rather
 * than of the control itself. The background button, the foreground button and some text
 * decoration selection changes all raise one parameterless OnChange event, so a listener learns
 * that something changed but not what. The control's texts are localized after
 * InitializeComponent.
 */
using System.Windows.Controls;
using System.Windows;
using System.Reflection;
using RentaZo.Controls.WPF.Configuration.CompareBox;
using RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Controls.WPF.Configuration.CompareBox
{
    /// <summary>
    /// Interaction logic for CompareBoxConfigurationControl.xaml
    /// </summary>
    public partial class CompareBoxConfigurationControl : UserControl
    {
        public CompareBoxConfigurationControl()
        {
            InitializeComponent();
            // Runs after InitializeComponent so that the elements declared in XAML already exist
            // when their texts are set.
            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
        }

        public delegate void OnChangeDelegate();
        public event OnChangeDelegate OnChange;

        public CompareBoxConfigurationViewModel ViewModel
        {
            get
            {
                // Returns null when no DataContext is set, and throws InvalidCastException if the
                // DataContext holds any other type.
                return (CompareBoxConfigurationViewModel)dataGrid.DataContext;
            }
            set
            {
                dataGrid.DataContext = value;
            }
        }

        private void btnChangeBackground_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            OnChange?.Invoke();
        }

        private void btnChangeForeground_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            OnChange?.Invoke();
        }

        private void cmbTextDecorationStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // && binds tighter than ||, so this fires when both lists are empty or when exactly
            // one item replaces exactly one other; a first selection (one added, none removed)
            // does not fire.
            if (e.AddedItems.Count <= 0 && e.RemovedItems.Count <= 0 || e.AddedItems.Count == 1 && e.RemovedItems.Count == 1)
            {
                OnChange?.Invoke();
            }
        }
    }
}
