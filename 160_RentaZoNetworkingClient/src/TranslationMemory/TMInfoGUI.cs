/*
 * Wraps a TMGlobalInfo for display. It exposes the memory's name, its client and project IDs, and
 * the long names of its source and target languages, plus a settable Published flag that starts
 * false.
 */
using RentaZo.TranslationMemory.Common;

namespace RentaZo.Networking.Client.TranslationMemory
{
    public class TMInfoGUI
    {
        public TMInfoGUI(TMGlobalInfo gi)
        {
            this.GlobalInfo = gi;
            Published = false;
        }

        public bool Published { get; set; }

        public TMGlobalInfo GlobalInfo { get; private set; }

        public string Name
        {
            get { return GlobalInfo.Name; }
        }

        public string Source
        {
            // Gives an empty string instead of throwing when the memory has no language pair;
            // Target behaves the same way.
            get { return GlobalInfo.LanguagePair != null ? GlobalInfo.LanguagePair.Source.LongName : ""; }
        }

        public string Target
        {
            get { return GlobalInfo.LanguagePair != null ? GlobalInfo.LanguagePair.Target.LongName : ""; }
        }

        public string Client
        {
            get { return GlobalInfo.ClientID; }
        }

        public string Project
        {
            get { return GlobalInfo.ProjectID; }
        }
    }
}
