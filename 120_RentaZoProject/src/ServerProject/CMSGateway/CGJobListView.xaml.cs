/*
 * Code-behind for the job list: after loading the XAML it localizes texts, gives the "Name" column
 * a tree cell template, and keeps the name filter box as wide as that column's header plus five.
 * Filter requests are forwarded to the view model in DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Linq;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.WPF;
using System.Windows.Data;
using System.Reflection;

namespace RentaZo.Project.ServerProject.CMSGateway
{
    public partial class CGJobListView : UserControl
    {
        public CGJobListView()
        {
            InitializeComponent();

            // In the designer the constructor stops here, so the localization and column lookup
            // below run only at runtime.
            if (WPFDesignHelper.IsDesigning())
            {
                return;
            }

            ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);

            // Single throws unless exactly one column has the ColumnId "Name".
            var firstColumn = ((GridView)hlvJobList.View).Columns
                                          .Cast<HierarchicalListViewColumn>()
                                          .Single(column => column.ColumnId == "Name");
            firstColumn.CellTemplate = (DataTemplate)Resources["CGTreeColumnDataTemplate"];

            var headerColumn = (GridViewColumnHeader)firstColumn.Header;

            // The one-way binding updates whenever the header's ActualWidth changes, so resizing
            // the column resizes the filter box; a 120-wide header gives a 125-wide box.
            BindingOperations.SetBinding(ItemNameFilter, WidthProperty, new Binding
            {
                Source = headerColumn,
                Path = new PropertyPath("ActualWidth"),
                Mode = BindingMode.OneWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Converter = new TextBoxSizeConverter(),
            });

            headerColumn.HorizontalContentAlignment = HorizontalAlignment.Left;
        }

        /// <summary>
        /// Requires DataContext to be a CGJobListViewModel; otherwise the as-cast yields null and
        /// the call throws.
        /// </summary>
        public void SetFilter(string name, string idText)
        {
            (DataContext as CGJobListViewModel).SetFilter(name, idText);
        }
    }

   
    class TextBoxSizeConverter : IValueConverter
    {

        public object Convert(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects a double and adds five.
            return (double)value + 5;
        }

        public object ConvertBack(object value, Type targetType,
            object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding above is OneWay, so no conversion back is requested.
            throw new NotSupportedException();
        }


    }
}
