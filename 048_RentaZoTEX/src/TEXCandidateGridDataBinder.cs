namespace RentaZo.TEX
{
using System;
using System.Collections.Generic;
using System.Linq;

using Controls;
using Bridarix.Utils;
using Languages;
using RentaZo.TEX.Data;

using Common;

/// <summary>A class democratically providing view info to the TEX grid.</summary>
public class TEXCandidateGridDataBinder : IGridDataBinder<Candidate>
{
    #region Private data
    private TEXDocument doc;
    private String sourceLangCode;
    #endregion

    /// <summary>Construction from the data parts of the TEX document (the others
    /// will be provided in delegates).</summary>
    /// <param name="doc">The TEXDocument that hosts the candidates.</param>
    /// <param name="sourceLangCode">Language code of source.</param>
    public TEXCandidateGridDataBinder(TEXDocument doc, String sourceLangCode)
    {
        this.doc = doc;
        this.sourceLangCode = sourceLangCode;

        // Maxima start at zero, so with no candidates every column is sized as for a one-digit
        // value.
        Int32 maxCandID = 0;
        Int32 maxCount = 0;
        double maxScore = 0;
        Int32 maxSrcLength = 0;

        foreach (Candidate cand in doc.Data.Candidates)
        {
            maxCandID = Math.Max(maxCandID, cand.ID);
            maxCount = Math.Max(maxCount, cand.CountWithChildren);
            maxScore = Math.Max(maxScore, cand.Score);
            maxSrcLength = Math.Max(maxSrcLength, cand.SourceLength);
        }

        GetMaxLabelObjects(maxCandID, maxCount, maxScore, maxSrcLength);
    }
    #region State info

    /// <summary>Current text filter.</summary>
    public String CurrentFilter { get; set; } = "";

    /// <summary>Decides if only candidates with TB results should be shown.</summary>
    public Boolean OnlyWithTBResults
    {
        get { return doc.TEXSessionInfo.OnlyWithTBResults; }
        set { doc.TEXSessionInfo.OnlyWithTBResults = value; }
    }

    /// <summary>Says if we have filtering or not.</summary>
    public Boolean HasFilter { get { return !String.IsNullOrEmpty(this.CurrentFilter); } }

    private Boolean matchesFilter(Candidate candidate)
    {
        // The TB-results condition applies before the text filter and is not relaxed for merged
        // children.
        if (this.OnlyWithTBResults && !candidate.HasRegularTBLookup) 
            return false;
        if (!this.HasFilter) return true;
        foreach (Term t in candidate.SourceTerms)
        {
            if (t.AsString(this.sourceLangCode).IndexOf(this.CurrentFilter, StringComparison.InvariantCultureIgnoreCase) != -1)
                return true;
        }
        // The text filter matches case-insensitively on any source term, the original source term,
        // or recursively any merged child.
        if (candidate.OriginalSourceTerm.AsString(this.sourceLangCode).IndexOf(this.CurrentFilter, StringComparison.InvariantCultureIgnoreCase) != -1)
            return true;
        if (candidate.MergedCandidates != null)
        {
            foreach (Candidate childCandidate in candidate.MergedCandidates)
            {
                if (this.matchesFilter(childCandidate)) return true;
            }
        }
        return false;
    }

    internal void doFilter(String filter, Boolean onlyWithTBResults)
    {
        this.CurrentFilter = filter;
        // Setting this writes into the session info, so the choice is kept with the session.
        this.OnlyWithTBResults = onlyWithTBResults;
        this.Init();
    }

    /// <summary>
    /// labels with the maximum necessary size, for GridLayout calc
    /// </summary>
    internal Dictionary<TEXCandidateRow.HeaderColumn, object> MaxLabelObjects { get; private set; }

    /// <summary>
    /// Widths come from digit counts: count 12345 gives Log10 of about 4.09, so 4, and a label of
    /// five 9s. Values under 10 are raised to one digit, so they give "99".
    /// </summary>
    private void GetMaxLabelObjects(Int32 ID, Int32 count, double score, Int32 length)
    {
        MaxLabelObjects = new Dictionary<TEXCandidateRow.HeaderColumn, object>();
        var labelLength = (Int32)Math.Log10(count);
        if (labelLength > 10) labelLength = 10;
        if (labelLength <= 0) labelLength = 1;
        var digits = "";
        for (var i = 0; i != labelLength + 1; i++)
            digits += "9";
        digits += "";
        MaxLabelObjects[TEXCandidateRow.HeaderColumn.Count] = digits;
        labelLength = (Int32)Math.Log10(score);
        if (labelLength > 10) labelLength = 10;
        if (labelLength <= 0) labelLength = 1;
        digits = "";
        for (var i = 0; i != labelLength + 1; i++)
            digits += "9";
        digits += ".99";
        MaxLabelObjects[TEXCandidateRow.HeaderColumn.Score] = digits;
        labelLength = (Int32)Math.Log10(score);
        if (labelLength > 10) labelLength = 10;
        if (labelLength <= 0) labelLength = 1;
        digits = "";
        for (var i = 0; i != labelLength + 1; i++)
            digits += "9";
        digits += ".99";
        MaxLabelObjects[TEXCandidateRow.HeaderColumn.Length] = digits;
        MaxLabelObjects[TEXCandidateRow.HeaderColumn.Status] = "Candidate";
        MaxLabelObjects[TEXCandidateRow.HeaderColumn.Hides] = "Hides";
        // This replaces the digit string stored for Length above, so the Length column is sized by
        // the word "Length".
        MaxLabelObjects[TEXCandidateRow.HeaderColumn.Length] = "Length";
    }
    #endregion


    /// <summary>Init the binder.</summary>
    public void Init()
    {
        this.cFiltered = new List<int>();
        for (Int32 i = 0; i < this.cSorted.Count; i++)
        {
            Candidate C = this.doc.Data.Candidates[cSorted[i]];
            // Candidates merged into another are never listed on their own; cFiltered holds
            // positions in cSorted, not candidate indexes.
            if ((C.MergedInto == null) && this.matchesFilter(C))
                cFiltered.Add(i);
        }

    }

    #region Sorting & Filtering

    private List<int> cSorted;
    private List<int> cFiltered;

    private Int32 Comparison(Int32 x, Int32 y)
    {
        var column = this.doc.TEXSessionInfo.SortColumn;
        var ascending = this.doc.TEXSessionInfo.SortAscending;
        var c1 = this.doc.Data.Candidates[x];
        var c2 = this.doc.Data.Candidates[y];
        // OK is -1 for ascending because the comparisons below are written c2 against c1, which is
        // descending order.
        int OK = (ascending == true ? -1 : 1);
        if (c1.Status != c2.Status)
        {
            // Status groups always come first, in descending status value, whatever the sort
            // direction; the chosen column only orders within a group.
            return ((Int32)c2.Status).CompareTo((Int32)c1.Status);
        }
        else
            switch (column)
            {
                case TEXCandidateRow.HeaderColumn.Length:
                    return OK * c2.SourceLength.CompareTo(c1.SourceLength);
                case TEXCandidateRow.HeaderColumn.Count:
                    return OK * c2.CountWithChildren.CompareTo(c1.CountWithChildren);
                case TEXCandidateRow.HeaderColumn.Score:
                    return OK * c2.Score.CompareTo(c1.Score); ;
                case TEXCandidateRow.HeaderColumn.Hides:
                    return OK * c2.HidingShorter.CompareTo(c1.HidingShorter);
                case TEXCandidateRow.HeaderColumn.Source:
                    return OK * c2.GetSourceString(sourceLangCode).CompareTo(c1.GetSourceString(sourceLangCode));
                case TEXCandidateRow.HeaderColumn.SourceExample:
                    return OK * c2.GetSourceExampleString().CompareTo(c1.GetSourceExampleString());
                case TEXCandidateRow.HeaderColumn.Target:
                    return OK * c2.GetTargetString(Candidate.ActualTargetLanguage.LangCode).CompareTo(c1.GetTargetString(Candidate.ActualTargetLanguage.LangCode));
                case TEXCandidateRow.HeaderColumn.TargetExample:
                    return OK * c2.GetTargetExampleString(Candidate.ActualTargetLanguage.LangCode).CompareTo(c1.GetTargetExampleString(Candidate.ActualTargetLanguage.LangCode));
                default:
                    return 0;
            }
    }
     /// <summary>Sorts the displayed candidates on any criterion.</summary>
    public void Sort()
    {
        // Sort must run before Init, RowCount or the indexer, because they all read cSorted and
        // cFiltered.
        this.cSorted = new List<int>(doc.Data.Candidates.Count);
        for (Int32 i = 0; i < doc.Data.Candidates.Count; i++) this.cSorted.Add(i);
        this.cSorted.Sort(this.Comparison);
        this.Init();
    }

    #endregion

    #region IGridDataBinder<Candidate> Members

    /// <summary>The count of rows in the underlying data structure.</summary>
    public Int32 RowCount { get { return cFiltered.Count; } }
    /// <summary>The upper bound of row numbers.</summary>
    public Int32 MaxRowNumber { get { return cFiltered.Count + 1; } }
    /// <summary>Returns the original row number of the specified row.</summary>
    public Int32 GetOriginalRowNumber(Int32 row) { return row; }

    /// <summary>The row at the specified index.</summary>
    public Candidate this[Int32 rowIX]
    {
        // Row index to candidate takes two steps: filtered position, then sorted position, then
        // the index into Candidates.
        get { return this.doc.Data.Candidates[cSorted[cFiltered[rowIX]]]; }
        set { this.doc.Data.Candidates[cSorted[cFiltered[rowIX]]] = value; }
    }

    /// <summary>Forces the binder instance to save the data.</summary>
    public void ForceSaveData()
    {
        doc.OnSaveDocument(null);
    }

    /// <summary>Is the specified row updated on the backend? (If true, the view should be updated.)</summary>
    public Boolean IsRowUpdated(Int32 rowIX) { return this.doc.Data.Candidates[this.cSorted[cFiltered[rowIX]]].Updated; }

    /// <summary>Clears the flag that says the data item was updated.</summary>
    public void ClearUpdateFlag(Int32 rowIX) { this.doc.Data.Candidates[this.cSorted[cFiltered[rowIX]]].Updated = false; }

    /// <summary>Tells the binder instance that the view is (currently) a fixed point.</summary>
    public void DataUpdateReadyOnView()
    {
    }

    /// <summary>Fire this event when you want the view to update with the data.</summary>
    public event IGridDataBinderDataUpdatedHandler DataUpdated;
    /// <summary>Forces the view to update. It's useful for cases when the control gets a reference to
    /// the data once again. (e.g. Rebuild())</summary>
    public void UpdateView() { if (this.DataUpdated != null) this.DataUpdated(false); }

    #endregion

    /// <summary>Returns the array index of the specified row's data.</summary>
    public Int32 IXFromID(Int32 ID)
    {
        // Linear search over visible rows only; a filtered-out or merged candidate gives -1.
        for (Int32 i = 0; i < this.RowCount; i++)
        {
            if (this[i].ID == ID) 
                return i;
        }
        return -1;
    }
}
}
