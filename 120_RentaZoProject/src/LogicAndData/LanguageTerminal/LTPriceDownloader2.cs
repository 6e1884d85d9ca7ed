/*
 * Adds a cached-data getter to the partial downloader interface and defines the result codes for
 * fetching a profile URL.
 */
using System.Threading.Tasks;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Project.ServerProject.Finances.PeopleAndPrices;

namespace RentaZo.Project.LogicAndData.LanguageTerminal
{
    public partial interface ILTProjectDataDownloader
    {
        // Download() is declared in ILTProjectDataDownloader.cs.

        LTProjectData GetCachedData();
    }

    internal enum GetProfileUrlResultCodes
    {
        Success,
        InvalidSession,
        Unknown
    }
}
