/*
 * Converts between provider names and AIQEProviders values in both directions. StringToProvider
 * maps one name without regard to case. StringsToProviders maps a list and drops any name it
 * cannot parse. ProvidersToString emits enum names that StringToProvider accepts again.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.Common.Project
{
    public class AIQEProviderConverter
    {
        public static AIQEProviders StringToProvider(string providerName)
        {
            // Lowercasing first makes the match case-insensitive, so "TAUS" and "Taus" both give
            // Taus; a null name throws here before any case is tried.
            switch (providerName.ToLower())
            {
                case "taus":
                    return AIQEProviders.Taus;
                case "quavafen":
                    return AIQEProviders.QuavaFen;
                case "none":
                    return AIQEProviders.None;
                default:
                    throw new ArgumentException("Unknown value");
            }
        }

        public static List<AIQEProviders> StringsToProviders(List<string> providerNames)
        {
            List<AIQEProviders> providers = new List<AIQEProviders>();
            foreach (string providerName in providerNames)
            {
                // A name that throws is skipped silently, so ["taus", "x"] yields only [Taus] and
                // the result can be shorter than the input.
                try
                {
                    providers.Add(StringToProvider(providerName));
                }
                catch { }
            }
            return providers;
        }

        /// <summary>
        /// Produces enum names such as "Taus" and "QuavaFen", which StringToProvider parses back.
        /// </summary>
        public static List<string> ProvidersToString(List<AIQEProviders> providers)
        {
            List<string> providerNames = new List<string>();
            foreach (AIQEProviders provider in providers)
            {
                providerNames.Add(provider.ToString());
            }
            return providerNames;
        }
    }
}
