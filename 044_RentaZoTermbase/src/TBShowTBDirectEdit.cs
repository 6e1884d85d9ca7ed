using RentaZo.Termbase.Common;

namespace RentaZo.Termbase
{
	/// <summary>
	/// Callback taking the term base to show for direct editing (with the form to close if the editor opens): what
	/// 209's TBResourceControl passes and 120's RentaZoApp.ShowTBDirectEditDocument takes.
	/// </summary>
	public delegate void ShowTBDirectEdit(RentaZo.Termbase.GUI.DirectEdit.DirectEditOpenParam deParam);
}
