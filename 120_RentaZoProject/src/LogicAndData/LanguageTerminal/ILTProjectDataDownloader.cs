using RentaZo.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
    /// <summary>
    /// Contains data relevant for creating a LT project.
    /// </summary>
    public class LTProjectData
    {
        /// <summary>
        /// All the clients the user can select from.
        /// </summary>
        public List<Common.LanguageTerminal.Data.LTClient> Clients { get; set; }

        /// <summary>
        /// A list of all domains the user can select from.
        /// </summary>
        public List<Common.LanguageTerminal.Data.LTDomain> Domains { get; set; }

        /// <summary>
        /// All languages the user can select from.
        /// </summary>
        public List<Common.LanguageTerminal.Data.LTLanguagePair> LanguagePairs { get; set; }

        /// <summary>
        /// Holds the available source language codes.
        /// </summary>
        public List<string> SourceLangCodes { get; set; }

        /// <summary>
        /// Holds available subjects.
        /// </summary>
        public List<Common.LanguageTerminal.Data.LTSubject> Subjects { get; set; }

        /// <summary>
        /// Holds available target language codes
        /// </summary>
        public List<string> TargetLangCodes { get; set; }
    }

    /// <summary>
    /// acquires a  project data downloader.
    /// </summary>
    public class LTProjectDataDownloaderFactory
    {
        /// <summary>
        /// Aquires a downloader.
        /// </summary>
        public static ILTProjectDataDownloader CreateDownloader(string serverAddress)
        {
            // Local addresses are served by the local downloader; any other address goes to the
            // online downloader bound to that address.
            if (Defines.IsMyComputerUrl(serverAddress))
            {
                return new LTLocalProjectDataDownloader();
            }
            else
            {
                return new LTOnlineProjectDataDownloader(serverAddress);
            }
        }
    }

    /// <summary>
    /// Defines an interface for downloading data needed to create a LT project.
    /// </summary>
    public partial interface ILTProjectDataDownloader
    {
        /// <summary>
        /// Downloads the relevant data for creating an LT project.
        /// </summary>
        /// <returns>A LTProjectData instance.</returns>
        Task<LTProjectData> Download();
    }
}
