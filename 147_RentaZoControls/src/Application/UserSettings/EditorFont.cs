/*
 * Pairs a default font family with a current one, plus a language list. FFamily starts at the
 * default and can be changed only within the assembly.
 */
namespace RentaZo.Controls.Application.UserSettings;

public class EditorFont
{
	public string DefaultFFamily { get; private set; }

	public string FFamily { get; internal set; }

	internal string[] languages;

	internal EditorFont(string defaultFFamily, string[] languages)
	{
		DefaultFFamily = defaultFFamily;
		FFamily = defaultFFamily;
		this.languages = languages;
	}
}
