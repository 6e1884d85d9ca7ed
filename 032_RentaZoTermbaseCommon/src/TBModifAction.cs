namespace RentaZo.Termbase.Common;

public enum TBModifAction
{
	/// <summary>
	/// Values parallel TbModifActionDto; keep both in the same order.
	/// </summary>
	Create,
	Modify,
	Delete
}
