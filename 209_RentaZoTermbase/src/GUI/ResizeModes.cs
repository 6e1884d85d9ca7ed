namespace RentaZo.Termbase.GUI
{
	/// <summary>
	/// Resize mode of the entry editor panels.
	/// </summary>
	public enum ResizeModes
	{
		NoResize,
		FullResize
	}
}
