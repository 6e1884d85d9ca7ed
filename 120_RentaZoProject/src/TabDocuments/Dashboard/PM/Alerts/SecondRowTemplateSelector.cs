/*
 * Picks the WPF template for a second row: ItemsAndDetailsViewModel items get
 * ItemsAndDetailsTemplate, and all other items get DefaultTemplate.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Project.TabDocuments.Dashboard.PM.Alerts
{
    public class SecondRowTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DefaultTemplate { get; set; }
        public DataTemplate ItemsAndDetailsTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item throws rather than falling back to DefaultTemplate.
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            // The is check also matches subclasses of ItemsAndDetailsViewModel.
            if (item is ItemsAndDetailsViewModel)
            {
                return ItemsAndDetailsTemplate;
            }

            return DefaultTemplate;
        }
    }
}
