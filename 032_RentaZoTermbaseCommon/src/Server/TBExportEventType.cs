using System;

namespace RentaZo.Termbase.Common.Server;

/// <summary>
/// Types of events that occur during TB Export.
/// </summary>
[Serializable]
public enum TBExportEventType
{
	/// <summary>
	/// Indicates that some languages in the TB descriptor have no corresponding language in the TB. 
	/// They will be dropped from the output.
	/// </summary>
	CannotMapLanguageWarning
}
