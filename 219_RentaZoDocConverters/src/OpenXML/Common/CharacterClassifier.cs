/*
 * Classifies the characters of a string by script, using lookup tables indexed by UTF-16 code unit
 * value. Two tables are read lazily from embedded resources with protobuf-net, and a third
 * high-ANSI table is derived from them. Each public Contains method first triggers the one-time
 * load and then returns true if any character matches. Loading uses double-checked locking, so
 * concurrent first callers build the tables only once.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using ProtoBuf;

namespace RentaZo.DocConverters.OpenXML.Common
{
	public class CharacterClassifier
	{
		private static void InitializeTables()
		{
			// This check skips the lock once loading has finished.
			if (CharacterClassifier.EastAsianIndicatorTable != null)
			{
				return;
			}
			object obj = CharacterClassifier.syncRoot;
			lock (obj)
			{
				// The east Asian table is assigned last, after the complex-script and high-ANSI
				// tables are fully built, so once it is non-null every table is ready.
				if (CharacterClassifier.EastAsianIndicatorTable != null)
				{
					return;
				}
				using (Stream manifestResourceStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.DocConverters.OpenXML.Common.cs.bin"))
				{
					CharacterClassifier.ComplexScriptIndicatorTable = Serializer.Deserialize<bool[]>(manifestResourceStream);
				}
				bool[] eastAsianTable;
				using (Stream manifestResourceStream2 = Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.DocConverters.OpenXML.Common.ea.bin"))
				{
					eastAsianTable = Serializer.Deserialize<bool[]>(manifestResourceStream2);
				}
				// A character from 128 upward counts as high ANSI when neither of the other two
				// tables marks it; values below 128 stay false.
				CharacterClassifier.HighAnsiiIndicationTable = new bool[65536];
				for (int i = 128; i < CharacterClassifier.HighAnsiiIndicationTable.Length; i++)
				{
					CharacterClassifier.HighAnsiiIndicationTable[i] = (!CharacterClassifier.ComplexScriptIndicatorTable[i] && !eastAsianTable[i]);
				}
				Volatile.Write(ref CharacterClassifier.EastAsianIndicatorTable, eastAsianTable);
			}
		}

		public static bool ContainsASCII(string text)
		{
			CharacterClassifier.InitializeTables();
			// Matches code units up to U+007F, the range U+F000 to U+F8FF and surrogate code
			// units; none of the tables is consulted here.
			return text.Any((char c) => c <= '\u007f' || (c >= '\uf000' && c <= '\uf8ff') || (c >= '\ud800' && c <= '\udfff'));
		}

		public static bool ContainsHighANSII(string text)
		{
			CharacterClassifier.InitializeTables();
			// The high-ANSI table has 65536 entries, one for every possible char value, so any
			// character indexes inside it.
			return text.Any((char c) => CharacterClassifier.HighAnsiiIndicationTable[(int)c]);
		}

		public static bool ContainsEastAsian(string text)
		{
			CharacterClassifier.InitializeTables();
			return text.Any((char c) => CharacterClassifier.EastAsianIndicatorTable[(int)c]);
		}

		public static bool ContainsComplexScript(string text)
		{
			CharacterClassifier.InitializeTables();
			return text.Any((char c) => CharacterClassifier.ComplexScriptIndicatorTable[(int)c]);
		}

		private static bool[] EastAsianIndicatorTable = null;

		private static bool[] ComplexScriptIndicatorTable = null;

		private static bool[] HighAnsiiIndicationTable = null;

		private static readonly object syncRoot = new object();
	}
}
