using System;

namespace RentaZo.Termbase.Common;

[Serializable]
public enum TBType
{
	/// <summary>
	/// Local is the default type.
	/// </summary>
	Local,
	Remote,
	Offline,
	Taas,
	LanguageTerminal
}
