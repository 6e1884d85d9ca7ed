using System.Globalization;
using RentaZo.Common;

namespace RentaZo.Controls.Dictation
{
	/// <summary>
	/// The default phrase of a dictation command in a dictation language (held by no part; written from its
	/// callers, DictationCommandStore and DictationCommandsViewModel): the string "Dictation.Commands.&lt;id&gt;" in
	/// that language's culture, or the command's id when there is no such string.
	/// </summary>
	public class LocalizedCommandProvider
	{
		public string GetText(string commandId, string languageCode)
		{
			CultureInfo culture = null;
			try
			{
				if (!string.IsNullOrEmpty(languageCode))
					culture = CultureInfo.GetCultureInfo(languageCode);
			}
			catch (CultureNotFoundException)
			{
			}
			string key = "Dictation.Commands." + commandId;
			string text = RentaZoResourceManager.Instance.GetString(key, culture);
			return text == key ? commandId : text;
		}
	}
}
