// Stand-in for DevExpress LookAndFeel (not served by any registry): only the members the program's files call.
using System.ComponentModel;

namespace DevExpress.LookAndFeel;

/// <summary>The application-wide skin setting (WinForms draws its own look here).</summary>
public class DefaultLookAndFeel : Component
{
	public DefaultLookAndFeel() { }
	public DefaultLookAndFeel(IContainer container) { container?.Add(this); }
}
