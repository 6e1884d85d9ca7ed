namespace RentaZo.Common.Diagnostics
{
	/// <summary>
	/// Trace categories of DTrace; each is switched on by a BooleanSwitch of its name.
	/// </summary>
	public enum TraceCategories
	{
		HeavyResourceMgt
	}
}
