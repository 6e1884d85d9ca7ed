/*
 * Note filter modes: all items, those with notes, those without notes, or only those with a given
 * note.
 */
using System;

namespace RentaZo.Termbase.Common;

[Serializable]
public enum TBNoteFilterMode
{
	All,
	WithNotes,
	WithoutNotes,
	OnlyWithGivenNote
}
