namespace RentaZo.Controls.WPF.Common.CurrencySelectorControl
{
    /// <summary>
    /// (In no part of the first commit; written from its users, 120's flat fee price offer view models.) A
    /// currency as a currency list shows it: its code ("EUR").
    /// </summary>
    public class Currency
    {
        public Currency(string code)
        {
            Code = code;
        }

        public string Code { get; private set; }

        public override string ToString()
        {
            return Code;
        }
    }
}
