namespace RentaZo.ApplicationFramework.Images
{
	/// <summary>
	/// The embedded image lookups of <see cref="ImageProvider"/>, under the name the window controls call them by.
	/// </summary>
	public class BasicImageProvider : ImageProvider
	{
		/// <summary>Sets where the image lookups read from (the program passes RentaZo.Controls' resources at start).</summary>
		public static void Init(AssemblyImageSource source)
		{
			imageSource = source;
		}
	}
}
