// Stand-in for DevExpress XtraBars Ribbon (not served by any registry): only the members the program's files call.
using System.ComponentModel;

namespace DevExpress.XtraBars.Ribbon;

/// <summary>Ribbon look options: here only whether icons scale.</summary>
public class BarAndDockingController : Component
{
	public BarManagerProperties PropertiesBar { get; } = new BarManagerProperties();
	public BarManagerProperties PropertiesRibbon { get; } = new BarManagerProperties();
}
