using System.Windows.Forms;

namespace RentaZo.Controls {
	/// <summary>
	/// Class handling some rentaZo application-level performance expectations: there are ways of turning off some main features 
	/// to make editing GUI Layouts more comfortable.
	/// </summary>
	public static class GuiPerformanceHelper {
		#region Switch(es)
		/// <summary>
		/// this determines if command updates are allowed in rentaZo
		/// </summary>
		public static bool AllowCommandUpdateInRentaZoApp;

		#endregion
		#region Public methods
		public static void DisableAllForRentaZoClosing() {
			// Once cleared here, command updates stay off, because nothing in this class sets the
			// switch back to true.
			AllowCommandUpdateInRentaZoApp = false;
		}
		#endregion
	}
}
