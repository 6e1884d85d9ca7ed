/*
 * Holds a fixed two-way table that pairs integer culture ids with three-letter uppercase codes,
 * and answers lookups in either direction. The static constructor fills a private list once,
 * before either lookup method first runs. Nothing in this class changes the list afterwards, so
 * both methods read the same entries. GetMSLangCode scans for a matching integer and returns the
 * paired code, or null if none matches. GetCultureId scans for a matching string and returns the
 * paired integer, or -1. Both scans stop at the first match in list order, and neither method
 * depends on the other having been called first.
 */
using System.Collections.Generic;

namespace RentaZo.Common
{
	public static class TransitLanguageMap
	{
		/// <summary>
		/// Pairs one integer culture id with one code string. Because the class is private, entries
		/// can only come from the static constructor, and callers see the two fields only through
		/// the lookup methods' return values.
		/// </summary>
		private class Lang
		{
			/// <summary>
			/// GetMSLangCode matches this field by integer equality. Every entry in the table holds
			/// a positive value, so -1 can never be a real id, which is what lets GetCultureId use
			/// -1 as its not-found result.
			/// </summary>
			public int CultureId;
			/// <summary>
			/// GetCultureId matches this field with string ==, which compares ordinally and is
			/// case-sensitive. Every entry holds a non-null code, so a null return from
			/// GetMSLangCode can only mean that no entry matched.
			/// </summary>
			public string MSLangCode;
		}
		/// <summary>
		/// Only the static constructor assigns this field, and readonly stops it being pointed at
		/// another list later. The list is scanned in insertion order, and that order decides which
		/// entry wins if two entries ever share a value.
		/// </summary>
		private static readonly List<TransitLanguageMap.Lang> _langs;
		/// <summary>
		/// Returns the code paired with cultureId by a linear scan, or null if no entry has that
		/// id. For example, 1033 matches the ENU entry and returns "ENU", while 0 matches nothing,
		/// so the loop ends and null is returned. A miss costs a pass over the whole table on every
		/// call.
		/// </summary>
		public static string GetMSLangCode(int cultureId)
		{
			// The using block disposes the enumerator even when the early return inside the loop
			// leaves before MoveNext reaches the end.
			using (List<TransitLanguageMap.Lang>.Enumerator enumerator = TransitLanguageMap._langs.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					TransitLanguageMap.Lang current = enumerator.Current;
					// The first match wins: the method returns at once and never examines later
					// entries.
					if (current.CultureId == cultureId)
					{
						return current.MSLangCode;
					}
				}
			}
			// Reached only when every entry was checked without a match, for example when
			// cultureId is negative, zero or any value absent from the table. Callers must test
			// for null before using the result.
			return null;
		}
		/// <summary>
		/// Reverse lookup: scans for an entry whose code equals msLangCode and returns its id, or
		/// -1. "DEU" returns 1031, but "deu" or " DEU" return -1 because the comparison neither
		/// folds case nor trims. Null returns -1 rather than throwing, since string == with one
		/// null operand just yields false. Round trip: GetMSLangCode(2052) gives "CHS", and
		/// GetCultureId("CHS") gives 2052 back.
		/// </summary>
		public static int GetCultureId(string msLangCode)
		{
			using (List<TransitLanguageMap.Lang>.Enumerator enumerator = TransitLanguageMap._langs.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					TransitLanguageMap.Lang current = enumerator.Current;
					// Exact ordinal equality, so the caller's string must already be uppercase and
					// unpadded to match any entry.
					if (current.MSLangCode == msLangCode)
					{
						return current.CultureId;
					}
				}
			}
			// Means no match. It cannot collide with a stored id because every stored id is
			// positive, but it is an ordinary int, so a caller that skips the check will pass -1
			// on as if it were a culture id.
			return -1;
		}
		/// <summary>
		/// The runtime runs this once, before the first access to any static member of the class,
		/// which is why the lookup methods never see an unset _langs. If it threw, every later use
		/// of the class would fail with a TypeInitializationException.
		/// </summary>
		static TransitLanguageMap()
		{
			// The table is built in a local and assigned to the field only after the last Add, so
			// the field never refers to a partly filled list.
			List<TransitLanguageMap.Lang> list = new List<TransitLanguageMap.Lang>();
			// Entries are added in alphabetical order of code. Neither lookup relies on that order
			// beyond first-match-wins, so a new pair can go anywhere. It needs a code not already
			// present and an id that is neither -1 nor already used, or it will shadow an existing
			// entry or be shadowed by one.
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "AFK", CultureId = 1078 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "AMH", CultureId = 1118 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ARA", CultureId = 1025 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ARB", CultureId = 12289 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ARE", CultureId = 3073 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ARG", CultureId = 5121 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ARH", CultureId = 15361 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ARI", CultureId = 2049 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ARJ", CultureId = 11265 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ARK", CultureId = 13313 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ARL", CultureId = 4097 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ARM", CultureId = 6145 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ARO", CultureId = 8193 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ARQ", CultureId = 16385 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ARS", CultureId = 10241 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ART", CultureId = 7169 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ARU", CultureId = 14337 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ARY", CultureId = 9217 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ASM", CultureId = 1101 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "AZC", CultureId = 2092 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "AZE", CultureId = 1068 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "BEL", CultureId = 1059 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "BGR", CultureId = 1026 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "BNG", CultureId = 1093 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "BOS", CultureId = 5146 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "CAT", CultureId = 1027 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "CHS", CultureId = 2052 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "CHT", CultureId = 1028 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "CSY", CultureId = 1029 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "DAN", CultureId = 1030 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "DEA", CultureId = 3079 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "DEC", CultureId = 5127 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "DEL", CultureId = 4103 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "DES", CultureId = 2055 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "DEU", CultureId = 1031 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "EDO", CultureId = 1126 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "EFI", CultureId = 1129 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ELL", CultureId = 1032 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ENA", CultureId = 3081 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ENB", CultureId = 9225 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ENC", CultureId = 4105 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "END", CultureId = 16393 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ENG", CultureId = 2057 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ENH", CultureId = 15369 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ENI", CultureId = 6153 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ENJ", CultureId = 8201 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ENL", CultureId = 10249 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ENM", CultureId = 17417 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ENN", CultureId = 14345 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ENO", CultureId = 19465 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ENP", CultureId = 13321 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ENS", CultureId = 7177 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ENT", CultureId = 11273 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ENU", CultureId = 1033 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ENW", CultureId = 12297 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ENZ", CultureId = 5129 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ESA", CultureId = 6154 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ESB", CultureId = 16394 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ESC", CultureId = 5130 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ESD", CultureId = 7178 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ESE", CultureId = 17418 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ESF", CultureId = 12298 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ESG", CultureId = 4106 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ESH", CultureId = 18442 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ESI", CultureId = 19466 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ESL", CultureId = 13322 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ESM", CultureId = 2058 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ESO", CultureId = 9226 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ESP", CultureId = 1034 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ESR", CultureId = 10250 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ESS", CultureId = 11274 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ESU", CultureId = 20490 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ESV", CultureId = 8202 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ESY", CultureId = 14346 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ESZ", CultureId = 15370 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ETI", CultureId = 1061 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "EUQ", CultureId = 1069 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "FAR", CultureId = 1065 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "FIN", CultureId = 1035 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "FOS", CultureId = 1080 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "FRA", CultureId = 1036 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "FRB", CultureId = 2060 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "FRC", CultureId = 3084 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "FRE", CultureId = 10252 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "FRG", CultureId = 9228 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "FRH", CultureId = 15372 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "FRI", CultureId = 13324 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "FRL", CultureId = 5132 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "FRM", CultureId = 6156 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "FRO", CultureId = 11276 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "FRR", CultureId = 14348 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "FRS", CultureId = 4108 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "FRU", CultureId = 8204 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "FRV", CultureId = 12300 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "FRW", CultureId = 7180 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "FRY", CultureId = 1122 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "FUB", CultureId = 1127 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "GAE", CultureId = 2108 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "GAL", CultureId = 1110 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "GDH", CultureId = 1084 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "GRC", CultureId = 31752 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "GUJ", CultureId = 1095 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "HAU", CultureId = 1128 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "HAW", CultureId = 1141 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "HEB", CultureId = 1037 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "HIN", CultureId = 1081 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "HRB", CultureId = 4122 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "HRV", CultureId = 1050 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "HUN", CultureId = 1038 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "IBO", CultureId = 1136 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "IND", CultureId = 1057 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ISL", CultureId = 1039 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ITA", CultureId = 1040 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ITS", CultureId = 2064 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "JII", CultureId = 1085 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "JPN", CultureId = 1041 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "KAN", CultureId = 1099 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "KAT", CultureId = 1079 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "KAZ", CultureId = 1087 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "KIR", CultureId = 1088 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "KOR", CultureId = 1042 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "LAT", CultureId = 1142 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "LTH", CultureId = 1063 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "LVI", CultureId = 1062 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "MAL", CultureId = 1100 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "MAR", CultureId = 1102 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "MKD", CultureId = 1071 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "MNG", CultureId = 1104 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "MSB", CultureId = 2110 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "MSL", CultureId = 1086 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "MTL", CultureId = 1082 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "NBL", CultureId = 1262 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "NDE", CultureId = 2286 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "NLB", CultureId = 2067 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "NLD", CultureId = 1043 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "NLS", CultureId = 31763 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "NON", CultureId = 2068 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "NOR", CultureId = 1044 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "NSO", CultureId = 2096 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ORI", CultureId = 1096 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ORO", CultureId = 1138 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "PAN", CultureId = 1094 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "PLK", CultureId = 1045 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "PTB", CultureId = 1046 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "PTG", CultureId = 2070 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "QUE", CultureId = 1131 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "RMS", CultureId = 1047 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ROM", CultureId = 1048 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ROV", CultureId = 2072 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "RUM", CultureId = 2073 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "RUS", CultureId = 1049 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "SAN", CultureId = 1103 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "SIN", CultureId = 1115 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "SKY", CultureId = 1051 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "SLV", CultureId = 1060 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "SML", CultureId = 1143 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "SQI", CultureId = 1052 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "SRB", CultureId = 3098 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "SRC", CultureId = 7194 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "SRH", CultureId = 6170 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "SRL", CultureId = 2074 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "SSW", CultureId = 1261 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "SVE", CultureId = 1053 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "SWK", CultureId = 1089 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "SXT", CultureId = 1072 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "SZI", CultureId = 1083 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "TAM", CultureId = 1097 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "TEL", CultureId = 1098 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "TGE", CultureId = 2163 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "TGY", CultureId = 1139 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "THA", CultureId = 1054 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "TKM", CultureId = 1090 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "TNA", CultureId = 1074 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "TRK", CultureId = 1055 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "TSG", CultureId = 1073 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "UKR", CultureId = 1058 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "URD", CultureId = 1056 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "URI", CultureId = 2080 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "UZB", CultureId = 1091 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "UZC", CultureId = 2115 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "VEN", CultureId = 1075 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "VIT", CultureId = 1066 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "WEL", CultureId = 1106 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "XHS", CultureId = 1076 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "YBA", CultureId = 1130 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ZHH", CultureId = 3076 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ZHI", CultureId = 4100 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ZHM", CultureId = 5124 });
			list.Add(new TransitLanguageMap.Lang { MSLangCode = "ZUL", CultureId = 1077 });
			// Publishes the finished table. After this assignment the readonly field cannot be
			// reassigned, and only the two lookups read the list.
			TransitLanguageMap._langs = list;
		}
	}
}
