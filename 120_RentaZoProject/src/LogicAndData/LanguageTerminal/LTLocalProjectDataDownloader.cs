using System.Linq;
using System.Threading.Tasks;

using RentaZo.Controls.LanguageTerminal.Cache;
using RentaZo.Controls.LanguageTerminal.PersistedData;
using RentaZo.Controls.LanguageTerminal.ProxyWrappers;
using RentaZo.Common.LanguageTerminal.Data;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
    /// <summary>
    /// Represents a downloader for project data, using local APIs.
    /// </summary>
    public class LTLocalProjectDataDownloader: ILTProjectDataDownloader
    {
		/// <summary>
		/// Download the project data from a Local server.
		/// </summary>
		public async Task<LTProjectData> Download()
		{
            LTProjectData data = new LTProjectData();

            // The three downloads run one after another on a worker thread so the caller's thread
            // is not blocked; any exception surfaces when the task is awaited.
            await Task.Factory.StartNew(() =>
            {
                data.Clients = UserServiceWrapper.DownloadClients();
                data.LanguagePairs = UserServiceWrapper.DownloadLanguagePairs();
                data.Subjects = UserServiceWrapper.DownloadSubjects();
            });

            // The cache is written only after all three lists arrive, so a failed download leaves
            // the previous cache untouched.
            this.updateStoredPreferences(data);

			return data;
		}

        /// <summary>
        /// Gets the project data from the cache
        /// </summary>
        public LTProjectData GetCachedData()
        {
            // Clients and subjects come from the project meta cache while language pairs come from
            // the language cache, mirroring how updateStoredPreferences splits them.
            LTLocalLanguageCache languageCache = LTLocalCacheManager.LoadLanguages();
            LTLocalProjectMetaCache projectMetaCache = LTLocalCacheManager.LoadProjectMeta();
         
            LTProjectData data = new LTProjectData()
            {
                Clients = projectMetaCache.Clients,
                LanguagePairs = languageCache.LanguagePairs,
                Subjects = projectMetaCache.Subjects
            };

            return data;
        }
        
		/// <summary>
		/// Updates the project data cached locally on the machine.
		/// </summary>
		/// <param name="newData">The new project data.</param>
		void updateStoredPreferences(LTProjectData newData)
		{
            // Each cache is loaded first and only its relevant lists are replaced, so any other
            // data stored in it survives the save.
            var projectMetadata = LTLocalCacheManager.LoadProjectMeta();
            projectMetadata.Clients = newData.Clients;
            projectMetadata.Subjects = newData.Subjects;
            LTLocalCacheManager.SaveProjectMeta(projectMetadata);

            var languages = LTLocalCacheManager.LoadLanguages();
            languages.LanguagePairs = newData.LanguagePairs;
            LTLocalCacheManager.SaveLanguages(languages);
        }
	}
}
