/*
 * Classifies Transit control codes by scanning an ordered table of code ranges. The first entry
 * whose range contains the code supplies the entry type, and that entry's position in the table
 * serves as a sort key. Codes outside every range are typed as other and get int.MinValue as their
 * sort order. That value places them before every listed code, even -1, whose content entry sits
 * at index 0.
 */
using Bridarix.Utils;
using System;

namespace RentaZo.DocConverters.StarTransit {
	class LanguageFilePXFHelper {
		/// <summary>
		/// Returns the type of the first matching table entry: 0xeb10 falls inside the
		/// 0xeb00–0xeb64 entry and yields MatchRate, while an unlisted code such as 0xf806 falls
		/// through to other.
		/// </summary>
		public static LanguageFilePXFEntry.Type GetControlCodeType(int controlCode) {
			for (int i = 0; i < data.Length; i++) {
				if (data[i].Range.Contains(controlCode)) {
					return data[i].Type;
				}
			}
			return LanguageFilePXFEntry.Type.other;
		}

		/// <summary>
		/// The result is the table index, not a code value: -1 gives 0, 0xe8c0 gives 9, and any
		/// code in 0xea00–0xeaff gives 34. Because sort orders follow table positions, inserting or
		/// moving an entry shifts the result for every entry after it.
		/// </summary>
		public static int GetSortOrderOfControlCode(int controlCode) {
			for (int i = 0; i < data.Length; i++) {
				if (data[i].Range.Contains(controlCode)) {
					return i;
				}
			}
			return int.MinValue;
		}
		/// <summary>
		/// IMPORTANT!!!
		/// 
		/// The type descriptors must be in the same order as in the .pxf file, so that calling code can mimic the .pxf file’s behavior.
		/// </summary>
		static LFDesc[] data = new LFDesc[] {
			new LFDesc(-1, LanguageFilePXFEntry.Type.SegmentContent),
			new LFDesc(0xf800, LanguageFilePXFEntry.Type.other),
			new LFDesc(0xf801, LanguageFilePXFEntry.Type.other),
			new LFDesc(0xf802, LanguageFilePXFEntry.Type.other),
			new LFDesc(0xf803, LanguageFilePXFEntry.Type.other),
			new LFDesc(0xf804, LanguageFilePXFEntry.Type.other),
			new LFDesc(0xf805, LanguageFilePXFEntry.Type.other),
			new LFDesc(0xf8ff, LanguageFilePXFEntry.Type.other),
			new LFDesc(0xef00, LanguageFilePXFEntry.Type.other),
			new LFDesc(0xe8c0, LanguageFilePXFEntry.Type.ReadonlyFlag),
			new LFDesc(0xe902, LanguageFilePXFEntry.Type.Status),
			new LFDesc(0xe908, LanguageFilePXFEntry.Type.Status),
			new LFDesc(0xe90a, LanguageFilePXFEntry.Type.Status),
			new LFDesc(0xe90c, LanguageFilePXFEntry.Type.Status),
			new LFDesc(0xe90e, LanguageFilePXFEntry.Type.Status),
			new LFDesc(0xe90f, LanguageFilePXFEntry.Type.Status),
			new LFDesc(0xe922, LanguageFilePXFEntry.Type.Status),
			new LFDesc(0xe928, LanguageFilePXFEntry.Type.Status),
			new LFDesc(0xe92a, LanguageFilePXFEntry.Type.Status),
			new LFDesc(0xe92c, LanguageFilePXFEntry.Type.Status),
			new LFDesc(0xe92e, LanguageFilePXFEntry.Type.Status),
			new LFDesc(0xe92f, LanguageFilePXFEntry.Type.Status),
			new LFDesc(0xe942, LanguageFilePXFEntry.Type.Status),
			new LFDesc(0xe948, LanguageFilePXFEntry.Type.Status),
			new LFDesc(0xe94a, LanguageFilePXFEntry.Type.Status),
			new LFDesc(0xe94c, LanguageFilePXFEntry.Type.Status),
			new LFDesc(0xe94e, LanguageFilePXFEntry.Type.Status),
			new LFDesc(0xe94f, LanguageFilePXFEntry.Type.Status),
			new LFDesc(0xe962, LanguageFilePXFEntry.Type.Status),
			new LFDesc(0xe968, LanguageFilePXFEntry.Type.Status),
			new LFDesc(0xe96a, LanguageFilePXFEntry.Type.Status),
			new LFDesc(0xe96c, LanguageFilePXFEntry.Type.Status),
			new LFDesc(0xe96e, LanguageFilePXFEntry.Type.Status),
			new LFDesc(0xe96f, LanguageFilePXFEntry.Type.Status),
			new LFDesc(0xea00, 0xeaff, LanguageFilePXFEntry.Type.EdittedBy),
			new LFDesc(0xeb00, 0xeb64, LanguageFilePXFEntry.Type.MatchRate),
			new LFDesc(0xec01, 0xec03, LanguageFilePXFEntry.Type.PenaltyCause),
			new LFDesc(0xee01, 0xeeff, LanguageFilePXFEntry.Type.other),
			new LFDesc(0xef01, LanguageFilePXFEntry.Type.Comment),
			new LFDesc(0xef02, LanguageFilePXFEntry.Type.other),
			new LFDesc(0xef03, LanguageFilePXFEntry.Type.Touched),
			new LFDesc(0xef04, LanguageFilePXFEntry.Type.SegmDate),
			new LFDesc(0xef05, LanguageFilePXFEntry.Type.SegmTime),
			new LFDesc(0xef06, LanguageFilePXFEntry.Type.SegmUsername),
			new LFDesc(0xef07, 0xef10, LanguageFilePXFEntry.Type.other),
			new LFDesc(0xefd2, 0xefd3, LanguageFilePXFEntry.Type.other),
			new LFDesc(0xefff, LanguageFilePXFEntry.Type.other),
		};

		/// <summary>
		/// Pairs a code range with its entry type. A single code becomes a range of length one. The
		/// two-bound constructor adds one to upper, so the end-exclusive range includes the upper
		/// code: (0xec01, 0xec03) covers 0xec01, 0xec02 and 0xec03.
		/// </summary>
		struct LFDesc {
			public IntRange Range;
			public LanguageFilePXFEntry.Type Type;
			public LFDesc(int code, LanguageFilePXFEntry.Type type)
				: this() {
				this.Range = IntRange.CreateFromStartWithOneLength(code);
				this.Type = type;
			}
			public LFDesc(int lower, int upper, LanguageFilePXFEntry.Type type)
				: this() {
				this.Range = IntRange.CreateFromStartEnd(lower, upper + 1);
				this.Type = type;
			}
		}
	}
}
