using Bridarix.Utils.GUI;

namespace RentaZo.Common.Localizer
{
	/// <summary>
	/// The program's localizer of forms and controls.
	/// </summary>
	public class ControlLocalizer : ControlLocalizerBase
	{
		public static ControlLocalizer Instance { get; } = new ControlLocalizer();
	}
}
