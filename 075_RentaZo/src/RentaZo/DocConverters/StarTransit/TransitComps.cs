/*
 * Describes the pieces a StarTransit document is processed with. TransitDocProcessRule pairs a
 * control code, or an inclusive-looking code range, with the processor state it applies in, an
 * optional state to switch to and an optional handler delegate. LanguageFilePXFEntry holds one
 * control code plus its text, with its Type looked up from the code through LanguageFilePXFHelper.
 * LanguageFilePXFEntryList keeps entries ordered by the helper's sort order as they are added, and
 * SegmentData collects such a list with the segment and its status, reaching individual entries by
 * their Type.
 */
using System;
using Bridarix.Utils;

namespace RentaZo.DocConverters.StarTransit
{
	/// <summary>
	/// Processing rule definition.
	/// </summary>
	internal class TransitDocProcessRule
	{
		/// <summary>
		/// Holds the single matched code, or the start of the range when CodeRange is true.
		/// </summary>
		public int Code;
		public int CodeRangeEnd;
		/// <summary>
		/// Only the constructors taking a range end set this; otherwise it stays false and
		/// CodeRangeEnd stays 0.
		/// </summary>
		public bool CodeRange;
		public StateEnum State;
		/// <summary>
		/// Constructors without a changestate argument leave this at StateEnum.none, the enum's
		/// default value.
		/// </summary>
		public StateEnum ChangeStateTo; 
		/// <summary>
		/// Left null by every constructor that takes no delegate.
		/// </summary>
		public TransitDocProcessRuleDelegate Process;
		/// <summary>
		/// No constructor sets this, so it is false unless assigned afterwards.
		/// </summary>
		public bool Standalone;

		/// <summary>
		/// Creates one processing rule.
		/// </summary>
		/// <param name="c">Code</param>
		/// <param name="st">State</param>
		public TransitDocProcessRule(int c, StateEnum st)
		{
			Code = c;
			State = st;
		}

		/// <summary>
		/// Creates one processing rule.
		/// </summary>
		/// <param name="c">Code</param>
		/// <param name="ce">Code range end</param>
		/// <param name="st">State</param>
		public TransitDocProcessRule(int c, int ce, StateEnum st)
		{
			Code = c;
			CodeRangeEnd = ce;
			CodeRange = true;
			State = st;
		}
		/// <summary>
		/// Creates one processing rule.
		/// </summary>
		/// <param name="c">Code</param>
		/// <param name="st">State</param>
		/// <param name="changestate">Changed state</param>
		public TransitDocProcessRule(int c, StateEnum st, StateEnum changestate) : this (c, st)
		{
			ChangeStateTo = changestate;
		}

		/// <summary>
		/// Creates one processing rule.
		/// </summary>
		/// <param name="c">Code</param>
		/// <param name="ce">Code range end</param>
        /// <param name="st">State</param>
		/// <param name="changestate">Changed state</param>
		public TransitDocProcessRule(int c, int ce, StateEnum st, StateEnum changestate) : this (c, ce, st)
		{
			ChangeStateTo = changestate;
		}

		/// <summary>
		/// Creates one processing rule.
		/// </summary>
		/// <param name="c">Code</param>
		/// <param name="st">State</param>
		/// <param name="changestate">Changed state</param>
		/// <param name="dlg">Processing delegate</param>
		public TransitDocProcessRule(int c, StateEnum st, StateEnum changestate, TransitDocProcessRuleDelegate dlg) : this (c, st, changestate)
		{
			Process = dlg;
		}

		/// <summary>
		/// Creates one processing rule.
		/// </summary>
		/// <param name="c">Code</param>
		/// <param name="ce">Code range end</param>
		/// <param name="st">State</param>
		/// <param name="changestate">Changed state</param>
		/// <param name="dlg">Processing delegate</param>
		public TransitDocProcessRule(int c, int ce, StateEnum st, StateEnum changestate, TransitDocProcessRuleDelegate dlg) : this (c, ce, st, changestate)
		{
			Process = dlg;
		}

		/// <summary>
		/// Transit export processor states.
		/// </summary>
		internal enum StateEnum
		{
			none,
			FileMetadata,
			SegmentMetadata,
			SegmentContent
		}

		internal delegate void TransitDocProcessRuleDelegate(int matchedControlCode, BridarixStringBuilder buffer, bool mqMrd);
	}

	internal class LanguageFilePXFEntry
	{
#pragma warning disable 1591 // no inline comments are required for a tiny class like this
		public BridarixStringBuilder Content;
		/// <summary>
		/// Every constructor overwrites this, so it is -1 only when -1 is passed in.
		/// </summary>
		public int ControlChar = -1;
        public Type ItemType = Type.other;

		public LanguageFilePXFEntry(int controlChar)
		{
			this.ControlChar = controlChar;
			this.Content = new BridarixStringBuilder();
			// ItemType is computed once here; assigning ControlChar later does not update it.
			ItemType = LanguageFilePXFHelper.GetControlCodeType(this.ControlChar);
		}

		public LanguageFilePXFEntry(int controlChar, BridarixStringBuilder content)
		{
			this.ControlChar = controlChar;
			// A null content becomes an empty builder; otherwise a new builder is built from the
			// argument rather than keeping the caller's instance.
			this.Content = content==null ? new BridarixStringBuilder() : new BridarixStringBuilder(content);
			ItemType = LanguageFilePXFHelper.GetControlCodeType(this.ControlChar);
		}

		public override string ToString()
		{
			// For example, control code 31 with content "abc" gives "0x1Fabc".
			return "0x"+ControlChar.ToString("X")+Content.ToString();
		}

