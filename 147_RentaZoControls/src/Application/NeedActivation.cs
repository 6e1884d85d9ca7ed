using System.Windows.Forms;
using RentaZo.Common;

namespace RentaZo.Controls.Application
{
	/// <summary>
	/// In no part: written from its callers (120's ViewsProjectSettingsControl; 177's translation control, 225's
	/// alignment control and 222's QA module name it too). Tells the user that the function asked for is not activated;
	/// the caller has already refused to run it.
	/// </summary>
	public static class NeedActivation
	{
		public static void Show()
		{
			MessageBox.Show(RentaZoResourceManager.Instance.GetString("Common.NeedActivation.Text"),
				RentaZoResourceManager.Instance.GetString("Common.NeedActivation.Caption"),
				MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
		}
	}
}
