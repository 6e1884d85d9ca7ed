/*
 * Holds the parts of one recognized number as formatted text (body, decimals, sign, currency and
 * trailing text) together with the type it was first matched as, and works out its decimal value
 * lazily on first request. Equals delegates to the == operator, which compares the text parts one
 * by one.
 */
using RentaZo.CoreStructures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaZo.TranslationEnvironment.Common.Numbers
{
    public class NumberStructure : INumberStructure
    {
        /// <summary>
        /// Keeps the sign exactly as passed, possibly null, because IsNegative reads it rather than
        /// the '\0' default that Sign receives.
        /// </summary>
        private FormattedChar cp;
        private decimal? numericValue;
        private bool numericValueCalculated;
        public NumberStructure(FormattedString numberBody, FormattedString decimals, FormattedChar sign, FormattedChar currency, FormattedString afterNumber, NumberHit.NumberType originalGroupType)
        {
            cp = sign;
            NumberBody = numberBody;
            // Missing decimals, sign and currency become an empty string or a '\0' char, so
            // callers such as NumberTransformer can test CharValue or compare with
            // FormattedString.Empty without null checks; NumberBody and AfterNumber are stored as
            // given.
            Decimals = decimals ?? FormattedString.Empty;
            Sign = cp ?? new FormattedChar('\0', 0);
            Currency = currency ?? new FormattedChar('\0', 0);
            AfterNumber = afterNumber;
            OriginalGroupType = originalGroupType;
        }

        public FormattedString NumberBody { get; }

        public FormattedString Decimals { get; }

        public FormattedChar Sign { get; }
        public FormattedChar Currency { get; }
        public FormattedString AfterNumber { get; }

        public NumberHit.NumberType OriginalGroupType { get; }

        public override bool Equals(object obj)
        {
            var structure = obj as NumberStructure;
            return structure != null &&
                   this == structure;
        }

        public override int GetHashCode()
        {
            int hashCode = -406611052;
            hashCode = hashCode * -1521134295 + EqualityComparer<FormattedString>.Default.GetHashCode(NumberBody);
            hashCode = hashCode * -1521134295 + EqualityComparer<FormattedString>.Default.GetHashCode(Decimals);
            hashCode = hashCode * -1521134295 + EqualityComparer<FormattedChar>.Default.GetHashCode(Sign);
            hashCode = hashCode * -1521134295 + EqualityComparer<FormattedChar>.Default.GetHashCode(Currency);
            hashCode = hashCode * -1521134295 + EqualityComparer<FormattedString>.Default.GetHashCode(AfterNumber);
            hashCode = hashCode * -1521134295 + OriginalGroupType.GetHashCode();
            return hashCode;
        }

        /// <summary>
        /// Only characters listed in NegativeSigns count, so a '+' or '±' sign leaves the value
        /// positive.
        /// </summary>
        private bool IsNegative => cp != null && NumberRecognizerPunctuationConstants.NegativeSigns.Contains(cp.CharValue);
        private void CalculateNumericValue()
        {
            var intpart = (new DecimalParser()).Parse(NumberBody.StoredText);
            var decpart = (new DecimalParser()).Parse(Decimals.StoredText);
            // If either part fails to parse the value is null, and that null is cached like any
            // other result.
            if (!intpart.HasValue || !decpart.HasValue)
            {
                numericValue = null;
                return;
            }
            decimal value = intpart.GetValueOrDefault();
            // The decimal digits are divided by ten to the power of their count, so body "12" with
            // decimals "05" gives 12 + 5/100 = 12.05, and a negative sign then turns it into
            // -12.05.
            decimal decvalue = Decimals.StoredText.Length == 0 ? 0 : decpart.GetValueOrDefault() / (decimal)Math.Pow(10, Decimals.StoredText.Length);
            value += decvalue;
            if (IsNegative)
            {
                value = 0 - value;
            }
            numericValue = value;
        }
        public decimal? NumericValue
        {
            get
            {
                // Calculated on the first read only; numericValueCalculated marks even a null
                // result as final.
                if (!numericValueCalculated)
                {
                    CalculateNumericValue();
                    numericValueCalculated = true;
                }
                return numericValue;
            }
        }

        public static bool operator ==(NumberStructure left, NumberStructure right)
        {
            if (ReferenceEquals(left, null))
            {
                return ReferenceEquals(right, null);
            }
            else if (ReferenceEquals(right, null))
            {
                return false;
            }
            // Each part compares with its own Equals, and a null part on the left matches only a
            // null part on the right; OriginalGroupType is not compared.
            return (left.NumberBody?.Equals(right?.NumberBody) ?? right?.NumberBody is null)
                 && (left.Decimals?.Equals(right?.Decimals) ?? right?.Decimals is null)
                 && (left.Sign?.Equals(right?.Sign) ?? right?.Sign is null)
                 && (left.Currency?.Equals(right?.Currency) ?? right?.Currency is null)
                 && (left.AfterNumber?.Equals(right?.AfterNumber) ?? right?.AfterNumber is null)
                ;
        }

        public static bool operator !=(NumberStructure left, NumberStructure right)
        {
            return !(left == right);
        }
    }
}
