using System;
using System.IO;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// An image attached to a termbase entry, kept as a satellite resource: the bytes, their MIME type
	/// and the path the image was taken from.
	/// </summary>
	[Serializable]
	public class TBImage : ITBSatelliteResource
	{
		public TBImage(string originalPath, string mimeType, MemoryStream imageBytes)
		{
			OriginalPath = originalPath;
			MimeType = mimeType;
			ImageBytes = imageBytes;
		}

		public string OriginalPath { get; }

		public string MimeType { get; }

		public MemoryStream ImageBytes { get; }

		/// <summary>
		/// The top-level media type of MimeType ("image", "video", ...); the HTML formatters show only "image" inline.
		/// </summary>
		public string Category => MimeType?.Split('/')[0];

		public static TBImage FromFile(string path)
		{
			string ext = Path.GetExtension(path).TrimStart('.').ToLowerInvariant();
			string mimeType = ext == "jpg" ? "image/jpeg" : ext == "svg" ? "image/svg+xml" : "image/" + ext;
			return new TBImage(path, mimeType, new MemoryStream(File.ReadAllBytes(path)));
		}

		public string RecommendFilename(Guid guid)
		{
			if (guid == Guid.Empty)
			{
				return string.Empty;
			}
			return guid.ToString() + Path.GetExtension(OriginalPath ?? string.Empty);
		}

		public void Export(string filename)
		{
			using (FileStream fs = File.Create(filename))
			{
				ImageBytes?.WriteTo(fs);
			}
		}

		public ITBSatelliteResource Clone()
		{
			return new TBImage(OriginalPath, MimeType, ImageBytes == null ? null : new MemoryStream(ImageBytes.ToArray()));
		}

		public void Dispose()
		{
			ImageBytes?.Dispose();
		}
	}
}
