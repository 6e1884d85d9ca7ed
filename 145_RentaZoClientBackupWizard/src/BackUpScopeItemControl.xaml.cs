/*
 * Defines one backup-scope entry in the wizard as a user control. Its item count, whether it has
 * items, its three-state backup flag, title, placeholder text and details command are dependency
 * properties, so XAML can bind to them. The constructor first builds the visual tree. Outside the
 * designer it then passes the control to the shared localizer, which sets its texts from this
 * assembly.
 */
using GalaSoft.MvvmLight.Command;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using RentaZo.Controls;

namespace RentaZo.ClientBackup.Wizard
{
    /// <summary>
    /// Interaction logic for BackUpScopeItemControl.xaml
    /// </summary>
    internal partial class BackUpScopeItemControl : UserControl
    {
        /// <summary>
        /// Registered without metadata, like every property here, so each defaults to its type's
        /// default: 0, false, null for the nullable flag, and null for the strings and the command.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsCountProperty
            = DependencyProperty.Register(nameof(SelectedItemsCount), typeof(int), typeof(BackUpScopeItemControl));
        public static readonly DependencyProperty HasItemsProperty
            = DependencyProperty.Register(nameof(HasItems), typeof(bool), typeof(BackUpScopeItemControl));
        /// <summary>
        /// A nullable bool, so the flag can be true, false or null; it starts as null.
        /// </summary>
        public static readonly DependencyProperty BackUpProperty
                 = DependencyProperty.Register(nameof(BackUp), typeof(bool?), typeof(BackUpScopeItemControl));
        public static readonly DependencyProperty TitleProperty
            = DependencyProperty.Register(nameof(Title), typeof(string), typeof(BackUpScopeItemControl));
        public static readonly DependencyProperty PlaceHolderProperty
            = DependencyProperty.Register(nameof(PlaceHolder), typeof(string), typeof(BackUpScopeItemControl));
        public static readonly DependencyProperty DetailsCommandProperty
            = DependencyProperty.Register(nameof(DetailsCommand), typeof(RelayCommand), typeof(BackUpScopeItemControl));

        public BackUpScopeItemControl()
        {
            // Runs first so the elements defined in XAML exist before the localizer sets their
            // texts.
            InitializeComponent();
            // Skipped at design time, so localization runs only in the running application.
            if (!WPFDesignHelper.IsDesigning())
            {
                ControlLocalizer.Instance.SetAllWPFTexts(
                    Assembly.GetExecutingAssembly(),
                    this
                );
            }
        }

        /// <summary>
        /// These wrappers only forward to GetValue and SetValue; bindings and styles bypass them,
        /// so extra logic here would not run for bound values.
        /// </summary>
        public int SelectedItemsCount
        {
            get => (int)GetValue(SelectedItemsCountProperty);
            set => SetValue(SelectedItemsCountProperty, value);
        }

        public bool HasItems
        {
            get => (bool)GetValue(HasItemsProperty);
            set => SetValue(HasItemsProperty, value);
        }

        public bool? BackUp
        {
            get => (bool?)GetValue(BackUpProperty);
            set => SetValue(BackUpProperty, value);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string PlaceHolder
        {
            get => (string)GetValue(PlaceHolderProperty);
            set => SetValue(PlaceHolderProperty, value);
        }

        public RelayCommand DetailsCommand
        {
            get => (RelayCommand)GetValue(DetailsCommandProperty);
            set => SetValue(DetailsCommandProperty, value);
        }
    }
}
