/*
 * Turns nullable sizes and prices into display text for the tasks-and-costs rows, using the
 * current UI culture for digit grouping and decimal marks. A marker taken from the time
 * calculation base ('≈ ' for Estimation, '* ' for TimeOverride) applies only in the Document and
 * Vendor groupings. The isEstimation flag forces '≈ ' in any grouping. A null value becomes the
 * parent placeholder on parent rows and the localized unknown text on child rows. Prices are
 * rounded half away from zero to two decimals before formatting.
 */
using System;
using System.Globalization;
using System.Threading;
using RentaZo.Common;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using RentaZo.Project.LanguageTerminal;

namespace RentaZo.Project.ServerProject.Finances.TasksAndCosts
{
    internal static class TasksAndCostsHelper
    {
        internal static string SizeToText(int? size, TasksAndCostsTimeCalculationBase? timeCalculationBase, bool isEstimation, TasksAndCostsGroupBy group, bool isParent, UC3Units? unit = default, string parentEmptySymbol = "-")
        {
            if (size != null)
            {
                string estimationSymbol = string.Empty;
                // The flag wins over the time calculation base; in groupings other than Document
                // and Vendor, the base is ignored entirely.
                if (isEstimation)
                    estimationSymbol = "≈ ";
                else if (group == TasksAndCostsGroupBy.Document || group == TasksAndCostsGroupBy.Vendor)
                {
                    switch (timeCalculationBase)
                    {
                        case TasksAndCostsTimeCalculationBase.Estimation:
                            estimationSymbol = "≈ ";
                            break;
                        case TasksAndCostsTimeCalculationBase.TimeOverride:
                            estimationSymbol = "* ";
                            break;
                        default:
                            estimationSymbol = string.Empty;
                            break;
                    }
                }

                // Example: 12345 formats as '12,345' under an en-US UI culture; this bare number
                // is kept when unit is null.
                string sizeStr = string.Format(Thread.CurrentThread.CurrentUICulture, "{0:N0}", size);
                if (unit != null)
                {
                    switch (unit.Value)
                    {
                        case UC3Units.Character:
                            sizeStr = string.Format(Thread.CurrentThread.CurrentUICulture, "{0:N0} {1}", size, RentaZoResourceManager.Instance.GetTrickyString("FincancesView.Units.Character", (CultureInfo)null));
                            break;

                        case UC3Units.Word:
                            sizeStr = string.Format(Thread.CurrentThread.CurrentUICulture, "{0:N0} {1}", size, RentaZoResourceManager.Instance.GetTrickyString("FincancesView.Units.Word", (CultureInfo)null));
                            break;

                        case UC3Units.Hours:
                            // Hours are formatted by CountFormatter instead of the N0 pattern, and
                            // no unit word is appended here.
                            sizeStr = CountFormatter.FormatTimeCount(size.Value);
                            break;

                        default:
                            // Any unit value other than Character, Word and Hours throws, so a new
                            // enum member needs its own case here.
                            throw new Exception("Unexpected case.");
                    }
                }

                return estimationSymbol + sizeStr;
            }
            else
            {
                if (isParent)
                    return parentEmptySymbol;
                else
                    return RentaZoResourceManager.Instance.GetTrickyString("FincancesView.Units.Unknown", (CultureInfo)null);
            }
        }

        internal static string PriceToText(decimal? price, TasksAndCostsTimeCalculationBase? timeCalculationBase, bool isEstimation, TasksAndCostsGroupBy group, bool isParent, string currency = null, string parentEmptySymbol = "-")
        {
            if (price != null)
            {
                string estimationSymbol = string.Empty;
                if (group == TasksAndCostsGroupBy.Document || group == TasksAndCostsGroupBy.Vendor)
                {
                    switch (timeCalculationBase)
                    {
                        case TasksAndCostsTimeCalculationBase.Estimation:
                            estimationSymbol = "≈ ";
                            break;
                        case TasksAndCostsTimeCalculationBase.TimeOverride:
                            estimationSymbol = "* ";
                            break;
                        default:
                            estimationSymbol = string.Empty;
                            break;
                    }
                }

                // Applied after the switch, so the flag overrides a '* ' chosen from the base; the
                // outcome matches SizeToText, which checks the flag first.
                if (isEstimation)
                    estimationSymbol = "≈ ";

                string currencyText = currency != null ? " " + currency : string.Empty;

                // Example: price 10.125 with currency 'EUR' and no marker gives '10.13 EUR' under
                // en-US, because Round has already lifted the midpoint before N2 formats it.
                return string.Format(Thread.CurrentThread.CurrentUICulture,
                    "{0}{1:N2}{2}", estimationSymbol, Round(price.Value), currencyText);
            }
            else
            {
                if (isParent)
                    return parentEmptySymbol;
                else
                    return RentaZoResourceManager.Instance.GetTrickyString("FincancesView.Units.Unknown", (CultureInfo)null);
            }
        }

        /// <summary>
        /// AwayFromZero differs from Math.Round's default banker's rounding: 2.345 gives 2.35 here
        /// rather than 2.34, and -2.345 gives -2.35.
        /// </summary>
        internal static decimal Round(decimal price)
        {
            return Math.Round(price, 2, MidpointRounding.AwayFromZero);
        }
    }
}
