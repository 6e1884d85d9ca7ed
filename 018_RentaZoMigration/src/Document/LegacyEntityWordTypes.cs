/*
 * Defines numeric codes in groups. Each group has a class value that is a multiple of 0x100, from
 * 0x100 to 0x500, followed by member values that restart at 0x01 and fit in the low byte. Member
 * values repeat across groups: Monster1, Simple1, SimplePairColon, MultiDotChapter and URL are all
 * 0x01. A member value therefore identifies an entry only together with its class.
 */
namespace RentaZo.Migration.Document
{
    internal static class LegacyEntityWordTypes
    {
        /// <summary>
        /// These are static fields, not constants, so code can reassign them at run time and they
        /// cannot be used as switch case labels.
        /// </summary>
        public static uint None = 0x00;
        // ClsMonster requires byte
        public static uint ClsMonster = 0x100;
        public static uint Monster1 = 0x01;
        public static uint Monster2 = 0x02;
        public static uint Monster3 = 0x03;
        public static uint Monster4 = 0x04;
        public static uint Monster5 = 0x05;
        public static uint Monster6 = 0x06;
        // ClsRealNumeric requires byte
        public static uint ClsRealNumeric = 0x200;
        public static uint Simple1 = 0x01;
        public static uint Simple2 = 0x02;
        public static uint Simple3 = 0x03;
        public static uint Simple4 = 0x04;
        public static uint Year = 0x05;
        public static uint SimpleLong = 0x06;
        public static uint FractionDot = 0x07;
        public static uint FractionComma = 0x08;
        public static uint MinusSimple = 0x09;
        public static uint MinusFractionDot = 0x0A;
        public static uint MinusFractionComma = 0x0B;
        public static uint PlusSimple = 0x0C;
        public static uint PlusFractionDot = 0x0D;
        public static uint PlusFractionComma = 0x0E;
        public static uint LongSimple4Parts = 0x0F;
        public static uint LongSimple3Parts = 0x10;
        public static uint LongSimple2Parts = 0x11;
        public static uint AsianSimple = 0x12;
        // ClsStructuredNumeric requires byte
        public static uint ClsStructuredNumeric = 0x300;
        public static uint SimplePairColon = 0x01;
        public static uint SimplePairDash = 0x02;
        public static uint SimplePairSlash = 0x03;
        public static uint ThreeDashGeneral = 0x04;
        public static uint ThreeSlashGeneral = 0x05;
        public static uint DateDash422 = 0x06;
        public static uint DateDash224 = 0x07;
        public static uint DateSlash422 = 0x08;
        public static uint DateSlash224 = 0x09;
        public static uint DateDot422 = 0x0A;
        public static uint DateDot224 = 0x0B;
        public static uint PlusPhone = 0x0C;
        // ClsNumericCode requires byte
        public static uint ClsNumericCode = 0x400;
        public static uint MultiDotChapter = 0x01;
        public static uint DigitsLetter = 0x02;
        public static uint ULettersDigits = 0x03;

        // ClsIdentifier requires byte
        public static uint ClsIdentifier = 0x500;
        public static uint URL = 0x01;
        public static uint Email = 0x02;
    }
}
