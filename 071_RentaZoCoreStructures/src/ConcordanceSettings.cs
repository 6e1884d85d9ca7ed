/*
 * Holds the options of a concordance search: matching switches, a sort order, a result limit,
 * target filter strings, a target-side switch and optional translation settings. The sort order is
 * a SortInfo that packs into one integer, and that integer is what CompactSave writes. The
 * switches and the presence of filters and translation settings go into helper flags 1 to 6. The
 * ByteBuffer constructor reads flags, sort options, limit and filters in that order, and reads the
 * translation settings only from the skip region.
 */
using System;
using System.Collections.Generic;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
    /// <remarks>
    /// This class is a struct container for concordance search settings data.
    /// </remarks>
    public partial class ConcordanceSettings : ICompactSerializable
    {
        public bool CaseSensitive = true;

        public bool IgnorePunctuation = true;

        public bool NumericEquivalence = true;
		

		#region SortInfo
		/// <summary>
		/// The values after None are aliases of the first six, so a name such as Src compares equal
		/// to Source.
		/// </summary>
		public enum ColumnField { Prefix, Middle, Suffix, Source, Target, Meta, None = -1,
			// the names the concordance window and its rows use
			Src = Source, Trgt = Target, NoField = None, PrefixFP = Prefix, MiddleText = Middle, SuffixFP = Suffix, SourceText = Source, TargetText = Target };
		public enum MetaField { User, ModifTime, Creator = User, ModificationTime = ModifTime };
		public enum FirstLastField { First, Last };

		public struct SortInfo
		{
            private ColumnField column;
			public ColumnField Column {
				get { return column; }
				set { column = value; }
			}
            
			public MetaField Meta { get; set; }

			public FirstLastField FirstLast { get; set; }

			public bool Ascending { get; set; }

			public SortInfo(ColumnField column, MetaField meta, FirstLastField firstLast, bool ascending) : this() {
				Column = column;
				Meta = meta;
				FirstLast = firstLast;
				Ascending = ascending;
			}

			/// <summary>
			/// Packs the column into bits 0 to 2, Meta into bit 3, FirstLast into bit 4 and
			/// Ascending into bit 5; for example, Middle, ModifTime, First and ascending give 1 + 8
			/// + 0 + 32 = 41.
			/// </summary>
			public int SortOptions {
				get {
                    return (int)column + (int)Meta * 8 + (int)FirstLast * 16 + (Ascending ? 32 : 0);
				}
				set {
                    column = (ColumnField)(value & 7);
                    // Bits 0 to 2 can hold 6 or 7, which name no column, and those values fall
                    // back to Middle.
                    if (column > ColumnField.Meta)
                        column = ColumnField.Middle;

                    Meta = (MetaField)((value & 8) == 0 ? 0 : 1);
                    FirstLast = (FirstLastField)((value & 16) == 0 ? 0 : 1);
                    Ascending = (value & 32) == 32;
				}
			}

            /// <summary>
            /// Both defaults sort ascending, by the middle column for a three-column layout and by
            /// the source column otherwise.
            /// </summary>
            public static SortInfo Default(bool is3Column) {
                if (is3Column)
                    return new SortInfo(ColumnField.Middle, MetaField.User, FirstLastField.First, true);
                else
                    return new SortInfo(ColumnField.Source, MetaField.User, FirstLastField.First, true);
            }
		}

        public SortInfo SortData;

		public int SortOptions {
			get { return SortData.SortOptions; }
			set { SortData.SortOptions = value; }
		}

		#endregion SortInfo

		private int limit = 64;
		public int Limit {
			get {
				return limit;
			}
            set {
                // The reading constructor also sets Limit through this setter, so stored data with
                // a zero or negative limit makes reading throw.
                if (value <= 0)
                    throw new ArgumentException("Positive value expected for Limit");
                limit = value;
            }
		}
		
        private List<string> targetFilterStrings;
        public List<string> TargetFilterStrings
        {
            get { return targetFilterStrings; }
            set { targetFilterStrings = value; }
        }

        private bool targetSideSearch;
        public bool TargetSideSearch
        {
            get { return targetSideSearch; }
            set { targetSideSearch = value; }
        }

        public ConcTransSettings transSettings;
        public ConcTransSettings TransSettings
        {
            get { return transSettings; }
            set { transSettings = value; }
        }
		
        public ConcordanceSettings() {}

		public virtual void CompactSave(ByteBuffer buf)
		{
            CompactSerializationHelper csh = new CompactSerializationHelper(buf, true, false);

            if (CaseSensitive)
                csh.SetFlag(1);

            if (IgnorePunctuation)
                csh.SetFlag(2);

            if (NumericEquivalence)
                csh.SetFlag(3);

            // An empty filter list sets no flag and writes nothing, so it is read back as null.
            if (TargetFilterStrings != null && TargetFilterStrings.Count > 0)
                csh.SetFlag(4);

            if (TargetSideSearch)
                csh.SetFlag(5);

            if (TransSettings != null)
                csh.SetFlag(6);

            csh.SaveFlags();

			buf.WriteCompactNumber(SortOptions);
			buf.WriteCompactNumber(Limit);

            if (TargetFilterStrings != null && TargetFilterStrings.Count > 0)
                buf.CompactSaveArray(TargetFilterStrings, false);

            // Translation settings are written inside a skip region, and the reader loads them
            // only when the helper reports that region and flag 6 is set.
            csh.StartSkipBytesRegion();

            if (TransSettings != null)
                TransSettings.CompactSave(buf);

            csh.EndSkipBytesRegion();
		}

		public ConcordanceSettings(ByteBuffer buf) 
		{
            CompactSerializationHelper csh = new CompactSerializationHelper(buf);

            // Each switch is taken from its flag, which replaces the true defaults of the fields.
            CaseSensitive = csh.IsFlagSet(1);
            IgnorePunctuation = csh.IsFlagSet(2);
            NumericEquivalence = csh.IsFlagSet(3);
            TargetSideSearch = csh.IsFlagSet(5);

			SortOptions = buf.ReadCompactNumber();
			Limit = buf.ReadCompactNumber();
            if(csh.IsFlagSet(4))
			    TargetFilterStrings = new List<string>(buf.CreateAndCompactLoadArrayString(false));

            if (csh.GetSkipBytes())
            {
                if (csh.IsFlagSet(6))
                    TransSettings = new ConcTransSettings(buf);
                    
                csh.SkipToEndOfSkipRegion();
            }
		}
    }
}
