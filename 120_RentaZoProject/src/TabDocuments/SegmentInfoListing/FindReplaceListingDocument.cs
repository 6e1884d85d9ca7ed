/*
 * Holds the options and per-entry results of a find or replace run shown in a listing tab. The
 * options are plain settable properties. Three dictionaries keyed by Guid are created once and
 * never replaced: two hold offset lists in two index forms, and one holds an int hash per entry.
 * FindReplaceOffset pairs an index with an int and flags the source side.
 */
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Controls;
using System;
using System.Collections.Generic;

#nullable enable
namespace RentaZo.Project.TabDocuments.SegmentInfoListing;

public class FindReplaceListingDocument : SegmentInfoListDocument
{
	private readonly Dictionary<Guid, List<FindReplaceOffset<CharIndex>>> replaceOffsets = new Dictionary<Guid, List<FindReplaceOffset<CharIndex>>>();

	private readonly Dictionary<Guid, List<FindReplaceOffset<int>>> replaceExpandedOffsets = new Dictionary<Guid, List<FindReplaceOffset<int>>>();

	private readonly Dictionary<Guid, int> newSegmentHashes = new Dictionary<Guid, int>();

	public override string DisplayName
	{
		get => RentaZoResourceManager.Instance.GetString("FindReplaceListing.Tabname");
		// Assignments are ignored, so the tab name always comes from the resource lookup.
		set
		{
		}
	}

	/// <summary>
	/// Throws InvalidCastException if the base control has another type; a null control gives null.
	/// </summary>
	protected FindReplaceListingControl DocumentControl => (FindReplaceListingControl)(object)documentControl;

	public bool ReplaceMode { get; set; }

	public string? ReplaceExpression { get; set; }

	public int ReplaceOriginalLength { get; set; }

	public bool ReplaceMatchCase { get; set; }

	public bool ReplaceDontSpoilFormatting { get; set; }

	public bool ReplaceIsRegex { get; set; }

	public bool ReplaceExpandTagsToText { get; set; }

	public string? FindExpression { get; set; }

	public List<FindWhereScope>? FindWhere { get; set; }

	/// <summary>
	/// Returns the dictionary itself, so what callers add or remove stays in this document.
	/// </summary>
	public Dictionary<Guid, List<FindReplaceOffset<CharIndex>>> ReplaceOffsets => replaceOffsets;

	public Dictionary<Guid, List<FindReplaceOffset<int>>> ReplaceExpandedOffsets => replaceExpandedOffsets;

	public Dictionary<Guid, int> NewSegmentHashes => newSegmentHashes;
}
public class FindReplaceOffset<TIndex>
{
	public KeyValuePair<TIndex, int> Offset { get; }

	public bool SourceSide { get; }

	public FindReplaceOffset(KeyValuePair<TIndex, int> offset, bool sourceSide)
	{
		Offset = offset;
		SourceSide = sourceSide;
	}
}
