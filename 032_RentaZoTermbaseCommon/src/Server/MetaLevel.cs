using System;

namespace RentaZo.Termbase.Common.Server;

/// <summary>
/// Specifies the scope of a metadata for TB Export purposes.
/// </summary>
[Serializable]
public enum MetaLevel
{
	/// <summary>
	/// Declaration order sets the numeric values.
	/// </summary>
	Entry, 
	Language, 
	Term
}
