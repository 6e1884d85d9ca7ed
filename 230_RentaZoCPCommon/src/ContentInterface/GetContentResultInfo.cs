namespace RentaZo.CP.Common.ContentInterface
{
	/// <summary>
	/// Downloaded content bytes together with the version and import options to use with them.
	/// </summary>
	public class GetContentResultInfo
	{
		public byte[] Data;
		public string Version;
		public string FilterConfig;
		public bool ImportEmbeddedObjects;
		public bool ImportEmbeddedImages;
	}
}
