/*
 * Exposes one price offer's vendor, covered activities, language pair and segment weightings as
 * bindable properties for the details view. Vendor, Activity and LanguagePair go through
 * MvvmLight's Set, which raises change notifications, and setting Vendor also notifies
 * DisplayVendor, whose text is derived from the vendor's type. The weight vector is stored only by
 * the constructor and has no setter, so the nine weighting properties never raise notifications
 * and read 100 whenever no vector was supplied. The constructor assigns through the property
 * setters, so notifications already fire during construction.
 */
using System;
using RentaZo.Common;
using RentaZo.Controls.WPF.Common.CurrencySelectorControl;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using RentaZo.Networking.Common.LanguageTerminal.Data;
using LanguagePair=RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector.LanguagePairDisplayed;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Controls.LanguageTerminal.Cache;
using GalaSoft.MvvmLight;
using System.Windows;
using RentaZo.Controls.WPF.Common;
using RentaZo.Controls.LanguageTerminal.PersistedData;
using System.Linq.Expressions;
using System.Windows.Threading; 
using ViewModelBase = GalaSoft.MvvmLight.ViewModelBase;
using LTWeightVector = RentaZo.Networking.Common.LanguageTerminal.Data.LTWeightVector;

namespace RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector
{
    /// <summary>
    /// The ViewModel for the price offer details view.
    /// </summary>
    public class SPPriceOfferDetailsViewModel : ViewModelBase
    {
        /// <summary>
        /// This is a constant false with no backing field, so it never raises a change
        /// notification.
        /// </summary>
        public bool AreAnalysisOptionsVisible { get { return false; } }

        private PricingStrategyVendor vendor;
        /// <summary>
        /// Vendor the price offer is for.
        /// </summary>
        public PricingStrategyVendor Vendor
        {
            get
            {
                return this.vendor;
            }
            set
            {
                // DisplayVendor is computed from vendor, so it is notified on every assignment,
                // even when Set finds the value unchanged and raises nothing for Vendor itself.
                this.Set(() => this.Vendor, ref vendor, value);
                this.RaisePropertyChanged(() => this.DisplayVendor);
            }
        }

        public string DisplayVendor
        {
            get
            {
                // The vendor type is read directly, so Vendor must be non-null before this
                // property is read; the three "any" types map to resource strings looked up via
                // GetTrickyString.
                switch (this.vendor.Type)
                {
                    case PricingStrategyVendorType.Any:
                        return RentaZoResourceManager.Instance.GetTrickyString("LanguageTerminal.AnyVendor", null);
                    case PricingStrategyVendorType.AnyExternal:
                        return RentaZoResourceManager.Instance.GetTrickyString("LanguageTerminal.AnyExternalVendor", null);
                    case PricingStrategyVendorType.AnyInHouse:
                        return RentaZoResourceManager.Instance.GetTrickyString("LanguageTerminal.AnyInHouseVendor", null);
                    case PricingStrategyVendorType.Normal:
                        // Only Normal vendors show their own name; a null name is shown as an
                        // empty string.
                        return this.vendor.Name ?? String.Empty;
                    // A type value outside the four handled cases shows as empty text.
                    default:
                        return String.Empty;
                }
            }
        }

        private UC3PricingStrategyActivities activity;
        /// <summary>
        /// Activities the price offer covers.
        /// </summary>
        public UC3PricingStrategyActivities Activity
        {
            get
            {
                return this.activity;
            }
            set
            {
                this.Set(() => this.Activity, ref activity, value);
            }
        }

        private LanguagePair languagePair;
        /// <summary>
        /// Language pair of the price offer.
        /// </summary>
        public LanguagePair LanguagePair
        {
            get
            {
                return this.languagePair;
            }
            set
            {
                this.Set(() => this.LanguagePair, ref languagePair, value);
            }
        }

        /// <summary>
        /// This is set only in the constructor; when it is null, every weighting property below
        /// reads 100.
        /// </summary>
        private LTWeightVector weightVector;
        /// <summary>
        /// Weighting for X-translated segments.
        /// </summary>
        public int XTranslated
        {
            get
            {
                // Each weighting getter reads a single field of the vector at call time rather
                // than caching it.
                return weightVector == null ? 100 : weightVector.XTranslated;
            }
        }

        /// <summary>
        /// Weighting for contexts.
        /// </summary>
        public int ContextMatch
        {
            get
            {
                return weightVector == null ? 100 : weightVector.ContextMatch;
            }
        }

        /// <summary>
        /// Weighting for repetition.
        /// </summary>
        public int Repetition
        {
            get
            {
                return weightVector == null ? 100 : weightVector.Repetition;
            }
        }

        /// <summary>
        /// Weighting for exact matches.
        /// </summary>
        public int ExactMatch
        {
            get
            {
                return weightVector == null ? 100 : weightVector.ExactMatch;
            }
        }

        /// <summary>
        /// Weighting for 50%..74% matches.
        /// </summary>
        public int Match50
        {
            get
            {
                // The property names keep only the lower bound of each range; Match50 reads
                // Match50_74, and the Match75, Match85 and Match95 getters follow the same
                // pattern.
                return weightVector == null ? 100 : weightVector.Match50_74;
            }
        }

        /// <summary>
        /// Weighting for 75%..84% matches.
        /// </summary>
        public int Match75
        {
            get
            {
                return weightVector == null ? 100 : weightVector.Match75_84;
            }
        }

        /// <summary>
        /// Weighting for 85%..94% matches.
        /// </summary>
        public int Match85
        {
            get
            {
                return weightVector == null ? 100 : weightVector.Match85_94;
            }
        }

        /// <summary>
        /// Weighting for 95%..99% matches.
        /// </summary>
        public int Match95
        {
            get
            {
                return weightVector == null ? 100 : weightVector.Match95_99;
            }
        }

        /// <summary>
        /// Weighting for unmatched.
        /// </summary>
        public int NoMatch
        {
            get
            {
                return weightVector == null ? 100 : weightVector.NoMatch;
            }
        }

        public SPPriceOfferDetailsViewModel(PricingStrategyVendor vendor, UC3PricingStrategyActivities activity, LanguagePair languagePair, LTWeightVector weightVector)
        {
            this.Vendor = vendor;
            this.Activity = activity;
            this.LanguagePair = languagePair;
            // The vector is assigned to the field directly, so no notification is raised; bindings
            // read the weightings only when they query the properties.
            this.weightVector = weightVector;
        }
    }

}
