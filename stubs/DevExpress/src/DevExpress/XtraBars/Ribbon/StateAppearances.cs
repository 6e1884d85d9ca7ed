// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using DevExpress.Utils;

namespace DevExpress.XtraBars.Ribbon;

public class StateAppearances
{
	public AppearanceObject Normal { get; } = new AppearanceObject();
	public AppearanceObject Hovered { get; } = new AppearanceObject();
	public AppearanceObject Pressed { get; } = new AppearanceObject();
	public AppearanceObject Disabled { get; } = new AppearanceObject();
}
