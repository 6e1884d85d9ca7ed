// Stand-in for DevExpress XtraBars Localization (not served by any registry): only the members the program's files call.
namespace DevExpress.XtraBars.Localization;

/// <summary>Texts of the bars and the ribbon.</summary>
public class BarResLocalizer
{
	/// <summary>The English text of an id: its name with spaces between the words.</summary>
	public virtual string GetLocalizedString(BarString id) => System.Text.RegularExpressions.Regex.Replace(id.ToString(), "(?<=[a-z])(?=[A-Z])", " ");
}
