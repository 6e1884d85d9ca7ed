/*
 * Attaches quick-find logic to ListBoxes through the IsEnabled attached property: setting it true
 * creates one ListBoxQuickFindLogic per ListBox and stores it in a static map, and setting it
 * false calls Cleanup on that logic and drops it. Suspend, Resume and IsSuspended look the logic
 * up in the same map and forward to it, doing nothing or returning false for a list that isn't
 * registered.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Controls.WPF.Common
{
    /// <summary>
    /// Provides a quick find feature for ListBoxes.
    /// </summary>
    /// <remarks>
    /// 
    /// This is an example of the code that installs this feature: 
    /// 
    ///   <ListBox local:ListBoxQuickFind.IsEnabled="True" 
    ///            local:ListBoxQuickFind.Path="Color" /> 
    ///   
    /// IsEnabled enables the behavior. 
    /// Path tells the quick find code which property will be searched against.
    /// </remarks>
    public static class ListBoxQuickFind
    {
        /// <summary>
        /// Static registry shared by all lists; an entry stays, and keeps its ListBox referenced,
        /// until IsEnabled is set back to false.
        /// </summary>
        private static Dictionary<ListBox, ListBoxQuickFindLogic> quickFinders = new Dictionary<ListBox, ListBoxQuickFindLogic>();

        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(ListBoxQuickFind),
            new FrameworkPropertyMetadata(false, onIsEnabledChanged));

        public static bool GetIsEnabled(DependencyObject depObj)
        {
            return (bool)depObj.GetValue(IsEnabledProperty);
        }

        public static void SetIsEnabled(DependencyObject depObj, bool value)
        {
            depObj.SetValue(IsEnabledProperty, value);
        }

        private static void onIsEnabledChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs eventArgs)
        {
            ListBox listBox = depObj as ListBox;
            if (listBox != null)
            {
                if ((bool)eventArgs.NewValue)
                {
                    register(listBox);
                }
                else
                {
                    remove(listBox);
                }
            }
        }



        /// <summary>
        /// Takes a ListView, which derives from ListBox, so it finds the entry made for that same
        /// control; returns false when the control is not registered.
        /// </summary>
        public static bool IsSuspended(ListView listBox)
        {
            return quickFinders.TryGetValue(listBox, out ListBoxQuickFindLogic logic) && logic.IsSuspended;
        }

        public static void Resume(ListView listBox)
        {
            if (quickFinders.TryGetValue(listBox, out ListBoxQuickFindLogic logic))
            {
                logic.Resume();
            }
        }

        public static void Suspend(ListView listBox)
        {
            if (quickFinders.TryGetValue(listBox, out ListBoxQuickFindLogic logic))
            {
                logic.Suspend();
            }
        }



        private static void remove(ListBox listBox)
        {
            ListBoxQuickFindLogic logic;
            if (quickFinders.TryGetValue(listBox, out logic))
            {
                logic.Cleanup();
                quickFinders.Remove(listBox);
            }
        }

        private static void register(ListBox listBox)
        {
            // Reads the design-mode default value, which is true inside the designer, so no logic
            // is created there.
            if ((bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
                return;

            // Guards against a second entry for the same list, where Dictionary.Add would throw.
            if (!quickFinders.ContainsKey(listBox))
            {
                quickFinders.Add(listBox, new ListBoxQuickFindLogic(listBox));
            }
        }
    }
}
