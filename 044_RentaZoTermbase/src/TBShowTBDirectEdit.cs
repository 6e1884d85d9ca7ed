using RentaZo.Termbase.Common;

namespace RentaZo.Termbase
{
	/// <summary>
	/// Callback taking the term base to show for direct editing.
	/// </summary>
	public delegate void ShowTBDirectEdit(TBGlobalInfo tbinfo);
}
