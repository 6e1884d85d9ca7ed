/*
 * Extends JWTContainer with a settable Tgt string kept beside the token; the parameterless
 * constructor starts Tgt as null.
 */
namespace RentaZo.Common.LanguageTerminal
{
   public class AppLevelJWTContainer : JWTContainer
   {
      public string Tgt { get; set; }

      public AppLevelJWTContainer()
         : this(null)
      {
      }

      public AppLevelJWTContainer(string tgt)
      {
         Tgt = tgt;
      }
   }
}
