namespace RentaZo.DocConverters.MuLiDelimited
{
	/// <summary>
	/// Defines how to form segments.
	/// </summary>
	public enum MuliDelimitedSegmentationModes
	{
		/// <summary>
		/// Defines that the number of segments should always be reproduceable.
		/// </summary>
		Never,

		/// <summary>
		/// Defines that the number of segments will not be the same in the two translation memory contents only if there are source segments without equivalent target segments.
		/// </summary>
		IfThereIsNoTarget,

		/// <summary>
		/// Defines that the number of segments will always be the same in the two translation memory contents if source and target contents combined.
		/// </summary>
		WheneverSameNumberOfSegments
	}

	/// <summary>
	/// Defines what to do with the provided target content.
	/// </summary>
	public enum TargetImportMode
	{
		/// <summary>
		/// Defines that the target text will be imported as a target translation in a draft state.
		/// </summary>
		ImportAsEdited,

		/// <summary>
		/// Defines that the target text as is will be imported as a locked target translation in a confirmed state.
		/// </summary>
		ImportAsConfirmedAndLocked,

		/// <summary>
		/// Defines that there is no target content and the whole content of the file will be imported as source translation.
		/// </summary>
		DoNotImport
	}
}
