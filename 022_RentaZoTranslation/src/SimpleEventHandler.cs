namespace RentaZo.Translation
{
	/// <summary>A notification without arguments (the ignore lists control's change events). Written from its callers.</summary>
	public delegate void SimpleEventHandler();
}
