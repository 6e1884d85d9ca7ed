/*
 * Collects one field argument or index text from a stream of characters, keeping quote state
 * across calls. ReadChar starts appending with the first character that is neither a space nor a
 * quote, and records the start and end positions in the given StringPart. It returns false on the
 * first character past the text: the closing quote of quoted text, or a space after unquoted text.
 */
using System.Linq;
using System.Text;
using RentaZo.DocConverters.DOCX;

namespace RentaZo.DocConverters.DOCX
{
	class ArgumentOrIndexTextReaderHelper
	{
		public StringBuilder TextBuilder = new StringBuilder();
		public bool StartingQuotFound;
		public bool ClosingQuotFound;
		public bool FirstNotSpaceOrQuoteFound;
		private readonly InstrTextHelper instrTextHelper = new InstrTextHelper();

		public bool ReadChar(char newChar, int currentIdxInIndexEntry, StringPart textIdxes)
		{
			if (newChar != ' ' && !instrTextHelper.IsDoubleQuote(newChar))
			{
				if (!FirstNotSpaceOrQuoteFound)
				{
					textIdxes.StartingIdx = currentIdxInIndexEntry;
				}
				FirstNotSpaceOrQuoteFound = true;
			}

			//Check for double quotes.
			if (TextBuilder.Length < 1 || TextBuilder.ToString()[TextBuilder.Length - 1] != '\\')
			{
				// A quote that follows a collected backslash is escaped and leaves the state
				// unchanged; otherwise the first quote opens the text and the next one closes it.
				if (instrTextHelper.IsDoubleQuote(newChar))
				{
					if (StartingQuotFound)
					{
						ClosingQuotFound = true;
					}
					StartingQuotFound = true;
				}
			}

			//Check if current char still belongs to argument or index text.
			if (CurrentCharStillBelongsToArgumentOrIndexText(newChar))
			{
				if (FirstNotSpaceOrQuoteFound)
				{
					TextBuilder.Append(newChar);
					textIdxes.EndingIdx = currentIdxInIndexEntry;
				}
			}
			else
			{
				// The character that ends the text is excluded from the range.
				textIdxes.EndingIdx = currentIdxInIndexEntry - 1;
				return false;
			}
			
			return true;
		}

		private bool CurrentCharStillBelongsToArgumentOrIndexText(char newChar)
		{
			if (ClosingQuotFound)
			{
				return false;
			}
			if (StartingQuotFound)
			{
				if (!instrTextHelper.IsDoubleQuote(newChar) || (TextBuilder.Length > 0 && TextBuilder.ToString()[TextBuilder.Length - 1] == '\\'))
				{
					return true;
				}
			}
			if (!FirstNotSpaceOrQuoteFound || (FirstNotSpaceOrQuoteFound && newChar != ' '))
			{
				return true;
			}
			return false;
		}
	}
}
