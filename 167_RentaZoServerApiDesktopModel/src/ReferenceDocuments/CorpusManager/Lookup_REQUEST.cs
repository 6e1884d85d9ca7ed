//api models
namespace RentaZo.Server.Api.Desktop.Model.ReferenceDocuments.CorpusManager
{
	/// <summary>
	/// Request record sending lookup server infos plus lookup parameters packed as bytes.
	/// </summary>
	public record Lookup_REQUEST(
		RentaZo.ReferenceDocuments.Common.CorpusLookupServerInfo[] lookupServerInfos,
		byte[] lookupParamsBytes
	)
	{
		/// <summary>
		/// Both arrays are null after this constructor.
		/// </summary>
		public Lookup_REQUEST() : this(null, null) { }
	}
}
