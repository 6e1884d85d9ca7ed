namespace RentaZo.Translation.Termbase.Interfaces
{
	/// <summary>An "update example from ..." link of the source (source true) or target term got enabled or disabled.</summary>
	public delegate void LabelEnabledChanged(bool source, bool enabled);
}
