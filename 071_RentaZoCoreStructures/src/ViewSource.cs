using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Bridarix.Utils;
using Bridarix.Utils.Serialization;

namespace RentaZo.CoreStructures
{
    /// <summary>
    /// Maps each corpus row, by natural index, to the member document and the row within it that
    /// the row came from. Neither collection can be replaced after construction.
    /// </summary>
    public class ViewSource : ICompactSerializable
    {
        private ReadOnlyCollection<Guid> memberDocuments;
        private ReadOnlyCollection<RowOrigin> rowInfos;
        public readonly bool ContainsAllRowsOfMemberDocuments;

        /// <summary>
        /// The native, natural-sorted list of the document original GUIDs (native row order) representing (part of) the corpus.
        /// </summary>
        public ReadOnlyCollection<Guid> MemberDocuments
        {
            get { return memberDocuments; }
        }

        /// <summary>
        /// Original row index and original document id for corpus row idx (idx is natural indexed).
        /// </summary>
        public ReadOnlyCollection<RowOrigin> RowSourceInfos
        {
            get { return rowInfos; }
        }

        /// <summary>
        /// Original document guid for corpus row idx (idx is natural indexed).
        /// </summary>
        public Guid GetSrcDocumentGuidForRow(int idx)
        {
            // DocumentIndex is a position in memberDocuments. The public constructor rejects rows
            // whose index falls outside it, so for those instances this lookup stays in range.
            short docIdx = rowInfos[idx].DocumentIndex;
            return memberDocuments[docIdx];
        }

        /// <summary>
        /// Original document row index for corpus row idx (idx is natural indexed).
        /// </summary>
        public int GetSrcDocumentRowIdxForRow(int idx)
        {
            return rowInfos[idx].RowIndex;
        }

        /// <param name="containsAllRowsOfDocs">True if this view source includes all the rows from the source documents (i.e.: the view contains no filtered rows).
        /// In this case we can use the true original row index to reference the rows here.</param>
        public ViewSource(IList<Guid> memberDocuments, IList<RowOrigin> rowInfo, bool containsAllRowsOfDocs = false)
        {
            // Both arguments are checked before anything is assigned, so a failed call leaves no
            // half-built object.
            if (memberDocuments == null)
            {
                throw new ArgumentNullException("memberDocuments");
            }

            if (rowInfo == null)
            {
                throw new ArgumentNullException("rowInfo");
            }

            foreach (RowOrigin ri in rowInfo)
            {
                // Every row must point at an existing member document. With 3 documents,
                // DocumentIndex must be 0, 1 or 2.
                if ((ri.DocumentIndex < 0) || (ri.DocumentIndex >= memberDocuments.Count))
                {
                    throw new ArgumentException("Row information references invalid document.");
                }
            }

            // ReadOnlyCollection wraps the given lists rather than copying them, so later changes
            // to the caller's lists show through here.
            this.memberDocuments = new ReadOnlyCollection<Guid>(memberDocuments);
            this.rowInfos = new ReadOnlyCollection<RowOrigin>(rowInfo);
            ContainsAllRowsOfMemberDocuments = containsAllRowsOfDocs;
        }

        /// <summary>
        /// Indicates if the view source contains document sources at all.
        /// </summary>
        public bool IsEmpty
        {
            get { return rowInfos.Count == 0; }
        }

        /// <summary>
        /// Returns the id in the given paging range, which are sorted by their native order.
        /// </summary>
        /// <param name="start">Start id in the natural order (inclusive index in the total collection).</param>
        /// <param name="len">Number of rows we'll sort in total.</param>
        /// <returns>Sorted ids from the original segment id. (The return array length is [0, len]).</returns>
        public int[] GetIndicesForNaturalSort(int start, int len)
        {
            // Corpus ids start to start+len-1 are reordered by document index, then by row index.
            // With start=10, len=3 and rows 10:(1,5), 11:(0,7), 12:(1,2), the result is [11, 12,
            // 10].
            var ret = new int[len];
            for (int i = 0; i < len; ++i)
            {
                ret[i] = start + i;
            }

            // The comparer returns 0 only for two rows with equal document and row index.
            Array.Sort(ret, new FuncIComparer<int>(delegate(int i, int j)
            {
                return rowInfos[i].DocumentIndex < rowInfos[j].DocumentIndex ? -1 : rowInfos[i].DocumentIndex > rowInfos[j].DocumentIndex ? 1 :
                     rowInfos[i].RowIndex < rowInfos[j].RowIndex ? -1 : rowInfos[i].RowIndex > rowInfos[j].RowIndex ? 1 : 0;
            }));

            return ret;
        }

        /// <summary>
        /// Returns the natural ordered <c>RowOrigin</c> list.
        /// </summary>
        public List<RowOrigin> GetNaturalSortedRowInfo(out int[] keys)
        {
            // keys[i] is the corpus row placed at position i of the returned list.
            keys = GetIndicesForNaturalSort(0, rowInfos.Count);
            var ret = new List<RowOrigin>();
            for (int i = 0; i < keys.Length; ++i)
            {
                ret.Add(rowInfos[keys[i]]);
            }

            return ret;
        }

        # region ICompactSerializable Members

        public void CompactSave(ByteBuffer buf)
        {
            var helper = new CompactSerializationHelper(buf, false, false);
            // Flag 1 carries ContainsAllRowsOfMemberDocuments. The loading constructor reads the
            // same flag before either array, so the two must keep this order.
            if (ContainsAllRowsOfMemberDocuments)
            {
                helper.SetFlag(1);
            }

            helper.SaveFlags();

            buf.CompactSaveArray(MemberDocuments);
            // The false here must match the false passed to CreateAndCompactLoadArray when
            // loading.
            buf.CompactSaveArray(RowSourceInfos, false);
            
        }

        /// <summary>
        /// Reads in the order CompactSave writes: flags, document GUIDs, then row origins.
        /// </summary>
        public ViewSource(ByteBuffer buf)
        {
            var helper = new CompactSerializationHelper(buf);
            ContainsAllRowsOfMemberDocuments = helper.IsFlagSet(1);
            memberDocuments = new ReadOnlyCollection<Guid>(buf.CreateAndCompactLoadArrayGuid());
            rowInfos = new ReadOnlyCollection<RowOrigin>(buf.CreateAndCompactLoadArray(false, x => new RowOrigin(x)));
            if (helper.GetSkipBytes()) helper.SkipToEndOfSkipRegion();
        }

        #endregion
    }
}
