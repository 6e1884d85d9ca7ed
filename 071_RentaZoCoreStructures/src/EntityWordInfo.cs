namespace RentaZo.CoreStructures
{
	/// <summary>
	/// The entity type of a word of an AnalyzedSegment built for the TM (class + subtype of EntityWordTypes).
	/// </summary>
	public enum EntityWordInfo : uint
	{
		NotEntity = EntityWordTypes.None,
		Simple1 = EntityWordTypes.ClsRealNumeric + EntityWordTypes.Simple1,
		Simple2 = EntityWordTypes.ClsRealNumeric + EntityWordTypes.Simple2,
		Simple3 = EntityWordTypes.ClsRealNumeric + EntityWordTypes.Simple3,
		Simple4 = EntityWordTypes.ClsRealNumeric + EntityWordTypes.Simple4,
		Year = EntityWordTypes.ClsRealNumeric + EntityWordTypes.Year,
		SimpleLong = EntityWordTypes.ClsRealNumeric + EntityWordTypes.SimpleLong,
		DigitsLetter = EntityWordTypes.ClsNumericCode + EntityWordTypes.DigitsLetter,
		ULettersDigits = EntityWordTypes.ClsNumericCode + EntityWordTypes.ULettersDigits
	}
}
