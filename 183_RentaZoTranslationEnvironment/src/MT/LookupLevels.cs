namespace RentaZo.TranslationEnvironment.MT
{
	/// <summary>
	/// The numeric values are ordered from never to always.
	/// </summary>
	public enum LookupLevels
	{
		Never = 0,
		OnNoGoodTMMatch = 1,
		OnNoExactTMMatch = 2,
		Always = 3,
	}
}
