using System;
using System.Collections.Generic;

namespace RentaZo.Controls.WPF.ProjectTemplate
{
    /// <summary>
    /// Carries the inputs for LiveDocSelectorView: every live doc offered, the ones already in the
    /// project, and the callback that receives the new project list after each change.
    /// </summary>
    public class LiveDocSelectorContentInfo
    {
        /// <summary>
        /// Gets the available live docs.
        /// </summary>
        public List<LiveDocInfo> AvailableLiveDocs { get; private set; }

        /// <summary>
        /// Gets the project live docs.
        /// </summary>
        public List<LiveDocInfo> ProjectLiveDocs { get; private set; }

        /// <summary>
        /// Gets the on project live docs changed.
        /// </summary>
        public OnProjectLiveDocsChangedDelegate OnChanged { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LiveDocSelectorContentInfo"/> class.
        /// </summary>
        /// <param name="availableLiveDocs">The available live docs.</param>
        /// <param name="projectLiveDocs">The project live docs.</param>
        /// <param name="onChanged">The on changed. (Parameter: List<LiveDocInfo>, the live docs is the project live docs)</param>
        public LiveDocSelectorContentInfo(List<LiveDocInfo> availableLiveDocs, List<LiveDocInfo> projectLiveDocs, OnProjectLiveDocsChangedDelegate onChanged)
        {
            this.AvailableLiveDocs = availableLiveDocs;
            this.ProjectLiveDocs = projectLiveDocs;
            this.OnChanged = onChanged;
        }

        /// <summary>
        /// Receives the full current project list, not just the item that changed.
        /// </summary>
        public delegate void OnProjectLiveDocsChangedDelegate(List<LiveDocInfo> projectLiveDocs);
    }

    /// <summary>
    /// Plain data for one live doc; the selector matches project and available entries by Id, not
    /// by Name.
    /// </summary>
    public class LiveDocInfo
    {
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
        public List<string> Languages { get; private set; }

        /// <summary>
        /// Gets the URL.
        /// </summary>
        public string Url { get; private set; }

        /// <summary>
        /// Only the five-argument constructor sets this; the four-argument one leaves it false.
        /// </summary>
        public bool ShowLocation { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="LiveDocInfo"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="name">The name of the live doc.</param>
        /// <param name="languages">The languages.</param>
        /// <param name="url">The URL.</param>
        /// <param name="showLocation">Whether the selector UI shows the URL in brackets before the name.</param>
        public LiveDocInfo(Guid id, string name, List<string> languages, string url, bool showLocation)
        {
            Id = id;
            Name = name;
            Languages = languages;
            Url = url;
            ShowLocation = showLocation;
        }

        /// <summary>
        /// ShowLocation stays false here, so lists built with this overload lose the bracketed URL
        /// in the display name.
        /// </summary>
        public LiveDocInfo(Guid id, string name, List<string> languages, string url)
        {
            Id = id;
            Name = name;
            Languages = languages;
            Url = url;
        }
    }
}
