/*
 * Joins a batch of texts into one newline-separated string and splits such a string back into its
 * parts.
 */
using System;

namespace RentaZo.VelroDex.Helpers
{
	public static class ApiBatchHelper
	{
		public static string Pack(string[] sourceTexts)
		{
			var returnText = "";
			for (int i = 0; i < sourceTexts.Length; i++)
			{
				var text = sourceTexts[i];
				returnText += text;

				if (i < sourceTexts.Length - 1)
				{
					returnText += "\n";
				}
			}

			return returnText;
		}

		public static string[] Unpack(string results)
		{
			char[] splitter = { '\n' };
			// StringSplitOptions.None keeps empty entries, so each position still lines up with
			// its packed text.
			return results.Split(splitter, StringSplitOptions.None);
		}
	}
}
