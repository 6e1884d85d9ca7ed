/*
 * Holds one entry of the price offer selector as observable properties. The long constructor
 * builds a Details model from strategy data, turning the optional language pair into a display
 * pair. The two-argument constructor leaves Details unset; it is for entries that need only an ID
 * and title. Points, IsFlatFee, IsOther and FlatFeeDetails are set from outside after
 * construction. Setting AreAnalysisOptionsVisible also sets the same flag on Details when Details
 * exists.
 */
using GalaSoft.MvvmLight;
using Bridarix.Utils;
using RentaZo.Common.LanguageTerminal.Data;
using System;

namespace RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector
{
    /// <summary>
    /// Represents a price offer in the price offer selector.
    /// </summary>
    public class PriceOfferViewModel : ViewModelBase
    {
        #region variables

        /// <summary>
        /// Defaults to true; the long constructor then assigns its own argument through the
        /// property.
        /// </summary>
        private bool areAnalysisOptionsVisible = true;
        private Guid id;
        private LTPricingStrategy.Units unit;
        private double unitPrice;
        private string title;
        private string description;
        /// <summary>
        /// Null for entries built with the two-argument constructor, so code that reads it has to
        /// check for null.
        /// </summary>
        private PriceOfferDetailsViewModel details;
        /// <summary>
        /// Neither constructor assigns this; it is null until a caller sets it.
        /// </summary>
        private PriceOfferFlatFeeDetailsViewModel flatFeeDetails;
        /// <summary>
        /// Not calculated here; callers assign it, and the selector orders offers by it in
        /// descending order.
        /// </summary>
        private int points;
        private bool isFlatFee;
        private bool isOther;

        #endregion

        #region observable properties

        /// <summary>
        /// Whether to show the analysis options.
        /// </summary>
        public bool AreAnalysisOptionsVisible
        {
            get
            {
                return areAnalysisOptionsVisible;
            }
            set
            {
                Set(() => AreAnalysisOptionsVisible, ref areAnalysisOptionsVisible, value);

                // For an entry without Details, only this object's own flag changes.
                if (Details != null)
                    Details.AreAnalysisOptionsVisible = value;
            }
        }

        public Guid Id
        {
            get { return id; }
            set { Set(() => Id, ref id, value); }
        }

        public LTPricingStrategy.Units Unit
        {
            get { return unit; }
            set { Set(() => Unit, ref unit, value); }
        }

        public double UnitPrice
        {
            get { return unitPrice; }
            set { Set(() => UnitPrice, ref unitPrice, value); }
        }

        public string Title
        {
            get { return title; }
            set { Set(() => Title, ref title, value); }
        }

        public string Description
        {
            get { return description; }
            set { Set(() => Description, ref description, value); }
        }

        public PriceOfferDetailsViewModel Details
        {
            get { return details; }
            set { Set(() => Details, ref details, value); }
        }

        public bool IsFlatFee
        {
            get { return isFlatFee; }
            set { Set(() => IsFlatFee, ref isFlatFee, value); }
        }

        public bool IsOther
        {
            get { return isOther; }
            set { Set(() => IsOther, ref isOther, value); }
        }

        public int Points
        {
            get { return points; }
            set { Set(() => Points, ref points, value); }
        }

        public PriceOfferFlatFeeDetailsViewModel FlatFeeDetails
        {
            get { return flatFeeDetails; }
            set { Set(() => FlatFeeDetails, ref flatFeeDetails, value); }
        }

        #endregion

        #region constructors

        /// <summary>
        /// The nine weight arguments are passed unchanged, in this order, to the details model.
        /// </summary>
        public PriceOfferViewModel(
            Guid id,
            string title,
            string description,
            string client,
            LTPricingStrategy.Activities activity,
            LTLanguagePair languagePair,

            // analysis weights
            int xTranslated,
            int contextMatch,
            int repetition,
            int exactMatch,
            int match50,
            int match75,
            int match85,
            int match95,
            int noMatch,

            LTAnalysisSettings analysisSettings,
            bool areAnalysisOptionsVisible
            )
        {
            Id = id;
            Title = title;
            Description = description;

            // Stays null when no language pair is given; Details is still created, with a null
            // pair.
            LanguagePairDisplayed ltLanguagePairDisplayed = null;
            if (languagePair != null)
            {
                var sourceLang = new Language(languagePair.SourceLanguage);
                var targetLang = new Language(languagePair.TargetLanguage);
                ltLanguagePairDisplayed = new LanguagePairDisplayed(languagePair.Id, sourceLang, targetLang);
            }

            Details = new PriceOfferDetailsViewModel(client, activity, ltLanguagePairDisplayed, xTranslated, contextMatch, repetition, exactMatch, match50, match75, match85, match95, noMatch, analysisSettings);
            // Must come after Details is assigned; if it ran earlier, the setter would find
            // Details null and the flag would not reach it.
            AreAnalysisOptionsVisible = areAnalysisOptionsVisible;
        }

        /// <summary>
        /// Constructor for specific cases when only the ID and title are important.
        /// </summary>
        public PriceOfferViewModel(Guid id, string title)
        {
            // Leaves Details and FlatFeeDetails null, Points at 0 and both flags false; callers
            // set IsFlatFee or IsOther themselves afterwards.
            Id = id;
            Title = title;
        }
        #endregion
    }
}
