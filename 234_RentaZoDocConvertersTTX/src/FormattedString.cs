/*
 * Holds a run of text with one set of bold, italic and underline flags; hasFormat records that
 * SetFormat has copied flags from a FormattedChar. Clone returns a new object that points at the
 * same StringBuilder, and Split then gives each half its own builder.
 */
using System.Collections;
using System.Text;
using System.Windows.Forms;

namespace RentaZo.DocConverters.TTX
{
	public class FormattedString
	{
		public bool isBold, isItalic, isUnderline, hasFormat;
		public StringBuilder chars;

		public FormattedString()
		{
			isBold = isItalic = isUnderline = hasFormat = false;
			chars = new StringBuilder();
		}

		public void SetFormat(FormattedChar fc)
		{
			isBold = fc.isBold;
			isItalic = fc.isItalic;
			isUnderline = fc.isUnderline;
			hasFormat = true;
		}

		public FormattedString Clone()
		{
			FormattedString newOne = new FormattedString();
			newOne.isBold = isBold;
			newOne.isItalic = isItalic;
			newOne.isUnderline = isUnderline;
			newOne.hasFormat = hasFormat;
			newOne.chars = chars;
			return newOne;
		}

		public FormattedString Split(int pos)
		{
			FormattedString first = Clone();
			// Split(3) on "abcdef" returns "abc" and leaves "def" here; pos must lie between 0 and
			// the length or Substring throws.
			first.chars = new StringBuilder(first.chars.ToString().Substring(0,pos));
			chars = new StringBuilder(chars.ToString().Substring(pos));
			return first;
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
		/// Compares only the format flags, not the characters.
		/// </summary>
		public bool Equals(FormattedString fs)
		{
			if (fs.hasFormat != hasFormat) return false;
			if (fs.isBold != isBold) return false;
			if (fs.isItalic != isItalic) return false;
			if (fs.isUnderline != isUnderline) return false;
			return true;
		}
	}
}
