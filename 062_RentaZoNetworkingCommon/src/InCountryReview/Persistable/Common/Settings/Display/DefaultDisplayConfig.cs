/*
 * Serializable display defaults; both enums start at their 0 members, so a new config shows
 * changes and uses the short tag format.
 */
using System;

namespace RentaZo.Networking.Common.InCountryReview.Persistable.Common.Settings.Display
{
	[Serializable]
	public class DefaultDisplayConfig
	{
		public TrackChangesDisplay TrackChangesDisplay { get; set; }

		public TagsDisplay TagsDisplay { get; set; }
	}

	[Serializable]
	public enum TrackChangesDisplay
	{
		ShowChanges = 0,
		FinalChanges = 1
	}

	[Serializable]
	public enum TagsDisplay
	{
		ShortFormat = 0,
		LongFormat = 1
	}
}
