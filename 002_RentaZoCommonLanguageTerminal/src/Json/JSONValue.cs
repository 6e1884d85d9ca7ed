namespace RentaZo.Common.LanguageTerminal
{
   /// <summary>
   /// A parsed JSON value (see JSON.ParseJSON).
   /// </summary>
   internal class JSONValue
   {
   }
}
