/*
 * Immutable pair of the Tgt used and the ST that CasLoginClient.GetST obtained.
 */
namespace RentaZo.Common.LanguageTerminal
{
   public class GetSTResult
   {
      public readonly string Tgt;

      public readonly string ST;

      public GetSTResult(string tgt, string st)
      {
         Tgt = tgt;
         ST = st;
      }
   }
}
