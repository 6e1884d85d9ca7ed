/*
 * Selection change callback that passes the resource id, the language and a selected flag. The
 * modes allow any number of selections, at most one, or exactly one.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Controls.WPF.ProjectTemplate
{
    public delegate void ResourceSelectorSelectionChangedEventHandler(Guid resourceId,string lang, bool isSelected);

    public enum ResourceSelectorSelectionMode
    {
        ZeroOrMore = 0,
        ZeroOrOne =1,
        ExactlyOne = 2
    }
}
