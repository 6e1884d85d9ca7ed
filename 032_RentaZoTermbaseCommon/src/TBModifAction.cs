namespace RentaZo.Termbase.Common;

public enum TBModifAction
{
	/// <summary>
	/// Values parallel TbModifActionDto; keep both in the same order.
	/// </summary>
	Create,
	Modify,
	Delete,
	// Name of an older version (209's TBDirectEditControl reads the entry's last change-log record with it).
	Removed = Delete,
	// Name of an older version (209's DirectEdit/HistoryManager).
	Change = Modify
}
