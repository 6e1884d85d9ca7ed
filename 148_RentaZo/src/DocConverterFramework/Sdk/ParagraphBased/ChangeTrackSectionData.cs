namespace RentaZo.DocConverterFramework.Sdk.ParagraphBased
{
	/// <summary>
	/// The inserted and deleted (change-tracked) ranges of a section text.
	/// </summary>
	public class ChangeTrackSectionData
	{
		public ChangeTrackSection[] Insertions { get; }

		public ChangeTrackSection[] Deletions { get; }

		public ChangeTrackSectionData(ChangeTrackSection[] insertions, ChangeTrackSection[] deletions)
		{
			Insertions = insertions;
			Deletions = deletions;
		}
	}
}
