/*
 * Pairs a language code with its long name; both stay settable after construction.
 */
namespace RentaZo.Termbase.MultiTerm
{
	public class MTLang
	{
		public string Code { get; set; }
		public string LongName { get; set; }

		public MTLang(string code, string longName)
		{
			Code = code;
			LongName = longName;
		}
	}
}
