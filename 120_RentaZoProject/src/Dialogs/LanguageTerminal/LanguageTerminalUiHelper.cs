using System.Collections.Generic;
using System.Linq;
using RentaZo.Common.LanguageTerminal.Data;
using RentaZo.Controls.WPF.Common.CurrencySelectorControl;

namespace RentaZo.Project.Dialogs.LanguageTerminal
{
    /// <summary>
    /// (In no part of the first commit; written from its callers, the flat fee price offer view models.)
    /// </summary>
    public static class LanguageTerminalUiHelper
    {
        /// <summary>
        /// The currencies of the online service for a currency list: the most recently used first (the last
        /// used time that LTPreferencesHelper stamps), then by code; a code listed twice shows once. A null
        /// list gives an empty one.
        /// </summary>
        public static List<Currency> GetCurrencyUiList(List<LTCurrency> ltCurrencies)
        {
            if (ltCurrencies == null)
                return new List<Currency>();
            return ltCurrencies
                .Where(c => !string.IsNullOrEmpty(c.Name))
                .OrderByDescending(c => c.LastUsedTime)
                .ThenBy(c => c.Name)
                .Select(c => c.Name)
                .Distinct()
                .Select(code => new Currency(code))
                .ToList();
        }
    }
}
