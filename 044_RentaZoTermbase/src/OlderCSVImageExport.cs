using RentaZo.Termbase.Common;

namespace RentaZo.Termbase.Legacy
{
	/// <summary>
	/// How the older CSV exporter (OlderCSVExporter.cs) writes an entry's image into its column: the field exporters' factories take
	/// the image export now (CSVFieldExporter.ExportImage), which the older exporter, writing a plain CSV file without attachments,
	/// did not hand over. Written from its four factory calls: the image's recommended file name, as the built CSVExporter writes
	/// it into an unzipped export; nothing for an entry without an image or whose image is missing.
	/// </summary>
	internal static class OlderCSVImageExport
	{
		public static string ExportImage(TBSatelliteProxy<TBImage> image)
		{
			if (image == null || image.IsMissing)
				return "";
			return image.RecommendedFilename;
		}
	}
}
