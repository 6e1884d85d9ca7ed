namespace RentaZo.Migration
{
	/// <summary>
	/// Contains the namespace URIs used by historical plugins and versions.
	/// </summary>
	internal class LegacyMQXliffNamespaceURIs
	{
		/// <summary>
		/// The URI of the namespace that RentaZo 4.5 and higher uses.
		/// Also used for all bilingual XLIFFs created by RentaZo 3.x.
		/// </summary>
		public const string MQBilingXliffNSURI = "MQXliff";
		/// <summary>
		/// The URI of the namespace used for alignment reference document XLIFFs in versions 4.5 and up.
		/// </summary>
		public const string AlignmentRefDocXliffNSURI = "MQXliff-AlignmentRefDoc";
		/// <summary>
		/// The URI of the namespace used for bilingual reference document XLIFFs in versions 4.1 and up (up to plug-ins v. 1.10).
		/// </summary>
		public const string BilingRefDocXliffNSURI = "MQXliff-BiLingRefDoc";
		/// <summary>
		/// The URI of the namespace used for monolingual reference document XLIFFs in versions 4.4 and up.
		/// </summary>
		public const string MonolingRefDocXliffNSURI = "MQXliff-MonoLingRefDoc";
	}
}
