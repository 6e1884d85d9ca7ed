/*
 * Extension helpers that remove or look up adorners attached to an element in a WPF AdornerLayer.
 * Each helper asks the layer for the element's adorners, and a null answer means the element has
 * none. RemoveAllRecursive walks down the element tree and calls RemoveAll at each level. Both
 * RemoveAll variants catch and discard exceptions, so they return without error when a removal
 * fails.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace RentaZo.Controls.WPF.Common
{
    public static class AdornerExtensions
    {
        /// <summary>
        /// Removes only adorners whose runtime type is T or derives from it. For example, with T =
        /// AdornerLabel, any other adorners on the same element stay in place.
        /// </summary>
        public static void RemoveAdorners<T>(this AdornerLayer adr, UIElement elem)
        {
            Adorner[] adrs = adr.GetAdorners(elem);
            if (adrs == null) return;
            for (int i = adrs.Length - 1; i >= 0; i--)
            {
                if (adrs[i] is T)
                {
                    adr.Remove(adrs[i]);
                }
            }
        }

        /// <summary>
        /// Returns true at the first adorner assignable to T, so the scan direction does not change
        /// the result.
        /// </summary>
        public static bool Contains<T>(this AdornerLayer adr, UIElement elem)
        {
            Adorner[] adrs = adr.GetAdorners(elem);
            if (adrs == null) return false;
            for (int i = adrs.Length - 1; i >= 0; i--)
            {
                if (adrs[i] is T)
                {
                    return true;
                }
            }
            return false;
        }

        public static void RemoveAll(this AdornerLayer adr, UIElement elem)
        {
            try
            {
                Adorner[] adrs = adr.GetAdorners(elem);
                if (adrs == null) return;
                foreach (Adorner ad in adrs)
                {
                    adr.Remove(ad);
                }
            }
            catch
            {
            }
        }

        public static void RemoveAllRecursive(this AdornerLayer adr, UIElement element)
        {
            try
            {
                // The delegate is first set to null so that the lambda can refer to itself for the
                // recursive call.
                Action<UIElement> recurse = null;
                recurse = elem =>
                {
                    adr.RemoveAll(elem);

                    // Only Panel children, a Decorator's child and UIElement content are followed.
                    // Elements of other kinds have their own adorners removed, but their
                    // descendants are not visited.
                    if (elem is Panel)
                    {
                        foreach (UIElement child in ((Panel)elem).Children)
                            recurse(child);
                    }
                    else if (elem is Decorator)
                    {
                        // A Decorator with no child passes null here. RemoveAll's catch absorbs
                        // any failure, and no branch matches null, so the walk stops on that path.
                        recurse(((Decorator)elem).Child);
                    }
                    else if (elem is ContentControl && ((ContentControl)elem).Content is UIElement)
                    {
                        recurse(((ContentControl)elem).Content as UIElement);
                    }
                };
                recurse(element);   
            }
            catch
            {
            }
            
        }
    }
}
