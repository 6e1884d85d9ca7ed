/*
 * Backs the flat-fee offer view with a currency list, the chosen currency and a decimal price, all
 * bindable through MvvmLight Set. RefreshCurrencyList rebuilds the list from LTCurrency values via
 * LanguageTerminalUiHelper and preselects its first entry.
 */
using GalaSoft.MvvmLight;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Controls.WPF.Common;
using System.Collections.Generic;
using System.Linq;
using ViewModelBase = GalaSoft.MvvmLight.ViewModelBase;
using CurrencySelectorControl = RentaZo.Controls.WPF.Common.CurrencySelectorControl;

namespace RentaZo.Project.Dialogs.LanguageTerminal.PriceOfferSelector
{
    public class PriceOfferFlatFeeDetailsViewModel : ViewModelBase
    {
        private List<CurrencySelectorControl.Currency> currencies;
        private CurrencySelectorControl.Currency currency;
        private decimal price;

        public List<CurrencySelectorControl.Currency> Currencies
        {
            get
            {
                return currencies;
            }
            set
            {
                Set("Currencies", ref currencies, value);
            }
        }

        public CurrencySelectorControl.Currency Currency
        {
            get
            {
                return currency;
            }
            set
            {
                // Null is ignored, so when RefreshCurrencyList gets an empty list FirstOrDefault
                // yields null and the previous currency stays selected even though it is no longer
                // in Currencies.
                if (value != null)
                {
                    Set("Currency", ref currency, value);
                }
            }
        }

        public decimal Price
        {
            get
            {
                return price;
            }
            set
            {
                Set("Price", ref price, value);
            }
        }

        public void RefreshCurrencyList(List<LTCurrency> ltCurrencies)
        {
            // Currencies is replaced before Currency is chosen so the selection comes from the new
            // list.
            Currencies = LanguageTerminalUiHelper.GetCurrencyUiList(ltCurrencies);
            Currency = Currencies.FirstOrDefault();
        }
    }
}
