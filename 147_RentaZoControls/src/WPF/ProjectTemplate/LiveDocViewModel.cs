using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.Controls.WPF.Common;

namespace RentaZo.Controls.WPF.ProjectTemplate
{
    /// <summary>
    /// One row in the live doc selector, with its project membership and filter visibility.
    /// </summary>
    public class LiveDocViewModel : ViewModelBase
    {
        /// <summary>
        /// Lets a row tell its owner about a toggle without depending on the concrete selector
        /// type.
        /// </summary>
        public interface ILiveDocSelectorViewModel
        {
            void AddLiveDoc(LiveDocViewModel model);

            void RemoveLiveDoc(LiveDocViewModel model);
        }

        private bool isInProject;
        private bool visible;
        private ILiveDocSelectorViewModel liveDocSelectorViewModel;

        /// <summary>
        /// Gets the id.
        /// </summary>
        public Guid Id { get; private set; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public String Name { get; private set; }

        /// <summary>
        /// Gets the language pairs with the form of fromLanguage to toLanguage
        /// </summary>
        public List<String> Languages { get; private set; }

        /// <summary>
        /// Gets the URL.
        /// </summary>
        public String Url { get; private set; }

        public bool ShowLocation { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LiveDocViewModel"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The name.</param>
        /// <param name="languages">The languages.</param>
        /// <param name="url">The URL.</param>
        /// <param name="showLocation">True if the URL is shown in the display name</param>
        /// <param name="isInProject">if set to <c>true</c> [is in project].</param>
        /// <param name="liveDocSelectorViewModel">The live doc selector view model.</param>
        public LiveDocViewModel(Guid id, string name, List<String> languages, string url, bool showLocation, bool isInProject, ILiveDocSelectorViewModel liveDocSelectorViewModel)
        {
            this.Id = id;
            this.Name = name;
            this.Languages = languages;
            this.Url = url;
            this.ShowLocation = showLocation;
            this.isInProject = isInProject;
            this.liveDocSelectorViewModel = liveDocSelectorViewModel;
            // Rows start visible because the filter text starts empty.
            this.visible = true;
        }

        /// <summary>
        /// Gets the languages.
        /// </summary>
        public string LanguageList
        {
            get
            {
                // Returns an empty string when there are no languages, so no "()" is shown; a null
                // Languages list throws.
                if (Languages.Count <= 0)
                {
                    return String.Empty;
                }
                // For example, two pairs give "(en-de, en-fr)".
                return String.Format("({0})", String.Join(", ", Languages.ToArray()));
            }
        }

        public string DisplayName
        {
            get
            {
                if (ShowLocation == true)
                {
                    return String.Format("[{0}] {1}", Url, Name);
                }
                else
                {
                    return Name;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether this live doc is in the project.
        /// </summary>
        public bool IsInProject
        {
            get
            {
                return isInProject;
            }
            set
            {
                // The field is set before the owner is notified, because the owner rebuilds the
                // project list from IsInProject and needs the new value. The owner is notified
                // even when the value does not change.
                this.isInProject = value;

                if (isInProject)
                {
                    liveDocSelectorViewModel.AddLiveDoc(this);
                }
                else
                {
                    liveDocSelectorViewModel.RemoveLiveDoc(this);
                }

                RaisePropertyChanged("IsInProject");
            }
        }

        /// <summary>
        /// Gets or sets whether this live doc is visible in the live doc selector.
        /// </summary>
        public bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                this.visible = value;
                RaisePropertyChanged("Visible");
            }
        }
    }
}
