using System.ComponentModel;
using RentaZo.Controls;

namespace RentaZo.Project.GlobalSettings
{
	/// <summary>
	/// The Miscellaneous Options page (no part holds it; written from its caller, GlobalSettingsForm, which registers it
	/// with alwaysInitMode and asks nothing else of it): no part says which settings it holds, so it holds none yet.
	/// </summary>
	[DesignerCategory("UserControl")]
	public class MiscellaneousSetingsControl : ConfigPageBase2
	{
		protected override bool onInit()
		{
			return true;
		}

		protected override bool onApply()
		{
			return true;
		}
	}
}
