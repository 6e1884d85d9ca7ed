namespace RentaZo.Termbase.GUI.BatchLookup.Legacy
{
	/// <summary>
	/// The base of the older batch lookup parameters (GUI/BatchLookup/BatchTBLookupParams.cs, which adds the lookup settings);
	/// in no part. Written from that one caller, which names no member of it: the lookup settings are the subclass's own.
	/// </summary>
	public abstract class BatchLookupParamsBase
	{
	}
}
