namespace RentaZo.Common
{
	/// <summary>
	/// Common constants.
	/// </summary>
	public enum ShowModeEnum
	{
		/// <summary>
		/// New is the default zero value of an unset mode.
		/// </summary>
		New,
		Update,
		Clone,
		Readonly,
		Import,
	}
}
