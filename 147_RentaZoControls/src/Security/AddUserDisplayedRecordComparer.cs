/*
 * Orders AddUserDisplayedRecord rows for the grid: members always come first, then rows follow the
 * chosen column in the chosen direction, with ties broken by name in that same direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RentaZo.Controls.Security;

namespace RentaZo.Controls.Security
{
    public class AddUserDisplayedRecordComparer<T> : IComparer<T>
        where T:AddUserDisplayedRecord
    {
        private int sortColumnIdx;
        private System.Windows.Forms.SortOrder sortOrder;

        public AddUserDisplayedRecordComparer(int ColumnIdx, System.Windows.Forms.SortOrder so)
        {
            this.sortColumnIdx = ColumnIdx;
            this.sortOrder = so;
        }

        #region IComparer<T> header

        public int Compare(T rec1, T rec2)
        {
            // Selection should be on top
            if (rec1.Member != rec2.Member)
            {
                // This runs before the direction is applied, so members lead in descending order
                // too.
                if (rec1.Member)
                    return -1;
                else
                    return 1;
            }

            // If we are here, both are AddUserDisplayedRecord instances (no matter which FX it derives from), and both are members or non-members only.
            int mult = 1;
            if(this.sortOrder == System.Windows.Forms.SortOrder.Descending)
                mult = -1;
            // Name order with the direction applied; it breaks ties for every handled column and
            // is the whole order for any other column index, including the name column.
            int cmp = mult * rec1.Name.CompareTo(rec2.Name);
            int ret;
            if (this.sortColumnIdx == AddUserDisplayedRecord.ColIdxUserDesc)
            {
                // string.Compare places a null description before any text.
                ret = string.Compare(rec1.Description, rec2.Description);
                if (ret == 0)
                    return cmp;
                return ret * mult;
            }
            if (this.sortColumnIdx == AddUserDisplayedRecord.ColIdxLanguages)
            {
                ret = rec1.Languages.CompareTo(rec2.Languages);
                if (ret == 0)
                    return cmp;
                return ret * mult;
            }
            if (this.sortColumnIdx == AddUserDisplayedRecord.ColIdxTranslatorChkBox)
            {
                // bool.CompareTo puts false before true, so ascending shows non-translators first;
                // e.g. descending with rec1 a translator and rec2 not gives 1 * -1 = -1, so rec1
                // comes first.
                ret = rec1.Translator.CompareTo(rec2.Translator);
                if (ret == 0)
                    return cmp;
                return ret * mult;
            }
            if (this.sortColumnIdx == AddUserDisplayedRecord.ColIdxReviewer1ChkBox)
            {
                ret = rec1.Reviewer1.CompareTo(rec2.Reviewer1);
                if (ret == 0)
                    return cmp;
                return ret * mult;
            }
            if (this.sortColumnIdx == AddUserDisplayedRecord.ColIdxReviewer2ChkBox)
            {
                ret = rec1.Reviewer2.CompareTo(rec2.Reviewer2);
                if (ret == 0)
                    return cmp;
                return ret * mult;
            }
            return cmp;
        }

        #endregion
    }
}
