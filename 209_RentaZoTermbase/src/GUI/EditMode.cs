namespace RentaZo.Termbase.GUI
{
	/// <summary>
	/// What the user may do in the entry editor. The values are compared by their order
	/// (EditTBEntryControl: anything below Update is read-only).
	/// </summary>
	public enum EditMode
	{
		Readonly,
		Update,
		Admin
	}
}
