/*
 * Serializable columns that a termbase search history can be ordered by.
 */
using System;

namespace RentaZo.Termbase.Common.Server.TBSearchHistory;

[Serializable]
public enum TBSearchHistoryOrderByField
{
	// Columns
	Term,
	IsSuccessful,
	Language,
	Count,
	LastSearch
}
