using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Termbase.Common;
using RentaZo.TBEngineWrapper;
// The older entry's name (032's TBEntryEx.cs: a repeat, out) for the current TBEntry.
using TBEntryEx = RentaZo.Termbase.Common.TBEntry;

namespace RentaZo.Termbase.Common
{
	/// <summary>
	/// Use this callback if entries need to be modified while the export is running. If you want to modify entries that are not in 
	/// progress of the export, you need to use other methods in TermbaseManager.
	/// </summary>
	public delegate void EntryImportedHandler(TBEntryEx entry);
}
