namespace RentaZo.Common.Diagnostics {
	/// <summary>
	/// Save data for the profile viewer.
	/// </summary>
	public class NativeProfileViewerSettings {
		/// <summary>
		/// Width and Height start at -1, and LastPath is empty, until settings are saved.
		/// </summary>
		public int Width = -1;
		public int Height = -1;
		public string LastPath = "";
	}
}
