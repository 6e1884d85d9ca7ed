/*
 * A plain data holder with public fields for an entry's subject, domain, client, project, user
 * name, and source and target language names.
 */
namespace RentaZo.Termbase.Common
{
    public class TBEntryInfo
    {
        public string Subject;
        public string Domain;
        public string ClientID;
        public string ProjectID;
        public string UserName;
        public string sourceLangName;
        public string targetLangName;

        public TBEntryInfo(string subject, string domain, string clientid, string projectid, string username, string srcLang, string targetLang)
        {
            Subject = subject;
            Domain = domain;
            ClientID = clientid;
            ProjectID = projectid;
            UserName = username;
            sourceLangName = srcLang;
            targetLangName = targetLang;
        }

        /// <summary>
        /// Sets every field to an empty string, so a default instance holds no null strings.
        /// </summary>
        public TBEntryInfo()
        {
            Subject = string.Empty;
            Domain = string.Empty;
            ClientID = string.Empty;
            ProjectID = string.Empty;
            UserName = string.Empty;
            sourceLangName = string.Empty;
            targetLangName = string.Empty;
        }
    }
}
