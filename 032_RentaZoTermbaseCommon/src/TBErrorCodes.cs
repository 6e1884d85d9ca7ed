namespace RentaZo.Termbase.Common;

public static class TBErrorCodes
{
	/// <summary>0x0000008A (138) Inconsistent index -- You'll have to rebuild the index.</summary>
	public const int InconsistentIndex = 0x0000008A;

	/// <summary>0x00000099 (153) Termbase is missing language</summary>
	public const int LanguageNotInTB = 0x00000099;
}
