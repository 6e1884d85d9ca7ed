/*
 * Declares the application-wide preferences: paths for TM, TB, corpus, pending muse and muse
 * storage, a custom temp folder with its switch, serial hiding, the API client options and a
 * validity check.
 */
namespace RentaZo.Controls.Application.GlobalSettings
{
    public interface IAppPreferences
    {
        string TMPath { get; set; }

        string TBPath { get; set; }

        string CorpusPath { get; set; }

        string PendingMusePath { get; set; }

        string MusePath { get; set; }

        bool UseCustomTempFolder { get; set; }

        string CustomTempFolder { get; set; }

        bool HideSerial { get; set; }

        /// <summary>
        /// The API client options are typed as string, unlike the bool flags, so a caller has to
        /// parse any port, port list or timeout it reads here.
        /// </summary>
        string AcceptOnlyTrustedCertForApiClient { get; set; }

        string UseRentazoApiClient { get; set; }

        string RentazoApiClientPort { get; set; }

        string RentazoApiClientPreferredPorts { get; set; }

        string RentaZoApiClientTimeout { get; set; }

        bool IsValid();
    }
}
