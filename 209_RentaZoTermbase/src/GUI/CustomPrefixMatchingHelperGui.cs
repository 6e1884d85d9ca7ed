using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.GUI
{
	/// <summary>
	/// The dialog side of CustomPrefixMatchingHelper: turns typed term text (with its wildcard markup)
	/// into a term's text and prefix boundaries, and asks the user when the markup cannot be parsed.
	/// (In no part of the first commit: written from EditTBEntryControl and TBDirectEditControl.)
	/// </summary>
	public static class CustomPrefixMatchingHelperGui
	{
		/// <summary>
		/// Asks whether text whose wildcards could not be parsed is kept as typed. True: keep it.
		/// </summary>
		public static bool ShowMsgParseFailed()
		{
			return MessageBox.Show(
				"The wildcards in the term could not be recognized.\nDo you want to keep the term as typed?",
				AppDefines.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
		}

		/// <summary>
		/// Sets the term's text and prefix boundaries from the typed text. When the wildcards cannot be
		/// parsed, the user decides: the text is kept as typed (true) or the update is cancelled (false).
		/// </summary>
		public static bool UpdateTermMsgBox(string termText, string language, TBTerm term)
		{
			string cleanText;
			int[] prefixBoundaries;
			if (CustomPrefixMatchingHelper.TryParseWildcards(termText, language, out cleanText, out prefixBoundaries))
			{
				term.Text = cleanText;
				term.PrefixBoundaries = prefixBoundaries;
				return true;
			}
			if (!ShowMsgParseFailed()) return false;
			term.Text = termText;
			term.PrefixBoundaries = null;
			return true;
		}
	}
}
