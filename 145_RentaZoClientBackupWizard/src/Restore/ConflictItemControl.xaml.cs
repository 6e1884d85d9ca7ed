/*
 * Shows one restore conflict as a choice between the backup copy and the existing RentaZo copy,
 * and keeps the Selection dependency property and the two radio buttons in step in both
 * directions. Checking a radio button, either directly or by clicking its area through the mouse
 * handlers, sets Selection. A change to Selection, such as one from a binding, flows back through
 * SelectionChanged into the radio buttons. The two item properties and OmitDate only hold data for
 * the XAML to show.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RentaZo.Controls;

namespace RentaZo.ClientBackup.Wizard.Restore
{
	internal partial class ConflictItemControl : UserControl
	{
		internal static readonly DependencyProperty OmitDateProperty = DependencyProperty.Register("OmitDate", typeof(bool), typeof(ConflictItemControl), new PropertyMetadata(false));

		internal static readonly DependencyProperty BackUpFileItemProperty = DependencyProperty.Register("BackUpFileItem", typeof(ConflictingItem), typeof(ConflictItemControl));

		internal static readonly DependencyProperty RentazoItemProperty = DependencyProperty.Register("RentazoItem", typeof(ConflictingItem), typeof(ConflictItemControl));

		/// <summary>
		/// Selection starts at NotSet, so neither radio button is checked until a choice is made or
		/// bound in.
		/// </summary>
		internal static readonly DependencyProperty SelectionProperty = DependencyProperty.Register("Selection", typeof(ConflictingItemSelection), typeof(ConflictItemControl), new PropertyMetadata(ConflictingItemSelection.NotSet, SelectionChanged));

		internal bool OmitDate
		{
			get
			{
				return (bool)GetValue(OmitDateProperty);
			}
			set
			{
				SetValue(OmitDateProperty, value);
			}
		}

		internal ConflictingItem BackUpFileItem
		{
			get
			{
				return (ConflictingItem)GetValue(BackUpFileItemProperty);
			}
			set
			{
				SetValue(BackUpFileItemProperty, value);
			}
		}

		internal ConflictingItem RentazoItem
		{
			get
			{
				return (ConflictingItem)GetValue(RentazoItemProperty);
			}
			set
			{
				SetValue(RentazoItemProperty, value);
			}
		}

        private static void SelectionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as ConflictItemControl;
            ctrl.Selection = (ConflictingItemSelection)e.NewValue;
            // Re-checking a button that is already checked raises no new Checked event, so this
            // sync does not loop back through the handlers.
            if (ctrl.Selection == ConflictingItemSelection.BackUpFile)
            {
                ctrl.rbBackup.IsChecked = true;
            }
            else if (ctrl.Selection == ConflictingItemSelection.RentaZo)
            {
                ctrl.rbRentazo.IsChecked = true;
            }
            else
            {
                // Any other value, NotSet included, clears both buttons.
                ctrl.rbBackup.IsChecked = false;
                ctrl.rbRentazo.IsChecked = false;
            }
        }

		internal ConflictingItemSelection Selection
		{
			get
			{
				return (ConflictingItemSelection)GetValue(SelectionProperty);
			}
			set
			{
				SetValue(SelectionProperty, value);
			}
		}

		public ConflictItemControl()
		{
			InitializeComponent();
			if (!WPFDesignHelper.IsDesigning())
			{
				ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);
			}
		}

		/// <summary>
		/// Each handler clears the other button itself, so the pair acts as a single choice without
		/// needing a shared group.
		/// </summary>
		private void rbBackup_Checked(object sender, RoutedEventArgs e)
		{
			rbRentazo.IsChecked = false;
			Selection = ConflictingItemSelection.BackUpFile;
		}

		private void rbRentazo_Checked(object sender, RoutedEventArgs e)
		{
			rbBackup.IsChecked = false;
			Selection = ConflictingItemSelection.RentaZo;
		}

		private void CheckBackup(object sender, MouseButtonEventArgs e)
		{
			rbBackup.IsChecked = true;
		}

		private void CheckRentaZo(object sender, MouseButtonEventArgs e)
		{
			rbRentazo.IsChecked = true;
		}
	}
}
