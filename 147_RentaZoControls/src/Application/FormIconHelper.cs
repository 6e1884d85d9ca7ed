using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;

namespace RentaZo.Controls
{
	/// <summary>
	/// Gives a form the program's icon (no part holds it; written from its callers, 120's GlobalSettingsForm and
	/// ManageProjectsForm, which call it again when the colour scheme changes): the icon that the entry assembly
	/// carries for the current colour scheme, as the task tracker window picks it. A form keeps its icon when
	/// the entry assembly carries none.
	/// </summary>
	public static class FormIconHelper
	{
		public static void SetRentaZoIcon(Form form)
		{
			Assembly entry = Assembly.GetEntryAssembly();
			if (form == null || entry == null) return;
			string resourceName = UIColorSchemeManager.UIColorScheme == UIColorScheme.Inverted ? "RentaZo.RentaZo_Inverted.ico" : "RentaZo.RentaZo.ico";
			using (var stream = entry.GetManifestResourceStream(resourceName))
			{
				if (stream != null) form.Icon = new Icon(stream);
			}
		}
	}
}
