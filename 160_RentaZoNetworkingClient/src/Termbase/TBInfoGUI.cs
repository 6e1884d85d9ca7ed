using System.ComponentModel;
using RentaZo.Languages;
using RentaZo.Termbase.Common;

namespace RentaZo.Networking.Client.Termbase
{
    /// <summary>
    /// (In no part of the first commit; written from its caller, TermBaseManagementControlEx.) One row of the server's
    /// term base list: a term base with whether it is published, shown by name and a language pair. The pair follows the
    /// language filters (PreferedLanguage1Short/2Short) where they are set, else the term base's first two languages.
    /// </summary>
    public class TBInfoGUI
    {
        public TBInfoGUI(TBGlobalInfo globalInfo)
        {
            GlobalInfo = globalInfo;
        }

        [Browsable(false)]
        public TBGlobalInfo GlobalInfo { get; }

        public bool Published { get; set; }

        public string Name => GlobalInfo.Name;

        [Browsable(false)]
        public string PreferedLanguage1Short { get; set; }

        [Browsable(false)]
        public string PreferedLanguage2Short { get; set; }

        public string Language1 => longName(PreferedLanguage1Short ?? otherLanguage(PreferedLanguage2Short));

        public string Language2 => longName(PreferedLanguage2Short ?? otherLanguage(PreferedLanguage1Short ?? otherLanguage(null)));

        [Browsable(false)]
        public string Client => GlobalInfo.ClientID;

        [Browsable(false)]
        public string Project => GlobalInfo.ProjectID;

        public bool ContainsLanguage(string language) => GlobalInfo.ContainsLanguage(language);

        // The term base's first language other than the given one (null when it has no other).
        private string otherLanguage(string except)
        {
            foreach (string lang in GlobalInfo.Languages)
                if (lang != except)
                    return lang;
            return null;
        }

        private static string longName(string shortName) => shortName == null ? "" : Language.GetLongName(shortName);
    }
}
