/*
 * Holds one entry of the price offer selector list and raises change notifications through Set on
 * every property. An entry is one of three kinds, fixed by the constructor used: a
 * pricing-strategy offer with Details, a flat fee with FlatFeeDetails and IsFlatFee, or a
 * title-only entry. The selector marks the title-only entry as IsOther, writes Points, and orders
 * the list by those points.
 */
using System;
using GalaSoft.MvvmLight;
using Bridarix.Utils;
using RentaZo.Networking.Common.LanguageTerminal.Data;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using RentaZo.Security.LT;

namespace RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector
{
	/// <summary>
	/// A View Model used in SPPriceOfferSelectorViewModel.cs
	/// </summary>
	public class SPPriceOfferViewModel : ViewModelBase
	{
		#region Construction
		/// <summary>
		/// Builds a strategy offer: Details is always set here, while FlatFeeDetails stays null and
		/// IsFlatFee stays false.
		/// </summary>
		public SPPriceOfferViewModel(string title, string description, PricingStrategyVendor vendor,
			UC3PricingStrategyActivities activity, PricingStrategyLanguagePair languagePair, LTWeightVector weightVector)
			: this(title)
		{
			this.Description = description;

			LanguagePairDisplayed langPair = null;
			// Both codes must be non-empty; for example, source "de" with target "" leaves
			// langPair null inside Details.
			if (languagePair != null && (!string.IsNullOrEmpty(languagePair.SourceLangCode) && !string.IsNullOrEmpty(languagePair.TargetLangCode)))
			{
				langPair = new LanguagePairDisplayed(Guid.Empty, new Language(languagePair.SourceLangCode), new Language(languagePair.TargetLangCode));
			}
			this.Details = new SPPriceOfferDetailsViewModel(vendor, activity, langPair, weightVector);
		}

		/// <summary>
		/// Only this constructor sets IsFlatFee and FlatFeeDetails, so Details remains null for a
		/// flat fee.
		/// </summary>
		public SPPriceOfferViewModel(string title, string user, UC3ProjectActivities activity, Language targetLanguage, string defaultCurrency)
			: this(title)
		{
			this.FlatFeeDetails = new SPPriceOfferFlatFeeDetailsViewModel(user, activity, targetLanguage, defaultCurrency);
			this.IsFlatFee = true;
		}

		/// <summary>
		/// The other two constructors chain here; used alone, it leaves both detail objects null.
		/// </summary>
		public SPPriceOfferViewModel(string title)
		{
			this.Title = title;
		}
		#endregion Construction

		#region Properties
		public bool AreAnalysisOptionsVisible
		{
			// Fixed at false, so analysis options never show.
			get { return false; }
		}

		public string Title
		{
			get { return this.title; }
			set { this.Set(() => this.Title, ref this.title, value); }
		}
		private string title;

		public string Description
		{
			get { return this.description; }
			set { this.Set(() => this.Description, ref this.description, value); }
		}
		private string description;

		public bool IsFlatFee
		{
			get { return this.isFlatFee; }
			set { this.Set(() => this.IsFlatFee, ref this.isFlatFee, value); }
		}
		private bool isFlatFee;

		public bool IsOther
		{
			get { return this.isOther; }
			set { this.Set(() => this.IsOther, ref this.isOther, value); }
		}
		private bool isOther;

		public SPPriceOfferDetailsViewModel Details
		{
			get { return this.details; }
			set { this.Set(() => this.Details, ref this.details, value); }
		}
		private SPPriceOfferDetailsViewModel details;

		public SPPriceOfferFlatFeeDetailsViewModel FlatFeeDetails
		{
			get { return this.flatFeeDetails; }
			set { this.Set(() => this.FlatFeeDetails, ref this.flatFeeDetails, value); }
		}
		private SPPriceOfferFlatFeeDetailsViewModel flatFeeDetails;

		public PricingStrategy PricingStrategy
		{
			get { return this.pricingStrategy; }
			set { this.Set(() => this.PricingStrategy, ref this.pricingStrategy, value); }
		}
		private PricingStrategy pricingStrategy;

		/// <summary>
		/// Defaults to 0, which the selector also assigns to entries whose Details is null.
		/// </summary>
		public int Points
		{
			get { return this.points; }
			set { this.Set(() => this.Points, ref this.points, value); }
		}
		private int points;

		#endregion Properties

		#region Public Methods
		public void RefreshCurrencies(string serverUrl)
		{
			// Non-flat-fee entries have no FlatFeeDetails, so they return here before that object
			// is used.
			if (!this.IsFlatFee)
				return;

			this.FlatFeeDetails.RefreshCurrencies(serverUrl);
		}
		#endregion Public Methods
	}
}
