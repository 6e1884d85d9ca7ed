/*
 * Holds one character with bold, italic and underline flags plus hidden attributes kept as
 * parallel lists, where index i of hiddenNames pairs with index i of hiddenValues. Equals compares
 * the three flags, then finds each hidden name of this character in the other's lists, so
 * attribute order does not matter.
 */
using System;
using System.Collections;

namespace RentaZo.DocConverters.TTX
{
	public class FormattedChar
	{
		public char ch;
		public bool isBold, isItalic, isUnderline;
		public ArrayList hiddenNames, hiddenValues;

		public FormattedChar()
		{
			isBold = isItalic = isUnderline = false;
			hiddenNames = new ArrayList();
			hiddenValues = new ArrayList();
		}

		private void findHiddenValue(ArrayList names, ArrayList values, string name, ref string retval, ref bool found)
		{
			for (int i = 0; i != names.Count; ++i)
			{
				if (names[i].ToString() == name)
				{
					retval = values[i].ToString();
					found = true;
					return;
				}
			}
		}

		/// <summary>
		/// The counts must match, then each of this object's names must be found in the other lists
		/// with the same value; the first matching name in the other list decides.
		/// </summary>
		private bool hiddenListsEqual(ArrayList hiddenNames, ArrayList hiddenValues)
		{
			if (this.hiddenNames.Count != hiddenNames.Count) return false;
			for (int i=0; i<this.hiddenNames.Count; i++)
			{
				string val = String.Empty;
				bool found = false;
				findHiddenValue(hiddenNames,hiddenValues, this.hiddenNames[i].ToString(),ref val, ref found);
				if (!found) return false;
				if (val != this.hiddenValues[i].ToString()) return false;
			}
			return true;
		}

		public bool Equals(FormattedChar ch)
		{
			if (ch.isBold != isBold) return false;
			if (ch.isItalic != isItalic) return false;
			if (ch.isUnderline != isUnderline) return false;
			return hiddenListsEqual(ch.hiddenNames,ch.hiddenValues);
		}
	}
}
