/*
 * Orders language pairs by culture-sensitive string comparison of their FileString values; a null
 * pair throws when FileString is read.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common;

namespace RentaZo.Termbase.TBAddin
{
    public class LanguagePairComparer : IComparer<LanguagePair>
    {
        #region IComparer<LanguagePair> Members

        public int Compare(LanguagePair x, LanguagePair y)
        {
            return String.Compare(x.FileString, y.FileString);
        }

        #endregion
    }
}
