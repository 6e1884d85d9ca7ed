/*
 * Numeric codes for entity word types, held in public static uint fields. There are five class
 * codes: 1 to 5 shifted left by 8, giving 256, 512, 768, 1024 and 1280, with the low eight bits
 * zero. Every subtype value is below 256, so OR-ing a class with a subtype keeps both parts apart,
 * e.g. ClsRealNumeric | Year = 512 + 5 = 517.
 */
namespace RentaZo.Common
{
	public static class EntityWordTypes
	{
		public static uint None = 0;

		public static uint ClsMonster = 1 << 8;
		/// <summary>
		/// Subtype numbers restart at 1 in each class, so a value like 1 only has meaning together
		/// with its class code.
		/// </summary>
		public static uint Monster1 = 1;
		public static uint Monster2 = 2;
		public static uint Monster3 = 3;
		public static uint Monster4 = 4;
		public static uint Monster5 = 5;
		public static uint Monster6 = 6;

		public static uint ClsRealNumeric = 2 << 8;
		public static uint Simple1 = 1;
		public static uint Simple2 = 2;
		public static uint Simple3 = 3;
		public static uint Simple4 = 4;
		public static uint Year = 5;
		public static uint SimpleLong = 6; // 1,000,000 or as whatever language thousand sep is
		public static uint FractionDot = 7; // with dot.
		public static uint FractionComma = 8; // with comma
		public static uint MinusSimple = 9;
		public static uint MinusFractionDot = 10;
		public static uint MinusFractionComma = 11;
		public static uint PlusSimple = 12;
		public static uint PlusFractionDot = 13;
		public static uint PlusFractionComma = 14; 
		public static uint LongSimple4Parts = 15; 
		public static uint LongSimple3Parts = 16; 
		public static uint LongSimple2Parts = 17;
		public static uint AsianSimple = 18;

		public static uint ClsStructuredNumeric = 3 << 8;
		public static uint SimplePairColon = 1; 
		public static uint SimplePairDash = 2; 
		public static uint SimplePairSlash = 3;
		public static uint ThreeDashGeneral = 4;
		public static uint ThreeSlashGeneral = 5;
		public static uint DateDash422 = 6; 
		public static uint DateDash224 = 7;
		public static uint DateSlash422 = 8; 
		public static uint DateSlash224 = 9;
		public static uint DateDot422 = 10; 
		public static uint DateDot224 = 11;
		public static uint PlusPhone = 12;

		public static uint ClsNumericCode = 4 << 8;
		public static uint MultiDotChapter = 1;

		public static uint ClsIdentifier = 5 << 8;
		public static uint DigitsLetter = 2; // 25X
		public static uint ULettersDigits = 3;
		public static uint URL = 1;
		public static uint Email = 2;
	}
}
