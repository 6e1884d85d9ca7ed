using System;
using System.IO;
using System.IO.Abstractions;
using Aspose.Words.Saving;

namespace RentaZo.DocConverterFramework.Sdk
{
	/// <summary>
	/// Callback class when saving images with Aspose.
	/// </summary>
	public class ImageSavingCallback : IImageSavingCallback
	{
		private readonly IFileSystem fileSystem;
		private readonly string imageFolder;

		public ImageSavingCallback(IFileSystem fileSystem, string imageFolder)
		{
			this.fileSystem = fileSystem;
			this.imageFolder = imageFolder;
		}

		public void ImageSaving(ImageSavingArgs args)
		{
			// An empty file name is reported as a null argument as well.
			if (args == null || string.IsNullOrEmpty(args.ImageFileName))
			{
				throw new ArgumentNullException(nameof(args));
			}

			string extension = Path.GetExtension(args.ImageFileName);
			string filenameWithoutExtension = Path.GetFileNameWithoutExtension(args.ImageFileName);
			// filenameWithoutExtension may contain extra dot as part of extension. E.g. Picture1.Jpeg.F1M1
			int lastDot = filenameWithoutExtension.LastIndexOf('.');
			// extracting removes the dot
			string extracted = lastDot >= 0 ? filenameWithoutExtension.Substring(lastDot + 1) : filenameWithoutExtension;
			// getting full filename
			args.ImageFileName = "doc." + extracted + extension;

			// Save file where we want
			string filePath = Path.Combine(imageFolder, args.ImageFileName);
			// Any existing file of that name in imageFolder is overwritten. Aspose writes into
			// this stream, and KeepImageStreamOpen = false lets Aspose close it afterwards.
			args.ImageStream = fileSystem.File.Create(filePath);
			args.KeepImageStreamOpen = false;
		}
	}
}
