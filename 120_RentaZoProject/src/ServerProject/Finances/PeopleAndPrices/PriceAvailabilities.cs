/*
 * Availability states for a price, covering a Language Terminal source and two absent cases.
 */
namespace RentaZo.Project.ServerProject.Finances.PeopleAndPrices
{
    public enum PriceAvailabilities
    {
        LanguageTerminal,
        NoLTPair,
        NoPrice
    }
}
