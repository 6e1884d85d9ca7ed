using RentaZo.Common.ResFx;
using RentaZo.Termbase.Common;
using RentaZo.CoreStructures;
using RentaZo.Common;

namespace RentaZo.Termbase.GUI.BatchLookup.Legacy
{
	/// <summary>
	/// Batch lookup parameters; LookupSettings supplies the language pair, lookup direction and TB
	/// IDs used to filter the project's termbases.
	/// </summary>
	public class BatchTBLookupParams : BatchLookupParamsBase
	{
		/// <summary>
		/// Contains lookupsettings and the tbIDs to lookup in
		/// </summary>
		public TBLookupSettings LookupSettings { get; set; }
	}
}
