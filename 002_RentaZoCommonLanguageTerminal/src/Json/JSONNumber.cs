namespace RentaZo.Common.LanguageTerminal
{
   internal class JSONNumber : JSONValue
   {
      public double Number;
   }
}
