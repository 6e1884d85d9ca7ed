/*
 * Manages keyboard focus in the by-roles logging window. On load it focuses the hours box of the
 * first enabled RoleInput in InputStackPanel, and Up or Down on a RoleInput moves focus to the
 * previous or next enabled one. Each time, the list is rebuilt from the panel's children, so the
 * navigation order follows the panel order and the current IsEnabled state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RentaZo.Translation.LTTimeLogging.Common;
using RentaZo.Translation.LTTimeLogging.Common.Controls;
using RentaZo.Translation.LTTimeLogging.Common.Helpers;
using RentaZo.Utils.Gui;

namespace RentaZo.Translation.LTTimeLogging.ByRoles
{
	[NonLocalized]
	public partial class ByRolesLoggingView : LoggingWindow<ByRolesLoggingViewModel>
	{
		public ByRolesLoggingView()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Keys other than Up and Down, and senders that are not RoleInput, are ignored and left
		/// unhandled. The move stops at either end: Up on the first enabled input, or Down on the
		/// last, keeps focusIndex equal to index. Focus then returns to the same hours box, and the
		/// key is still marked handled.
		/// </summary>
		private void NavigateRoleInputs(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Up && e.Key != Key.Down) { return; }

			var control = sender as RoleInput;
			if (control != null)
			{
				if (control.IsEnabled)
				{
					var enabledControls = GetInputControls().Where(it => it.IsEnabled).ToList();

					var index = enabledControls.IndexOf(control);
					int focusIndex = index;

					if ((e.Key == Key.Up) && (index -1 >= 0)) { focusIndex--; }
					if ((e.Key == Key.Down) && (index +1 < enabledControls.Count)) { focusIndex++; }
				
					SetFocusOnTextBox(enabledControls[focusIndex]);
						
					e.Handled = true;
				}
				else { throw new System.InvalidOperationException("A disabled RoleInput should not be selected"); }
			}
		}

		private void SetFocusOnTextBox(RoleInput inputControl)
		{
			var timeInput = inputControl.FindVisualChild<TimeInput>();
			TextBox hoursTextBox = timeInput.HoursInput;
			hoursTextBox.Focus();
		}
		
		private List<RoleInput> GetInputControls()
		{
			return InputStackPanel.Children.OfType<RoleInput>().ToList();
		}

		private void InitializeGUIElements(object sender, RoutedEventArgs e)
		{
			var enabledControls = GetInputControls().Where(it => it.IsEnabled).ToList();

			// First throws if no RoleInput is enabled, so at least one role must be enabled when
			// the window loads.
			SetFocusOnTextBox(enabledControls.First());
		}
	}
}
