/*
 * Renders a recognized number in the format of the target settings. TransformNumberInHit copies
 * NotAffectThis bodies unchanged. For other hits it writes the currency symbol and sign, maps
 * every digit to the target digit set and inserts grouping characters under the grouping rules. It
 * then appends the decimal character, the decimals and the trailing unit, optionally after a
 * space; isYear and isLargeNumber feed the grouping decision.
 */
using System;
using System.Text;
using RentaZo.TranslationEnvironment.Common;
using System.Globalization;

namespace RentaZo.TranslationEnvironment
{
    public class NumberTransformer
    {
        public NumberTransformer() { }

        public static void TransformNumberInHit(NumberHit sourceHit,
            Common.ImmersiveNumberSettings numberSettings)
        {
            NumberStructure ns = sourceHit.NumberStructure;
            ImmersiveNumberSettings numSettings = numberSettings;
            char decimalChar = numSettings.DecimalSymbol;
            char thousandSepChar = numSettings.GroupingChar;

            char target0 = numSettings.ZeroChar;
            if(ns.OriginalGroupType == NumberHit.NumberType.NotAffectThis)
            {
                sourceHit.SetTargetText(ns.NumberBody);
            }
            else
            {
            
                int i;
                bool isYearVal, isLargeVal;
                StringBuilder sb = new StringBuilder();
                int snablen;

                if (ns.Currency != '\0')
                {
                    sb.Append(ns.Currency);
                }
                if (ns.Sign != '\0') 
                    sb.Append(ns.Sign);

                // Prefix length, added to each insertion index so that grouping counts digits
                // only.
                snablen = sb.Length;

                char c;
                foreach (char digit in ns.NumberBody) //összeszedem zérótól
                {
                    c = digit;
                    if (Char.IsNumber(c))
                    {
                        sb.Append(makeDigit(c, target0));
                    }
                    else
                    {
                        sb.Append(c);
                    }
                }
                isYearVal = isYear(ns);
                isLargeVal = isLargeNumber(ns);
                // Groups in three cases. The source was grouped and NoGrouping is off. The source
                // was grouped, NoGrouping is on and the value exceeds 10000. The source was
                // Normal, ForceGrouping is on, it is not a year, and either NoGrouping is off or
                // the value exceeds 10000.
                if ((ns.NumberBody.Length > 3 && 
                    (ns.OriginalGroupType == NumberHit.NumberType.DoubleCommad && numSettings.NoGrouping == true && isLargeVal != false)
                    
                    || (ns.OriginalGroupType == NumberHit.NumberType.DoubleCommad && numSettings.NoGrouping == false)
                    || ((ns.OriginalGroupType == NumberHit.NumberType.Normal && numSettings.ForceGrouping == true && isYearVal == false && (numSettings.NoGrouping == false ||
                    (numSettings.NoGrouping == true && isLargeVal != false))))
                    ))
                {
                    // Inserts from the right so that earlier indices stay valid: for body 1234567
                    // after the prefix $, it inserts at 5 and then at 2, giving $1,234,567. A body
                    // of three or fewer digits gets no separator, and none is inserted when the
                    // target grouping character is '\0'.
                    for (i = ns.NumberBody.Length - 3; i > 0; i -= 3)
                    {
                        if (thousandSepChar != '\0')
                        {
                            sb.Insert(i + snablen, thousandSepChar);
                        }
                    }
                }
                
                if (ns.Decimals != "")
                {
                    sb.Append(decimalChar);
                    char c0;
                    foreach (char digit in ns.Decimals)
                    {
                        c0 = digit;
                        if (Char.IsNumber(c0))
                        {
                            sb.Append(makeDigit(c0, target0));
                        }
                        else
                        {
                            sb.Append(c0);
                        }
                    }
                }

                // With SpaceMeasurement on and ',' as the decimal symbol, 12.5kg becomes 12,5 kg,
                // while a percent sign stays attached.
                if (numSettings.SpaceMeasurement && 
                    ns.AfterNumber != "" && 
                    ns.AfterNumber != "%")
                {
                    sb.Append(' ');
                }
                sb.Append(ns.AfterNumber);
                sourceHit.SetTargetText(sb.ToString());
            } 
        }

        /// <summary>
        /// Adds the digit's decimal value to the target zero character, so a digit maps to the
        /// digit of the same value in the target digit set.
        /// </summary>
        private static char makeDigit(char oldDigit, char zeroChar)
        {
            if (char.IsNumber(oldDigit))
            {
                int v = CharUnicodeInfo.GetDecimalDigitValue(oldDigit);
                return (char)(zeroChar + v);
            }
            return oldDigit;
        }

      
        /// <summary>
        /// A bare four-digit body from 1800 to 2100 counts as a year and escapes forced grouping of
        /// Normal numbers.
        /// </summary>
        private static bool isYear(NumberStructure numstruct)
        {
            int result;
            if (numstruct.Sign == '\0' && numstruct.Currency == '\0' && numstruct.Decimals == "" && numstruct.AfterNumber == ""
             && numstruct.NumberBody.Length == 4 && int.TryParse(numstruct.NumberBody, out result)
                && result >= 1800 && result <= 2100)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the body parses as an int above 10000; under NoGrouping this still allows
        /// grouping.
        /// </summary>
        private static bool isLargeNumber(NumberStructure numstruct)
        {
            int result;
            if (int.TryParse(numstruct.NumberBody, out result)
                && result > 10000)
            {
                return true;
            }
            return false;
        }

       
    }
}
