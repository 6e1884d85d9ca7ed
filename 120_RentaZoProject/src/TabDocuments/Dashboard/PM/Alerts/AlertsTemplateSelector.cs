/*
 * Picks the WPF data template for an alerts list item by its view model type: details items get
 * DetailsTemplate and summary items get SummaryItemTemplate.
 */
using System.Windows;
using System.Windows.Controls;

namespace RentaZo.Project.TabDocuments.Dashboard.PM.Alerts
{
    public class AlertsTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SummaryItemTemplate { get; set; }

        public DataTemplate DetailsTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item, like any unknown type, throws instead of falling back to a default
            // template.
            if (item == null)
            {
                throw new System.ArgumentNullException("item");
            }

            if (item is AlertsDetailsItemViewModel)
            {
                return DetailsTemplate;
            }
            else if (item is AlertsSummaryItemViewModel)
            {
                return SummaryItemTemplate;
            }
            else
            {
                throw new System.ArgumentException("Unknown view model", "item");
            }
        }
    }
}
