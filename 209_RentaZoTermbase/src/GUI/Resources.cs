using System.Drawing;

namespace RentaZo.Termbase.GUI
{
	/// <summary>
	/// The termbase screens' own images (held by no part; written from its caller, TBCreateForm's info icon beside
	/// the exclusive-use note, as 136's TM forms take theirs from their Properties.Resources). The image ships as a
	/// blank placeholder (GUI/Resources/info.png, embedded).
	/// </summary>
	internal static class Resources
	{
		private static Bitmap infoImage;

		internal static Bitmap info
		{
			get
			{
				if (infoImage == null)
				{
					// Copied, since a bitmap read from a stream needs the stream for its whole life.
					using (var stream = typeof(Resources).Assembly.GetManifestResourceStream("RentaZo.Termbase.GUI.Resources.info.png"))
					using (var image = new Bitmap(stream))
						infoImage = new Bitmap(image);
				}
				return infoImage;
			}
		}
	}
}
