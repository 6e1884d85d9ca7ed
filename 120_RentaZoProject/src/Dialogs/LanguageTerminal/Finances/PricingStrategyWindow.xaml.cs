/*
 * Lets the user choose a pricing offer, either a stored pricing strategy or a flat fee, for one
 * client, project activity and language pair. The constructor fills the selector from the local
 * pricing cache so the window has content at once. It then starts a background refresh from the
 * server, which rewrites that cache, reloads the selector and puts back whatever was selected
 * meanwhile. Callers preset a choice through the setters, show the window, and after Save read the
 * chosen strategy or flat fee through the two properties.
 */
#region using

using System;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

using Bridarix.Utils.Application;

using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Controls;
using RentaZo.Controls.LanguageTerminal.Cache;
using RentaZo.Controls.LanguageTerminal.PersistedData;
using RentaZo.Controls.LanguageTerminal.Preferences;
using RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector;
using RentaZo.CommonControls;

#endregion

namespace RentaZo.Project.Dialogs.LanguageTerminal.Finances
{
	/// <summary>
	/// Interaction logic for PricingStrategyWindow.xaml
	/// </summary>
	public partial class PricingStrategyWindow : Window
	{
		#region Variables

		/// <summary>
		/// Kept for the life of the window because the selector is initialized twice with the same
		/// context, once from the cache in the constructor and again after the refresh.
		/// </summary>
		LTProjectActivities activity;
		LTClient client;
		LTLanguagePair languagePair;

		Guid pricingStrategyId;
		LTFlatFee flatFee;

		#endregion Variables


		#region Constructor

		public PricingStrategyWindow(
			LTClient client,
			LTProjectActivities activity,
			LTLanguagePair languagePair)
		{
			// Only the language pair is checked here, before any UI is built; client and activity
			// pass through unchecked.
			if (languagePair == null)
			{
				throw new ArgumentNullException("languagePair cannot be NULL.");
			}

			InitializeComponent();
			ControlLocalizer.Instance.SetAllWPFTexts(Assembly.GetExecutingAssembly(), this);

			this.client = client;
			this.activity = activity;
			this.languagePair = languagePair;

			// Populate source list with the locally cached pricings
			LTLocalPricingStrategyCache cache = LTLocalCacheManager.LoadPricingStrategies();
			// With no cache the selector stays empty until the refresh completes and finds one.
			if (cache != null)
			{
				priceOfferSelector.InitializePriceOffers(cache.PricingStrategies, client, activity, languagePair);
			}

			// Not awaited, so the constructor returns while the server refresh is still running.
			updatePricingStrategies();
		}

		private async void updatePricingStrategies()
		{
			// The server call runs on a thread pool thread so the UI does not block. The
			// continuation reports a fault instead of rethrowing it, so the await also completes
			// when the update fails and the cache is reloaded anyway. The code after the await
			// resumes on the UI context, where it is safe to touch the selector.
			await System.Threading.Tasks.Task.Factory.StartNew(() =>
			{
				// get pricing strategies from LTS, and cache them locally
				LanguageTerminalPreferencesHelper.UpdatePricingStrategies();
			}).ContinueWith(t =>
			{
				if (t.IsFaulted)
				{
					ExceptionHandler.Instance.ProcessException(t.Exception.InnerException, true);
				}
			});

			// Keep whatever is selected now, so a choice made during the refresh survives it
			var selectedOfferId = priceOfferSelector.GetSelectedPriceOfferId();
			LTFlatFee selectedFlatFee = priceOfferSelector.GetFlatFeeOffer();

			// Re-populate source list with locally cached pricings if now there are more
			LTLocalPricingStrategyCache cache = LTLocalCacheManager.LoadPricingStrategies();
			if (cache != null)
			{
				priceOfferSelector.InitializePriceOffers(cache.PricingStrategies, client, activity, languagePair);
			}

			// select offer according to the current selection, or flat fee if none is set
			priceOfferSelector.SetSelectedPriceOfferId(selectedOfferId);
			// A Guid.Empty id means no strategy was chosen, so the earlier flat fee is put back
			// instead.
			if (selectedOfferId == Guid.Empty)
			{
				priceOfferSelector.SetFlatFeeOffer(selectedFlatFee);
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Can be called while the refresh is still running; the refresh reads the selection back
		/// before reloading, so this choice is kept.
		/// </summary>
		public void SetPricingStrategyId(Guid id)
		{
			this.pricingStrategyId = id;
			priceOfferSelector.SetSelectedPriceOfferId(pricingStrategyId);
		}

		public void SetFlatFee(LTFlatFee flatFee)
		{
			this.flatFee = flatFee;
			priceOfferSelector.SetFlatFeeOffer(flatFee);
		}

		#endregion Methods

		#region Properties

		public LTFlatFee SelectedFlatFeeOffer
		{
			get
			{
				return priceOfferSelector.GetFlatFeeOffer();
			}
		}

		public LTPricingStrategy SelectedPricingStrategy
		{
			get
			{
				// Resolves the strategy by id through the preferences helper rather than taking an
				// object from the selector.
				return
					LanguageTerminalPreferencesHelper.GetPricingStrategyById(
						priceOfferSelector.GetSelectedPriceOfferId());
			}
		}

		#endregion Properties


		#region Events

		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult closes a modally shown window, after which the caller reads the
			// selection properties.
			DialogResult = true;
		}

		private void btnHelp_Click(object sender, RoutedEventArgs e)
		{
			HelpHelper.ShowHelp("Change-pricing-strategy.html");
		}


		protected override void OnKeyDown(KeyEventArgs e)
		{
			// F1 opens the same help page as the Help button.
			if (e.Key == Key.F1)
			{
				btnHelp_Click(this, new RoutedEventArgs());
			}
		}

		#endregion Events
	}
}
