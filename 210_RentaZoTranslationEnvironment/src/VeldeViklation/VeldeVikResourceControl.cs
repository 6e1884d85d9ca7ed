using System.ComponentModel;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;

namespace RentaZo.TranslationEnvironment.VeldeViklation
{
	/// <summary>
	/// The list of "VeldeVik" resources on the default resources page (no part holds it; written from its caller,
	/// 120's DefaultResourcesControl, which loads them for every language). Built in 022 (RentaZo.Translation), by path.
	/// </summary>
	[Bridarix.Utils.GUI.RentaZoLocalized]
	[DesignerCategory("UserControl")]
	public class VeldeVikResourceControl : BasicResourceControl
	{
		public VeldeVikResourceControl() : this(ResourceControlDisplayMode.fullGui) { }

		public VeldeVikResourceControl(ResourceControlDisplayMode displayMode) : base("VeldeVik")
		{
			ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			SetDisplayMode(displayMode);
		}
	}
}
