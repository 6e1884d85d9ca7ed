/*
 * Attached properties that switch proportional column resizing on a HierarchicalListView. Setting
 * Enabled or ScrollBarEnabled fetches the list view's ListViewResizeBehavior, creating and storing
 * one on first use, and copies the new value into it. The callbacks act only on a
 * HierarchicalListView; on any other element they write an error to standard error and change
 * nothing.
 */
using System;
using System.Windows;

namespace RentaZo.Controls.WPF
{
    public class HierarchicalListViewResizeBehaviour
    {
        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.RegisterAttached(
                "Enabled",
                typeof (bool),
                typeof (HierarchicalListViewResizeBehaviour),
                new PropertyMetadata(onSetEnabledCallback));

        /// <summary>
        /// Defaults to true; the callback, and with it the copy into the behavior, runs only when
        /// the value changes.
        /// </summary>
        public static readonly DependencyProperty ScrollBarEnabledProperty =
            DependencyProperty.RegisterAttached(
                "ScrollBarEnabled",
                typeof(bool),
                typeof(HierarchicalListViewResizeBehaviour),
                new PropertyMetadata(true, onSetScrollBarEnabledCallback));


        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        /// <summary>
        /// The behavior is created lazily here, so an element that never changes Enabled or
        /// ScrollBarEnabled gets no ListViewResizeBehavior.
        /// </summary>
        private static void onSetEnabledCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            HierarchicalListView listView = dependencyObject as HierarchicalListView;
            if (listView != null)
            {
                ListViewResizeBehavior behavior = getOrCreateBehavior(listView);
                behavior.Enabled = (bool) e.NewValue;
            }
            else
            {
                Console.Error.WriteLine("Error: Expected type HierarchicalListView but found " + dependencyObject.GetType().Name);
            }
        }

        public static bool GetScrollBarEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(ScrollBarEnabledProperty);
        }

        public static void SetScrollBarEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(ScrollBarEnabledProperty, value);
        }

        private static void onSetScrollBarEnabledCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            HierarchicalListView listView = dependencyObject as HierarchicalListView;
            if (listView != null)
            {
                ListViewResizeBehavior behavior = getOrCreateBehavior(listView);
                behavior.ScrollBarEnabled = (bool)e.NewValue;
            }
            else
            {
                Console.Error.WriteLine("Error: Expected type HierarchicalListView but found " + dependencyObject.GetType().Name);
            }
        }

        /// <summary>
        /// Returns a non-null ResizeBehaviour as is; otherwise it creates a behavior bound to the
        /// element, stores it in ListViewResizeBehaviorProperty and returns it.
        /// </summary>
        private static ListViewResizeBehavior getOrCreateBehavior(HierarchicalListView element)
        {
            var behavior = element.ResizeBehaviour;
            if (behavior == null)
            {
                behavior = new ListViewResizeBehavior(element);
                element.SetValue(ListViewResizeBehaviorProperty, behavior);
            }
            return behavior;
        }

        /// <summary>
        /// Holds the behavior created by getOrCreateBehavior; with no metadata its default is null.
        /// </summary>
        public static readonly DependencyProperty ListViewResizeBehaviorProperty =
            DependencyProperty.RegisterAttached(
                "ListViewResizeBehaviorProperty",
                typeof(ListViewResizeBehavior),
                typeof(HierarchicalListViewResizeBehaviour),
                null
            );
    }
}
