using System.Windows;
using System.Windows.Media;

namespace RentaZo.Controls.WPF.Common
{
    /// <summary>
    /// Contains extension methods for certain types.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Finds a Child of a given item in the visual tree. 
        /// </summary>
        /// <param name="parent">A direct parent of the queried item.</param>
        /// <param name="childName">x:Name or Name of child. </param>
        /// <typeparam name="T">The type of the queried item.</typeparam>
        /// <returns>
        /// The first parent item that matches the submitted type parameter. 
        /// If not matching item can be found, 
        /// a null parent is being returned.
        /// </returns>
        public static T FindChild<T>(this DependencyObject parent, string childName)
           where T : DependencyObject
        {
            // Confirm parent and childName are valid. 
            if (parent == null) return null;

            // A child of type T whose name does not match is not searched below. Only children of
            // other types are descended into.
            T foundChild = null;

            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                // If the child is not of the request child type child
                T childType = child as T;
                if (childType == null)
                {
                    // recursively drill down the tree
                    foundChild = FindChild<T>(child, childName);

                    // If the child is found, break so we do not overwrite the found child. 
                    if (foundChild != null) break;
                }
                else if (!string.IsNullOrEmpty(childName))
                {
                    var frameworkElement = child as FrameworkElement;
                    // If the child's name is set for search
                    if (frameworkElement != null && frameworkElement.Name == childName)
                    {
                        // if the child's name is of the request name
                        foundChild = (T)child;
                        break;
                    }
                }
                else
                {
                    // child element found.
                    foundChild = (T)child;
                    break;
                }
            }

            return foundChild;
        }

        /// <summary>
        /// Depth-first, each child checked before its descendants. Returns the first T found, or
        /// null.
        /// </summary>
        public static T FindVisualChild<T>(this DependencyObject depObj) where T : DependencyObject
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);
                if (child != null && child is T)
                {
                    return (T)child;
                }

                var childItem = FindVisualChild<T>(child);
                if (childItem != null) return childItem;
            }
            return null;
        }


        /// <summary>
        /// Starts at the parent, so depObj itself is never returned. At the root GetParent yields
        /// null, and the recursive call on null returns null.
        /// </summary>
        public static T FindVisualParent<T>(this DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null)
            {
                return null;
            }

            var parentDepObj = System.Windows.Media.VisualTreeHelper.GetParent(depObj);
            if (parentDepObj != null && parentDepObj is T)
            {
                return (T)parentDepObj;
            }

            return parentDepObj.FindVisualParent<T>();
        }
    }
}
