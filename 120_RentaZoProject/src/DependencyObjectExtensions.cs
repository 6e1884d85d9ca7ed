/*
 * Walks up from a WPF element to the nearest ancestor of a requested type, trying the logical
 * parent before the visual parent at each step.
 */
using System.Windows;
using System.Windows.Media;

namespace RentaZo.Project
{
    public static class DependencyObjectExtensions
    {
        public static T TryFindParent<T>(this DependencyObject child) where T : DependencyObject
        {
            var parentObject = GetParentObject(child);

            if (parentObject == null) return null;

            var parent = parentObject as T;
            if (parent != null)
            {
                return parent;
            }

            // Recurses one level at a time and returns null once no parent is found.
            return parentObject.TryFindParent<T>();
        }

        public static DependencyObject GetParentObject(this DependencyObject child)
        {
            if (child == null) return null;

            // Content elements are not visuals, so this branch returns without reaching
            // VisualTreeHelper.
            if (child is ContentElement)
            {
                var parent = ContentOperations.GetParent((ContentElement)child);
                if (parent != null)
                {
                    return parent;
                }

                var contentElement = child as FrameworkContentElement;
                return contentElement?.Parent;
            }

            var frameworkElement = child as FrameworkElement;
            if (frameworkElement != null)
            {
                var parent = frameworkElement.Parent;
                if (parent != null)
                {
                    return parent;
                }
            }

            return VisualTreeHelper.GetParent(child);
        }
    }
}
