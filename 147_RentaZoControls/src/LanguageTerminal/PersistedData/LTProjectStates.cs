/*
 * Enumerates the states a language terminal project can be in.
 */
using System.Xml.Serialization;
using RentaZo.Common;

namespace RentaZo.Controls.LanguageTerminal.PersistedData
{
	#pragma warning disable 1591
	public enum LTProjectStates
	{
		Active,
		Cancelled,
		Closed,
		Deleted
	}
	#pragma warning restore 1591
}