		public string ToExportString()
		{
			// A ControlChar of -1 converts unchecked to the character U+FFFF.
			return ((char)ControlChar)+Content.ToString();
		}

		public void WriteToStream(System.IO.BinaryWriter writer)
		{
			// The code is skipped only for a SegmentContent entry whose ControlChar is -1;
			// otherwise -1 would be written as 65535.
			if (this.ControlChar != -1 || (this.ItemType != Type.SegmentContent))
				writer.Write((UInt16)this.ControlChar);
			writer.Write(this.Content.ToCharArray());
		}

		public LanguageFilePXFEntry Clone()
		{
			// The constructor builds yet another builder from this one, and ItemType is recomputed
			// from the code.
			return new LanguageFilePXFEntry(this.ControlChar, new BridarixStringBuilder(Content));
		}

		public enum Type
		{
			SegmentContent,
			Status,
			ReadonlyFlag,
			EdittedBy,
			MatchRate,
			PenaltyCause,
			Comment,
			Touched,
			SegmDate,
			SegmTime,
			SegmUsername,
			other
		}
	}

	internal class LanguageFilePXFEntryList : System.Collections.Generic.List<LanguageFilePXFEntry>
	{
		/// <summary>
		/// Hides List.Add rather than overriding it, so calls made through a List or IList
		/// reference append without sorting.
		/// </summary>
		public new void Add(LanguageFilePXFEntry item)
		{
			if (this.Count == 0)
			{
				base.Add(item);
				return;
			}

			int index;
			int sortorder = LanguageFilePXFHelper.GetSortOrderOfControlCode(item.ControlChar);

			// Entries whose code has the int.MinValue sort order are appended at the end unsorted.
			if (sortorder == int.MinValue)
			{
				base.Add(item);
				return;
			}

			// Stops at the first entry whose order is equal or greater, so a new item goes before
			// existing entries of the same order; with orders 1, 3, 5 a new 3 lands at index 1.
			for (index = 0; index < this.Count; index++)
				if (sortorder <= LanguageFilePXFHelper.GetSortOrderOfControlCode(this[index].ControlChar)) break;

			if (index == this.Count)
			{
				base.Add(item);
				return;
			}

			this.Insert(index, item);
		}
	}

	internal class SegmentData
	{
		public enum VirtualSegmentJoinStatus { none, JoinStarter, InBetweenJoined, JoinEnder };
		public LanguageFilePXFEntryList Items = new LanguageFilePXFEntryList();
		public RentaZo.DocConverterFramework.Sdk.ExTranslationSegmentStatus Status = new RentaZo.DocConverterFramework.Sdk.ExTranslationSegmentStatus();
		public RentaZo.DocConverterFramework.Sdk.ExSegment Segment = new RentaZo.DocConverterFramework.Sdk.ExSegment();
		public bool Readonly;
		public bool EdittedByFieldPretrans;
        public bool SegmentStatusFieldIsTranslated;
		public VirtualSegmentJoinStatus VirtualSegmentJoin;
		public bool Editted;
		public System.DateTime EdittedDate = System.DateTime.MinValue;
        /// <summary>
        /// Lets binary-serialized data that lacks this field deserialize without error, leaving the
        /// field unset.
        /// </summary>
        [System.Runtime.Serialization.OptionalField]
        public System.DateTime FirstTransDate = System.DateTime.MinValue;
        public string ImportedAsLabel = "L-1";

        /// <summary>
        /// The getter returns the first SegmentContent entry's own builder, so editing it edits the
        /// entry, or null when there is none.
        /// </summary>
        public virtual BridarixStringBuilder Content
        {
            get
            {
                foreach (LanguageFilePXFEntry itm in Items)
                {
                    if (itm.ItemType == LanguageFilePXFEntry.Type.SegmentContent)
                        return itm.Content;
                }
                return null;
            }
            set
            {
                // The setter gives the same builder instance to every SegmentContent entry and
                // creates no entry when none exists.
                foreach (LanguageFilePXFEntry itm in Items)
                {
                    if (itm.ItemType == LanguageFilePXFEntry.Type.SegmentContent)
                        itm.Content = value;
                }
            }
        }

        /// <summary>
        /// Returns the first entry of the given type; otherwise a new entry is created from
        /// insertControlCode and added in sort order.
        /// </summary>
        public LanguageFilePXFEntry MakeSureHasItem(LanguageFilePXFEntry.Type itemType, int insertControlCode)
        {
            LanguageFilePXFEntry entry;
            foreach (LanguageFilePXFEntry itm in Items)
            {
                if (itm.ItemType == itemType)
                    return itm;
            }
            entry = new LanguageFilePXFEntry(insertControlCode);
            // The check runs before Items.Add, so a mismatching code throws and leaves the list
            // unchanged.
            if (itemType != entry.ItemType)
                throw new ArgumentException($"The control code to be inserted is not in the range specified by the item type.", nameof(insertControlCode));
            Items.Add(entry);
            return entry;
        }

        public void RemoveIfHasItem(LanguageFilePXFEntry.Type itemType)
        {
            for (int i=0; i<this.Items.Count; i++)
            {
                if (this.Items[i].ItemType == itemType)
                {
                    this.Items.RemoveAt(i);
                    // Stepping back after RemoveAt keeps the index on the element shifted into
                    // place, so adjacent matches are not skipped and every entry of the type is
                    // removed.
                    i--;
                }
            }
        }
	}
#pragma warning restore 1591 // no inline comments are required for a tiny class like this
}
