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
	LanguageTerminal,
	// A full-text-search term base (120 leaves it out of the saved project file).
	FTS,
	// Other names 209's TBFunctions gives the same kinds (as ResourceType's aliases): the no longer supported
	// Language Terminal, and a server termbase's local copy opened from disk like a local one (DefaultSafeTbm).
	Terminal = LanguageTerminal,
	DefaultSafe = Offline,
	// 209's ProjectTBManager: a termbase on a server (grouped with Remote ones by server address).
	Centralized = Remote,
	// 209's TBResourceControl and TBCreateForm: a termbase on this computer (Master, Normal), one on a server
	// (RemoteMaster, Server), the TaaS plug-in termbase and the Language Terminal one (QTerm: "langterm" in the details box).
	Master = Local,
	Normal = Local,
	RemoteMaster = Remote,
	Server = Remote,
	TaasTerminal = Taas,
	QTerm = LanguageTerminal,
	// 209's DuplicatedTBEntyControl: a MultiTerm database, listed but never looked up (after FTS: values are saved).
	MultiTerm = FTS + 1
}
