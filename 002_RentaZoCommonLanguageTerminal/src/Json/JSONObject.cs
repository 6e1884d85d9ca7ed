using System.Collections.Generic;

namespace RentaZo.Common.LanguageTerminal
{
   internal class JSONObject : JSONValue
   {
      public Dictionary<string, JSONValue> Pairs = new Dictionary<string, JSONValue>();
   }
}
