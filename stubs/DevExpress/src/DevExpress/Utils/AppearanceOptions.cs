// Stand-in for DevExpress Utils (not served by any registry): only the members the program's files call.
namespace DevExpress.Utils;

public class AppearanceOptions
{
	public bool UseForeColor { get; set; }
	public bool UseBackColor { get; set; }
	public bool UseFont { get; set; }
	public bool UseTextOptions { get; set; }
}
