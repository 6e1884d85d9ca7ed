using RentaZo.Common;

namespace RentaZo.Termbase.Common
{
	// Moved here from TBConvertDelegate.cs, which waits for TBEntryEx (its EntryImportedHandler), so that
	// 209's AsyncTBMigrater can be built.

	/// <summary>
	/// Converts a termbase in place. It reports progress by setting the maximum once and then
	/// stepping toward it.
	/// </summary>
	public delegate void TBConvert(TBGlobalInfo tbinfo, SetMaxProgress setMaxProgress, StepProgress stepProgress);
}
