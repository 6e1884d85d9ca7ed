using System.Reflection;
using System.Windows;
using RentaZo.Controls;

namespace RentaZo.CommonControls
{
    /// <summary>
    /// Sets the texts of a WPF element from an assembly's string table through ControlLocalizer
    /// (in no part of the first commit; written from its callers).
    /// </summary>
    public static class ControlLocalizerExtensions
    {
        public static void SetAllWPFTexts(this FrameworkElement element, Assembly assembly)
        {
            ControlLocalizer.Instance.SetAllWPFTexts(assembly, element);
        }
    }
}
