// Stand-in for DevExpress Utils (not served by any registry): only the members the program's files call.
using System.Drawing;

namespace DevExpress.Utils;

/// <summary>Look of a piece of text (font, colours, alignment).</summary>
public class AppearanceObject
{
	public Color ForeColor { get; set; }
	public Color BackColor { get; set; }
	public Font Font { get; set; }
	public AppearanceOptions Options { get; } = new AppearanceOptions();
	public TextOptions TextOptions { get; } = new TextOptions();
}
