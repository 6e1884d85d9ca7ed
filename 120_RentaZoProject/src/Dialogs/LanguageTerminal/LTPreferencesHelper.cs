/*
 * Stamps the current local time on the stored currency entry whose Name equals the given code,
 * then writes the preferences back. Preferences are loaded, changed in memory and saved through
 * the same manager. Nothing is saved when no entry matches.
 */
using System;
using System.Linq;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.LanguageTerminal.Client;
using RentaZo.Common.LanguageTerminal.Data;

namespace RentaZo.Project.Dialogs.LanguageTerminal
{
    public class LTPreferencesHelper
    {
        #region Public Static Methods
        public static void SaveCurrencyLastUsedTime(string currencyCode)
        {
            LTCurrency lastUsedCurrency = null;
            LanguageTerminalMiscellaneous miscellaneous = LanguageTerminalPreferencesManager.LoadMiscellaneous();
            if (miscellaneous != null && miscellaneous.Currencies != null)
            {
                var currencies = from c in miscellaneous.Currencies where c.Name == currencyCode select c;
                if (currencies != null)
                {
                    // If several entries share the name, only the first one in stored order is
                    // stamped.
                    lastUsedCurrency = currencies.FirstOrDefault();
                    if (lastUsedCurrency != null)
                    {
                        lastUsedCurrency.LastUsedTime = DateTime.Now;
                        LanguageTerminalPreferencesManager.SaveMiscellaneous(miscellaneous);
                    }
                }
            }
        }
        #endregion
    }
}
