/*
 * Plain holder for a sort property name and sort direction pair.
 */
using System.ComponentModel;

namespace RentaZo.Controls.WPF
{
    public class SortingInfo
    {
        public string SortPropertyName { get; set; }
        public ListSortDirection SortDirection { get; set; }
    }
}
