/*
 * Code-behind for the quick find panel. It localizes its texts, sets location keys on the find box
 * and links the replace box as its sibling, opens the match-type menu under its button, and keeps
 * two key bindings in step with the user's Find and Replace shortcuts. The shortcut that opens the
 * advanced view is whichever of Find or Replace matches the current replace mode in
 * FindReplaceModel.Instance, and the other one toggles replace; both are recomputed in the load
 * and visibility-change handlers.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using RentaZo.ApplicationFramework;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.CommonControls.RegexAssistant;
using RentaZo.Common;
using RentaZo.Controls.FindReplace.Model;
using RentaZo.Controls.WPF.Common;
using RentaZo.CoreStructures;

namespace RentaZo.Controls.FindReplace
{
    /// <summary>
    /// A control used in quick find and replace window.
    /// </summary>
    public partial class QuickFindControl : FindReplaceViewBase
    {
        public QuickFindControl()
        {
            InitializeComponent();
            ControlLocalizer.Instance.SetAllWPFTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
            // Runs on every Loaded event, so the keys are applied again each time the control
            // rejoins the visual tree.
            Loaded += (sender, e) =>
                {
                    FindWhatComboBox.LocationKey = "RegexSupportedField.QuickFind.Find";
                    FindWhatComboBox.SetReplaceSibling(ReplaceWithComboBox, "RegexSupportedField.QuickFind.FindReplace");
                };
        }

        public void SetFocusOnFindBox(object sender, RoutedEventArgs e)
        {
            MoveFocus(new TraversalRequest(FocusNavigationDirection.Last)); // This looks like a dirty trick but works
            FindWhatComboBox.Focus();
        }

        /// <summary>
        /// Pushes the combo box text into its binding source as soon as keyboard focus changes,
        /// rather than waiting for the binding's own trigger; without a binding it does nothing.
        /// </summary>
        void UpdateFindText(object sender, KeyboardFocusChangedEventArgs e)
        {
            var textBinding = FindWhatComboBox.GetBindingExpression(System.Windows.Controls.ComboBox.TextProperty);

            if (textBinding != null)
            {
                textBinding.UpdateSource();
            }
        }

        void MatchTypeComboBox_OnClick(object sender, RoutedEventArgs e)
        {
            openMatchTypesDropDown();
        }

        void MatchTypeComboBox_OnMouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            openMatchTypesDropDown();
        }

        /// <summary>
        /// With RelativePoint placement and offsets (0, ActualHeight), the menu's top-left corner
        /// sits at the button's bottom-left corner, so left and right clicks both open it in the
        /// same spot.
        /// </summary>
        void openMatchTypesDropDown()
        {
            MatchTypeComboBox.ContextMenu.PlacementTarget = MatchTypeComboBox;
            MatchTypeComboBox.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.RelativePoint;
            MatchTypeComboBox.ContextMenu.HorizontalOffset = 0;
            MatchTypeComboBox.ContextMenu.VerticalOffset = MatchTypeComboBox.ActualHeight;
            MatchTypeComboBox.ContextMenu.IsOpen = true;
        }

        private void QuickFindControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            refreshShortcuts();
        }

        private void replaceItems_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            refreshShortcuts();
        }

        private void refreshShortcuts()
        {
            ShortcutKey findShortcut = getFindShortcut();
            ShortcutKey replaceShortcut = getReplaceShortcut();

            // Example with the fallback keys: when replace is enabled the advanced view takes
            // Ctrl+H and the toggle takes Ctrl+F; when it is disabled the two are swapped.
            ShortcutKey advancedViewShortcut = FindReplaceModel.Instance.ReplaceEnabled ? replaceShortcut : findShortcut;
            ShortcutKey toggleReplaceEnabledShortCut = FindReplaceModel.Instance.ReplaceEnabled ? findShortcut : replaceShortcut;

            setShortcut(AdvancedViewShortcut, advancedViewShortcut);

            // If both shortcuts resolve to the same keys, only the advanced-view binding is
            // updated and the toggle binding keeps whatever keys it had before.
            if (advancedViewShortcut.CombinedKeys != toggleReplaceEnabledShortCut.CombinedKeys)
            {
                setShortcut(ToggleReplaceEnabledShortcut, toggleReplaceEnabledShortCut);
            }
        }

        private ShortcutKey getFindShortcut()
        {
            ShortcutKey result = RentaZo.ApplicationFramework.CommandManager.Instance.CommandShortcutManager.GetShortcutForCommand(AppCommands.Find);
            // A command with no assigned shortcut reports Keys.None, and then Ctrl+F is used
            // instead; getReplaceShortcut falls back to Ctrl+H the same way.
            if (result.Key == Keys.None)
            {
                result = new ShortcutKey(Keys.F, Keys.Control);
            }
            return result;
        }

        private ShortcutKey getReplaceShortcut()
        {
            ShortcutKey result = RentaZo.ApplicationFramework.CommandManager.Instance.CommandShortcutManager.GetShortcutForCommand(AppCommands.Replace);
            if (result.Key == Keys.None)
            {
                result = new ShortcutKey(Keys.H, Keys.Control);
            }
            return result;
        }

        private void setShortcut(KeyBinding binding, ShortcutKey shortcut)
        {
            // Converts the application's key and modifier values to WPF's, because KeyBinding
            // accepts only WPF types.
            binding.Modifiers = WpfKeyConverter.ToWpfModifers(shortcut.Modifiers);
            binding.Key = WpfKeyConverter.ToWPFKey(shortcut.Key);
        }
    }
}
