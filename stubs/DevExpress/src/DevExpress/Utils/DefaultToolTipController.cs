// Stand-in for DevExpress Utils (not served by any registry): only the members the program's files call.
using System.ComponentModel;

namespace DevExpress.Utils;

public class DefaultToolTipController : Component
{
	public DefaultToolTipController() { }
	public DefaultToolTipController(IContainer container) { container?.Add(this); }
}
