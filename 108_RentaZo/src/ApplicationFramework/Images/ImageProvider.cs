using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;

namespace RentaZo.ApplicationFramework.Images
{
	/// <summary>
	/// Images embedded under &lt;resource namespace&gt;.&lt;folder&gt;.&lt;file&gt; (see AssemblyImageSource), and a
	/// shared list of named images. A missing image gives null.
	/// </summary>
	public class ImageProvider
	{
		/// <summary>Set by BasicImageProvider.Init; until then this assembly's RentaZo.Controls.Resources.</summary>
		protected static AssemblyImageSource imageSource = new AssemblyImageSource(typeof(ImageProvider).Assembly, "RentaZo.Controls.Resources");

		protected static readonly Hashtable ThreadSafeImageList = Hashtable.Synchronized(new Hashtable());

		public static bool IsImageExist(string subFolderName, string resourceName)
		{
			return imageSource.Exists(subFolderName, resourceName);
		}

		public static Image GetImageFromFile(string subFolderName, string resourceName)
		{
			Stream stream = imageSource.GetStream(subFolderName, resourceName);
			return stream == null ? null : Image.FromStream(stream);
		}

		/// <summary>A command's icon: Commands/&lt;id&gt;&lt;postfix&gt;_s.png (small) or _l.png (large).</summary>
		public static Image GetImage(string commandId, bool small, string resourcePostFix)
		{
			return GetImageFromFile("Commands", commandId + resourcePostFix + (small ? "_s.png" : "_l.png"));
		}

		public static Image GetCommandImage(string commandId, bool small, string resourcePostFix)
		{
			return GetImage(commandId, small, resourcePostFix);
		}

		public static Image GetImage(string name)
		{
			return (Image)ThreadSafeImageList[name];
		}

		public static BitmapImage GetBitmapImage(string name)
		{
			Image image = GetImage(name);
			if (image == null)
				return null;
			var stream = new MemoryStream();
			image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
			stream.Position = 0;
			var bitmap = new BitmapImage();
			bitmap.BeginInit();
			bitmap.CacheOption = BitmapCacheOption.OnLoad;
			bitmap.StreamSource = stream;
			bitmap.EndInit();
			bitmap.Freeze();
			return bitmap;
		}

		public static BitmapImage LoadAndFreezeBitmapImage(string absolutePath)
		{
			var bitmap = new BitmapImage();
			bitmap.BeginInit();
			bitmap.CacheOption = BitmapCacheOption.OnLoad;
			bitmap.UriSource = new Uri(absolutePath);
			bitmap.EndInit();
			bitmap.Freeze();
			return bitmap;
		}

		public static void RegisterImageAnimation(Image image, EventHandler onFrameChanged)
		{
			ImageAnimator.Animate(image, onFrameChanged);
		}

		public static void UnregisterImageAnimation(Image image, EventHandler onFrameChanged)
		{
			ImageAnimator.StopAnimate(image, onFrameChanged);
		}

		/// <summary>Adds the image with its default pink (magenta) made transparent.</summary>
		protected static void addToImageList(string name, string subFolderName, string resourceName)
		{
			var image = GetImageFromFile(subFolderName, resourceName) as Bitmap;
			image?.MakeTransparent(Color.Magenta);
			ThreadSafeImageList[name] = image;
		}

		protected static void addToImageListNoTransparent(string name, string subFolderName, string resourceName)
		{
			ThreadSafeImageList[name] = GetImageFromFile(subFolderName, resourceName);
		}
	}
}
