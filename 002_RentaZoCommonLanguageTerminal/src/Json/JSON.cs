using System.Collections.Generic;
using System.Web.Script.Serialization;

namespace RentaZo.Common.LanguageTerminal
{
   /// <summary>
   /// Parses the JSON payload of a web token into JSONValue objects (objects and numbers; other
   /// values stay plain JSONValue).
   /// </summary>
   internal static class JSON
   {
      public static JSONValue ParseJSON(string jsontext)
      {
         return wrap(new JavaScriptSerializer().DeserializeObject(jsontext));
      }

      private static JSONValue wrap(object value)
      {
         if (value is IDictionary<string, object> dict)
         {
            var result = new JSONObject();
            foreach (var pair in dict)
            {
               result.Pairs[pair.Key] = wrap(pair.Value);
            }
            return result;
         }
         if (value is int || value is long || value is decimal || value is double)
         {
            return new JSONNumber { Number = System.Convert.ToDouble(value) };
         }
         return new JSONValue();
      }
   }
}
