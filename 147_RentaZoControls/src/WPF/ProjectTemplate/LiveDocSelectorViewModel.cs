/*
 * Turns a LiveDocSelectorContentInfo into one sorted list of LiveDocViewModel entries, each
 * flagged by whether it is already in the project, and acts as the parent that each entry calls
 * back into. Setting FilterText toggles each entry's Visible flag. When an entry's IsInProject
 * changes, AddLiveDoc or RemoveLiveDoc rebuilds the whole project list from the flags and hands it
 * to the OnChanged delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Controls.WPF.ProjectTemplate
{
    public class LiveDocSelectorViewModel : ViewModelBase, LiveDocViewModel.ILiveDocSelectorViewModel
    {
        /// <summary>
        /// Taken from the content info; both add and remove call it with the full project list, not
        /// with the changed entry alone.
        /// </summary>
        private LiveDocSelectorContentInfo.OnProjectLiveDocsChangedDelegate onChanged;

        private string filterText;

        /// <summary>
        /// Gets the live doc view models.
        /// </summary>
        public ObservableCollection<LiveDocViewModel> LiveDocs { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LiveDocSelectorViewModel"/> class.
        /// </summary>
        /// <param name="contentInfo">The content info.</param>
        public LiveDocSelectorViewModel(LiveDocSelectorContentInfo contentInfo)
        {
            this.onChanged = contentInfo.OnChanged;
            this.filterText = String.Empty;

            List<LiveDocViewModel> models = new List<LiveDocViewModel>();

            // An available doc whose Id is already in the project list is skipped here, so it
            // appears once, taken from the project list with IsInProject true.
            foreach (LiveDocInfo ld in contentInfo.AvailableLiveDocs)
            {
                if (!contentInfo.ProjectLiveDocs.Any
                    ((pld) =>
                        {
                            return pld.Id.Equals(ld.Id);
                        }
                     ))
                {
                    models.Add(new LiveDocViewModel(ld.Id, ld.Name, ld.Languages, ld.Url, ld.ShowLocation, false, this));
                }
            }

            // Project docs are added even when they are missing from the available list.
            foreach (LiveDocInfo pld in contentInfo.ProjectLiveDocs)
            {
                models.Add(new LiveDocViewModel(pld.Id, pld.Name, pld.Languages, pld.Url, pld.ShowLocation, true, this));
            }

            // The list is sorted by Name only once; later changes to IsInProject or Visible do not
            // reorder it.
            LiveDocs = new ObservableCollection<LiveDocViewModel>(models.OrderBy((ld) => ld.Name));
        }

        /// <summary>
        /// Gets or sets the filter text.
        /// </summary>
        public string FilterText 
        {
            get
            {
                return filterText;
            }
            set
            {
                this.filterText = value;
                foreach (LiveDocViewModel ld in LiveDocs)
                {
                    // Case-insensitive substring match: with the filter "doc", an entry named
                    // "LiveDoc A" stays visible; an empty or null filter shows every entry.
                    ld.Visible = String.IsNullOrEmpty(this.filterText) || ld.Name.ToLower().Contains(this.filterText.ToLower());
                }
                RaisePropertyChanged("FilterText");
            }
        }

        /// <summary>
        /// Adds the live doc.
        /// </summary>
        /// <param name="model">The model.</param>
        public void AddLiveDoc(LiveDocViewModel model)
        {
            // The list is rebuilt from every entry whose IsInProject is true, and it already
            // includes the toggled entry because the setter assigns the flag before calling here.
            // The four-argument LiveDocInfo constructor leaves ShowLocation false in the reported
            // items.
            this.onChanged(
                this.LiveDocs.Where((ld) => ld.IsInProject).Select((pld) => new LiveDocInfo(pld.Id, pld.Name, pld.Languages, pld.Url)).ToList()
            );
        }

        /// <summary>
        /// Removes the live doc.
        /// </summary>
        /// <param name="model">The model.</param>
        public void RemoveLiveDoc(LiveDocViewModel model)
        {
            // Same rebuild as AddLiveDoc; the entry just set to false is already left out.
            this.onChanged(
                this.LiveDocs.Where((ld) => ld.IsInProject).Select((pld) => new LiveDocInfo(pld.Id, pld.Name, pld.Languages, pld.Url)).ToList()
            );
        }
    }
}
