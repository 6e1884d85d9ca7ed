/*
 * Carries one flat row of people-and-prices data before it is shaped into the grid: the person,
 * the language and role they serve, and either a pricing strategy or a flat-fee amount and
 * currency.
 */
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using RentaZo.Security.LT;
using System;

namespace RentaZo.Project.ServerProject.Finances.PeopleAndPrices
{
    class PersonAndPriceRawDataItem
    {
        public enum Roles
        {
            Reviewer1,
            Reviewer2,
            Translator
        }

        public string Language { get; set; }
        public PriceAvailabilities PriceAvailability { get; set; }
        /// <summary>
        /// Role picks the column; the hierarchy builder treats any value other than the two
        /// reviewer roles as Translator.
        /// </summary>
        public Roles Role { get; set; }
        public Guid UserId { get; set; }
        public string Username { get; set; }
        public Guid? VendorLTId { get; set; }
        public LTUserType VendorLTType { get; set; }
        public int PeopleAndPricesId { get; set; }
        public PricingStrategy PricingStrategy { get; set; }
        public bool IsFlatFee { get; set; }
        public decimal FlatFeeAmount { get; set; }
        public string FlatFeeCurrency { get; set; }
    }
}
