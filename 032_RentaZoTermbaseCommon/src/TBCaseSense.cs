namespace RentaZo.Termbase.Common;

public enum TBCaseSense
{
	/// <summary>
	/// Values parallel TbCaseSenseDto; keep both in the same order.
	/// </summary>
	Strict,
	Near,
	Insensitive
}
