// Missing from the first commit (no part holds it): the view model of one termbase in DuplicatedTBEntyControl's list,
// written from that control and its markup (ProjectInfo, Entries, State, RefreshState, AddHits).
namespace RentaZo.Termbase.GUI.Edit
{
    using RentaZo.Languages;
    using RentaZo.Termbase.Common;

    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    public enum TBState
    {
        OK,
        LookupError
    }

    public class TBViewModel : INotifyPropertyChanged
    {
        public TBViewModel(TBProjectInfo projectInfo, Language sourceLanguage, Language targetLanguage)
        {
            ProjectInfo = projectInfo;
            Entries = new List<TBEntryViewModel>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public TBProjectInfo ProjectInfo { get; }

        public List<TBEntryViewModel> Entries { get; }

        public TBState State { get; set; }

        /// <summary>
        /// One row an entry: a hit on an entry already listed (found by its source and its target term) adds nothing.
        /// </summary>
        public void AddHits(TBHit[] hits, bool searchInSource)
        {
            if (hits == null)
                return;
            foreach (TBHit hit in hits)
            {
                if (hit?.Entry == null || Entries.Any(e => e.Entry.ID == hit.Entry.ID))
                    continue;
                Entries.Add(new TBEntryViewModel(hit));
            }
        }

        public void RefreshState()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(State)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Entries)));
        }
    }

    public class TBEntryViewModel
    {
        public TBEntryViewModel(TBHit hit)
        {
            Hit = hit;
        }

        public TBHit Hit { get; }

        public TBEntry Entry => Hit.Entry;

        /// <summary>Whether the new entry is merged into this one (the merge image toggles it).</summary>
        public bool MergeWithTerm { get; set; }

        public override string ToString() => Hit.SourceTerm + " - " + Hit.TargetTerm;
    }
}
