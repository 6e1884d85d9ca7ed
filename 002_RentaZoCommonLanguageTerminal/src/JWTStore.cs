/*
 * Wraps a raw JWT string and reads its exp claim on demand. Each ExpirationDate read takes the
 * payload segment between the first and last dots, base64url-decodes it, parses the JSON and
 * converts exp from seconds since the Unix epoch to a UTC DateTime. Nothing is cached, so every
 * read repeats the decoding and parsing.
 */
using System;
using System.Text;

using Bridarix.Utils;


namespace RentaZo.Common.LanguageTerminal
{
   public class JWTStore
   {
      public readonly string JWT;

      public DateTime? ExpirationDate
      {
         get
         {
            // The cast throws InvalidCastException when exp is present but is not a JSONNumber.
            var expirationJSON = (JSONNumber)GetJSONField("exp");
            if (expirationJSON != null)
            {
               DateTime unixTimeStampDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
               return unixTimeStampDateTime.AddSeconds(expirationJSON.Number);
            }
            else
            {
               return null;   
            }
         }
      }

      private JSONValue GetJSONField(string key)
      {
         if (string.IsNullOrEmpty(JWTPayLoad))
         {
            return null;
         }

         // The cast assumes the payload parses to a JSON object; a missing key yields null, which
         // makes ExpirationDate null.
         JSONObject json = (JSONObject)JSON.ParseJSON(JWTPayLoad);
         if (!json.Pairs.ContainsKey(key))
         {
            return null;
         }

         return json.Pairs[key];
      }

      private string JWTPayLoad
      {
         get
         {
            if (string.IsNullOrEmpty(JWT))
            {
               return null;
            }

            // Example: for "aaa.bbbb.cc", pos1 is 4 and pos2 is 7, so Substring(4, 4) yields
            // "bbbb". With fewer than two dots the computed length is -1 and Substring throws.
            var pos1 = JWT.IndexOf('.') + 1;
            var pos2 = JWT.LastIndexOf('.') - 1;
            var bytes = Base64UrlDecode(JWT.Substring(pos1, pos2 - pos1 + 1));
            var jsonString = Encoding.UTF8.GetString(bytes);
            return jsonString;
         }
      }

      /// <summary>
      /// Maps the two URL-safe characters back to standard base64 and restores the padding that
      /// base64url leaves out.
      /// </summary>
      private byte[] Base64UrlDecode(string input)
      {
         var output = input;
         output = output.Replace('-', '+'); // 62nd char of encoding
         output = output.Replace('_', '/'); // 63rd char of encoding
         // Pad with trailing '='s
         switch (output.Length % 4)
         {
            // No pad chars in this case
            case 0:
               break;
            // Two pad chars
            case 2:
               output += "==";
               break;
            // One pad char
            case 3:
               output += "=";
               break;
            default:
               throw new Exception("Illegal base64url string!");
         }

         var byteArray = Convert.FromBase64String(output); // Standard base64 decoder
         return byteArray;
      }

      /// <summary>
      /// Stores the string as given; nothing is checked until ExpirationDate is read.
      /// </summary>
      public JWTStore(string jwt)
      {
         JWT = jwt;
      }
   }
}
