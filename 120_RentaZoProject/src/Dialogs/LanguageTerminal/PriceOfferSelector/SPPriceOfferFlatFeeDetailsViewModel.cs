/*
 * Holds the editable state of a flat fee price offer: user, activity, target language, the offered
 * currencies, the selected currency and the price. The price is stored as text in DisplayedPrice;
 * Price parses that text on read and formats with the current culture on write. Currencies stays
 * unset until RefreshCurrencies is called with a server URL. That call starts an asynchronous
 * server update and fills the list from the cache straight away, and the completion callback
 * rebuilds the list only when the server's currency codes differ from the displayed ones. Each
 * rebuild keeps the current selection if its code is still offered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using RentaZo.Common.LanguageTerminal.Data;
using Bridarix.Utils;
using RentaZo.Controls.WPF.Common.CurrencySelectorControl;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using System.Windows;
using RentaZo.Controls.WPF.Common;
using RentaZo.Controls.LanguageTerminal.Cache;
using RentaZo.Controls.LanguageTerminal.PersistedData;
using RentaZo.Project.Dialogs.LanguageTerminal.Communication;
using System.Linq.Expressions;
using System.Windows.Threading; 
using ViewModelBase = GalaSoft.MvvmLight.ViewModelBase;

namespace RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector
{
    /// <summary>
    /// ViewModel for the dialog for creating a new flat fee price offers.
    /// </summary>
    public class SPPriceOfferFlatFeeDetailsViewModel : ViewModelBase
    {
		/// <summary>
		/// This currency code is preferred when the list is filled from the cache; it is set only
		/// by the constructor.
		/// </summary>
		private string defaultCurrency;

        public List<Currency> Currencies
        {
            get
            {
                return this.currencies;
            }
            set
            {
                this.Set(() => this.Currencies, ref this.currencies, value);
            }
        }
        List<Currency> currencies;

        public Currency Currency
        {
            get
            {
                return this.currency;
            }
            set
            {
                this.Set(() => this.Currency, ref this.currency, value);
            }
        }
        Currency currency;

        public string DisplayedPrice
        {
            get
            {
                return this.displayedPrice;
            }
            set
            {
                this.Set(() => this.DisplayedPrice, ref this.displayedPrice, value);
            }
        }
        string displayedPrice;

        public decimal Price
        {
            get
            {
                decimal number;
                // The returned success flag is discarded; the value comes only from the out
                // parameter.
                DecimalHelper.TryParseDecimal(this.DisplayedPrice, out number);
                return number;
            }
            set
            {
                // The text is formatted with the current culture to match the separator the view
                // inserts; for example, 12.5 shows as "12,5" where the separator is a comma.
                this.DisplayedPrice = value.ToString(System.Globalization.CultureInfo.CurrentCulture);
            }
        }

        public Language TargetLanguage
        {
            get
            {
                return this.targetLanguage;
            }
            set
            {
                this.Set(() => this.TargetLanguage, ref this.targetLanguage, value);
            }
        }
		Language targetLanguage;


        public UC3ProjectActivities Activity
        {
            get
            {
                return this.activity;
            }
            set
            {
                this.Set(() => this.Activity, ref this.activity, value);
            }
        }
        UC3ProjectActivities activity;

        public string User
        {
            get
            {
                return this.user;
            }
            set
            {
                this.Set(() => this.User, ref this.user, value);
            }
        }
        string user;

        public SPPriceOfferFlatFeeDetailsViewModel(string user, UC3ProjectActivities activity, Language targetLanguage, string defaultCurrency)
        {
            // These fields are assigned directly, bypassing Set, so no notifications fire; only
            // Price goes through its setter, which turns DisplayedPrice into "0".
            this.user = user;
            this.activity = activity;
            this.targetLanguage = targetLanguage;
			this.defaultCurrency = defaultCurrency;
            this.Price = decimal.Zero;
        }

        public SPPriceOfferFlatFeeDetailsViewModel(string user, UC3ProjectActivities activity, Language targetLanguage, string defaultCurrency, decimal price, string currency)
            : this(user, activity, targetLanguage, defaultCurrency)
        {
            // This chains to the first constructor, then overwrites its zero price with the given
            // one.
            this.Price = price;
        }

        /// <summary>
        /// Starts a server update of the currencies, then fills the currency list from the cache.
        /// The list is refreshed again when the server responds with different currencies.
        /// </summary>
        public void RefreshCurrencies(string serverUrl)
        {
            // A null or empty URL returns without contacting the server or the cache, so
            // Currencies keeps its previous value.
            if (string.IsNullOrEmpty(serverUrl)) return;
            // The server update is only started here; its callback compares the reply with the
            // list that the next two lines fill from the cache.
            CommunicateWithLT.StartUpdateCurrenciesTask(this.updateCurrenciesCompleted, serverUrl);
            LTOnlineMiscellaneousCache cachedMiscellaneous = LTOnlineCacheManager.LoadMiscellaneous(serverUrl);
            updateDisplayedCurrencies(cachedMiscellaneous.Currencies, defaultCurrency);
        }

        private void updateDisplayedCurrencies(List<LTCurrency> newCurrencies, string selectedCurrency)
        {
            // The whole list is replaced, so the previously selected Currency object is no longer
            // an element of it.
            this.Currencies = LanguageTerminalUiHelper.GetCurrencyUiList(newCurrencies);

            // An empty list leaves nothing to select, so the selection is cleared.
            if (!this.Currencies.Any())
            {
                this.Currency = null;
                return;
            }

            // If the selection is missing or its code is gone, selectedCurrency is preferred, then
            // the first entry; for example, current "EUR", new list [USD, GBP] and
            // selectedCurrency "GBP" selects GBP.
            if (this.Currency == null || !this.Currencies.Any(c => c.Code == this.Currency.Code))
            {
                this.Currency = this.Currencies.FirstOrDefault(c => c.Code == selectedCurrency) ?? this.Currencies.First();
            }
            else
            {
                // This picks the same code's instance from the new list, so the selection refers
                // to an element of the current Currencies.
                this.Currency = this.Currencies.First(c => c.Code == this.Currency.Code);
            }
        }

        private void updateCurrenciesCompleted(Task<List<LTCurrency>> task)
        {
            // When this check tells the callback to return, it does so before task.Result is read.
            if (CommunicateWithLT.CompletionFuncNeedToReturn(task, null)) return;

            List<LTCurrency> newCurrencies = task.Result;
            // A null reply leaves the displayed list and the selection as they are.
            if (newCurrencies == null) 
                return;

            if (newCurrencies.Count != this.Currencies.Count)
            {
                // The current code is passed as the preferred one, so the selection survives the
                // rebuild if the server still offers it.
                this.updateDisplayedCurrencies(newCurrencies, this.Currency != null ? this.Currency.Code : null);
                return;
            }

            // Server Name values are compared with displayed Code values in both directions, so
            // order is ignored; for example, displayed [EUR, USD] and server [USD, EUR] match.
            bool match = newCurrencies.TrueForAll(nc => this.Currencies.Any(c => c.Code == nc.Name)) && this.Currencies.TrueForAll(c => newCurrencies.Any(nc => nc.Name == c.Code));
            if (!match)
            {
                // When the sets match, nothing is rebuilt, so the list and the selected instance
                // stay untouched.
                this.updateDisplayedCurrencies(newCurrencies, this.Currency != null ? this.Currency.Code : null);
                return;
            }
        }
    }
}
