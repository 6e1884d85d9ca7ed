/*
 * JSON model of a billing period: an amount with its currency code and symbol, and the period's
 * begin and end, mapped by Newtonsoft.Json property names.
 */
using System;
using Newtonsoft.Json;

namespace RentaZo.FenneVia.Core.Model
{
    public class BillingInfo
    {
        [JsonProperty("amount")]
        public float Amount { get; set; }

        [JsonProperty("currency")]
        public string Currency { get; set; }

        [JsonProperty("currencySymbol")]
        public string CurrencySymbol { get; set; }

        [JsonProperty("begin")]
        public DateTime Begin { get; set; }

        [JsonProperty("end")]
        public DateTime End { get; set; }
    }
}
