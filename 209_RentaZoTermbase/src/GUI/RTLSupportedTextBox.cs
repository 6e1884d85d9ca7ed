/*
 * Text box that sets its reading direction from the first character with a strong direction. That
 * choice holds until the text is emptied or ResetRTLCheckFlag is called.
 */
using System;
using System.Windows.Forms;
using Bridarix.Utils;

namespace RentaZo.Termbase.GUI;

internal class RTLSupportedTextBox : TextBox
{
	private bool rtlRecheckNeeded;

	public RTLSupportedTextBox()
	{
		rtlRecheckNeeded = true;
		RightToLeft = RightToLeft.No;
		TextChanged += RTLSupportedTextBox_TextChanged;
	}

	private void RTLSupportedTextBox_TextChanged(object sender, EventArgs e)
	{
		if (Text.Length == 0)
		{
			rtlRecheckNeeded = true;
			return;
		}
		if (rtlRecheckNeeded)
		{
			// Neutral characters are skipped. If every character is neutral, the flag stays set
			// and the next edit scans again.
			for (int i = 0; i < Text.Length; i++)
			{
				char character = Text[i];
				CharacterAlignment characterAlignment = CharacterAlignmentChecker.GetCharacterAlignment(character);
				if (characterAlignment != CharacterAlignment.NEUTRAL)
				{
					RightToLeft = (characterAlignment == CharacterAlignment.LTR) ? RightToLeft.No : RightToLeft.Yes;
					rtlRecheckNeeded = false;
					break;
				}
			}
		}
	}

	public void ResetRTLCheckFlag()
	{
		rtlRecheckNeeded = true;
	}
}
