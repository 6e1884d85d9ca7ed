/*
 * Holds, as bindable MvvmLight properties, the details shown for one price offer: client name,
 * activity, language pair, nine integer counts from XTranslated to NoMatch, and the analysis
 * settings. All values arrive through the constructor and are written through the property
 * setters, each of which calls Set so PropertyChanged fires only when the value actually differs.
 * Two label strings are looked up once in the constructor from the shared resource manager, and a
 * flag that defaults to true lets the view show or hide the analysis options.
 */
using GalaSoft.MvvmLight;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Common;

namespace RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector
{
    public class PriceOfferDetailsViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing fields; outside their initializers they are written only through the property
        /// setters, so no change notification is skipped.
        /// </summary>
        private string client;
        private LTPricingStrategy.Activities activity;
        private LanguagePairDisplayed languagePair;
        private int xTranslated;
        private int contextMatch;
        private int repetition;
        private int exactMatch;
        private int match50;
        private int match75;
        private int match85;
        private int match95;
        private int noMatch;
        private LTAnalysisSettings analysisSettings;
        private string wordText;
        private string characterText;
        /// <summary>
        /// Starts true because no constructor parameter sets it; it changes only when the property
        /// is assigned.
        /// </summary>
        private bool areAnalysisOptionsVisible = true;

        public bool AreAnalysisOptionsVisible
        {
            get
            {
                return areAnalysisOptionsVisible;
            }
            set
            {
                // The name string passed to Set must match the property name exactly, or bound
                // views miss the change.
                Set("AreAnalysisOptionsVisible", ref areAnalysisOptionsVisible, value);
            }
        }

        /// <summary>
        /// Takes every value except the visibility flag; nothing is validated, so a null client,
        /// pair or settings object and negative counts are stored as given.
        /// </summary>
        public PriceOfferDetailsViewModel(string client, LTPricingStrategy.Activities activity, LanguagePairDisplayed languagePair, int xTranslated, int contextMatch, int repetition, int exactMatch, int match50, int match75, int match85,
            int match95, int noMatch, LTAnalysisSettings analysisSettings)
        {
            // Assigning through the properties raises PropertyChanged for each value that differs
            // from the field default, though no handler can be subscribed yet while the
            // constructor runs.
            Client = client;
            Activity = activity;
            LanguagePair = languagePair;
            XTranslated = xTranslated;
            ContextMatch = contextMatch;
            Repetition = repetition;
            ExactMatch = exactMatch;
            Match50 = match50;
            Match75 = match75;
            Match85 = match85;
            Match95 = match95;
            NoMatch = noMatch;
            AnalysisSettings = analysisSettings;
            // The labels are fetched by resource key at construction only, so a culture change
            // afterwards does not refresh them unless WordText or CharacterText is reassigned.
            WordText = RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.TrackLTProject.Word");
            CharacterText = RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.TrackLTProject.Character");
        }

        public string Client
        {
            get
            {
                return client;
            }
            set
            {
                Set("Client", ref client, value);
            }
        }

        /// <summary>
        /// PriceOfferPointCalculator compares this enum by its name string, not by its numeric
        /// value.
        /// </summary>
        public LTPricingStrategy.Activities Activity
        {
            get
            {
                return activity;
            }
            set
            {
                Set("Activity", ref activity, value);
            }
        }

        /// <summary>
        /// PriceOfferPointCalculator compares this pair against a LanguagePairDisplayed that it
        /// builds from an LTLanguagePair.
        /// </summary>
        public LanguagePairDisplayed LanguagePair
        {
            get
            {
                return languagePair;
            }
            set
            {
                Set("LanguagePair", ref languagePair, value);
            }
        }

        /// <summary>
        /// The count properties from XTranslated to NoMatch share one pattern: a plain int with no
        /// range check, raising PropertyChanged under its own name.
        /// </summary>
        public int XTranslated
        {
            get
            {
                return xTranslated;
            }
            set
            {
                Set("XTranslated", ref xTranslated, value);
            }
        }

        public int ContextMatch
        {
            get
            {
                return contextMatch;
            }
            set
            {
                Set("ContextMatch", ref contextMatch, value);
            }
        }

        public int Repetition
        {
            get
            {
                return repetition;
            }
            set
            {
                Set("Repetition", ref repetition, value);
            }
        }

        public int ExactMatch
        {
            get
            {
                return exactMatch;
            }
            set
            {
                Set("ExactMatch", ref exactMatch, value);
            }
        }

        public int Match50
        {
            get
            {
                return match50;
            }
            set
            {
                Set("Match50", ref match50, value);
            }
        }

        public int Match75
        {
            get
            {
                return match75;
            }
            set
            {
                Set("Match75", ref match75, value);
            }
        }

        public int Match85
        {
            get
            {
                return match85;
            }
            set
            {
                Set("Match85", ref match85, value);
            }
        }

        public int Match95
        {
            get
            {
                return match95;
            }
            set
            {
                Set("Match95", ref match95, value);
            }
        }

        public int NoMatch
        {
            get
            {
                return noMatch;
            }
            set
            {
                Set("NoMatch", ref noMatch, value);
            }
        }

        /// <summary>
        /// Only assigning a new value notifies; changes made inside the settings object raise
        /// nothing from this view model.
        /// </summary>
        public LTAnalysisSettings AnalysisSettings
        {
            get
            {
                return analysisSettings;
            }
            set
            {
                Set("AnalysisSettings", ref analysisSettings, value);
            }
        }

        /// <summary>
        /// Label texts for the view, filled from resources in the constructor; they can be
        /// reassigned later like any other property.
        /// </summary>
        public string WordText
        {
            get
            {
                return wordText;
            }
            set
            {
                Set("WordText", ref wordText, value);
            }
        }

        public string CharacterText
        {
            get
            {
                return characterText;
            }
            set
            {
                Set("CharacterText", ref characterText, value);
            }
        }
    }
}
