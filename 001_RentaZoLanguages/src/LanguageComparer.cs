/*
 * Orders objects by the language names that LangResMgr.Instance returns for their ToString codes;
 * a null sorts first, and two nulls compare equal.
 */
using System;
using System.Collections;

using RentaZo.Languages;

namespace RentaZo.Languages
{
	/// <summary>
	/// Compares languages
	/// </summary>
	internal class LanguageComparer : IComparer
	{
		#region IComparer Members

		public int Compare(object x, object y)
		{
			if (x == null && y == null)
			{
				return 0;
			}
			if (x == null)
			{
				return -1;
			}
			if (y == null)
			{
				return 1;
			}

			return LangResMgr.Instance.GetLanguageString(x.ToString()).CompareTo(LangResMgr.Instance.GetLanguageString(y.ToString()));
		}

		#endregion
	}
}
