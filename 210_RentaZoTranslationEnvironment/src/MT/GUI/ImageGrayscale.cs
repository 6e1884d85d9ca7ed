// Written from its one caller (MTPluginItem, the disabled look of a plug-in row's icon); no part
// of the first commit holds it.
using System.Drawing;
using System.Drawing.Imaging;

namespace RentaZo.TranslationEnvironment.MT.GUI {
	internal static class ImageGrayscale {
		/// <summary>
		/// A grey copy of the image (alpha kept); null for null.
		/// </summary>
		public static Bitmap Grayscale(Bitmap source) {
			if (source == null) return null;

			var result = new Bitmap(source.Width, source.Height);
			var matrix = new ColorMatrix(new[] {
				new[] { .3f, .3f, .3f, 0f, 0f },
				new[] { .59f, .59f, .59f, 0f, 0f },
				new[] { .11f, .11f, .11f, 0f, 0f },
				new[] { 0f, 0f, 0f, 1f, 0f },
				new[] { 0f, 0f, 0f, 0f, 1f },
			});
			using (var attributes = new ImageAttributes())
			using (var g = Graphics.FromImage(result)) {
				attributes.SetColorMatrix(matrix);
				g.DrawImage(source, new Rectangle(0, 0, source.Width, source.Height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, attributes);
			}
			return result;
		}
	}
}
