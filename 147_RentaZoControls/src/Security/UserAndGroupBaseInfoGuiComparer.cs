/*
 * Orders user and group rows by the Name or Description property named at construction and negates
 * the result for SortOrder.Descending. It has no LanguagePairs case, so sorting by that column
 * leaves the rows unordered.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Controls.Security;

namespace RentaZo.Controls.Security
{
    public class UserAndGroupBaseInfoGuiComparer<T> : IComparer<T> where T : UserAndGroupBaseInfoGui
    {
        private string propertyName;
        private SortOrder sortOrder;

		public UserAndGroupBaseInfoGuiComparer(string propertyName,
            SortOrder so)
        {
            this.propertyName = propertyName;
            this.sortOrder = so;
        }


        public int Compare(T x, T y)
        {
            int multiplier = 1;
            if (sortOrder == SortOrder.Descending)
            {
                multiplier = -1;
            }

            switch(propertyName)
            {
                // The multiplier flips the sign, so comparing Name "A" with "B" gives a negative
                // value in an ascending sort and a positive one in a descending sort.
                case "Name": return multiplier * x.Name.CompareTo(y.Name);
                case "Description": return multiplier * x.Description.CompareTo(y.Description);
                // Unknown column names compare every pair as equal.
                default: return 0;
            }
        }
    }
}
