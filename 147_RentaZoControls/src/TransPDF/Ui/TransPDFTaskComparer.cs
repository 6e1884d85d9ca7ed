/*
 * Orders task view models for a list view by StartTime, following the inherited SortDirection. Any
 * failure while comparing counts as equal.
 */
using System;
using System.ComponentModel;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Controls.TransPDF.Ui
{
    public class TransPDFTaskComparer : ListViewCustomComparer<TransPDFTaskViewModel>
    {
        public override int Compare(TransPDFTaskViewModel x, TransPDFTaskViewModel y)
        {
            try
            {
                return compareDates(x.StartTime, y.StartTime);
            }
            catch (Exception)
            {
            }

            // Reached only when comparing threw, for example when x or y is null, so such a pair
            // is reported as equal instead of breaking the sort.
            return 0;
        }

        private int compareDates(DateTime valueX, DateTime valueY)
        {
            if (SortDirection.Equals(ListSortDirection.Ascending))
            {
                return DateTime.Compare(valueX, valueY);
            }
            else
            {
                return -1 * DateTime.Compare(valueX, valueY);
            }
        }

    }
}
