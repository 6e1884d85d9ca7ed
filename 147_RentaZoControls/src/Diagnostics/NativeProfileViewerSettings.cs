/*
 * Plain public fields holding a viewer width, height and last path.
 */
namespace RentaZo.Controls.Diagnostics
{
	public class NativeProfileViewerSettings
	{
		public int Width = -1;
		public int Height = -1;
		public string LastPath = "";
	}
}
