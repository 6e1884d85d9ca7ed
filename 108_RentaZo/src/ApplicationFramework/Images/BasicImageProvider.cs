namespace RentaZo.ApplicationFramework.Images
{
	/// <summary>
	/// The embedded image lookups of <see cref="ImageProvider"/>, under the name the window controls call them by.
	/// </summary>
	public class BasicImageProvider : ImageProvider
	{
	}
}
