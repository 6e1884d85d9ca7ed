/*
 * Orders language pairs by comparing their FileString values with the culture-sensitive
 * String.Compare.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common;

namespace RentaZo.Termbase.TBAddin
{
	public class LanguagePairComparer : IComparer<LanguagePair>
	{
		public int Compare(LanguagePair x, LanguagePair y)
		{
			return String.Compare(x.FileString, y.FileString);
		}
	}
}
