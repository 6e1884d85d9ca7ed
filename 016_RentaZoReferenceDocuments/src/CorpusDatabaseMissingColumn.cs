namespace RentaZo.ReferenceDocuments
{
	/// <summary>
	/// Columns that may be absent from an existing corpus database.
	/// </summary>
	public enum CorpusDatabaseMissingColumn
	{
		ExternalPreviewInfo,
		Description,
	}
}
