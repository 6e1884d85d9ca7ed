using System.Collections.Generic;
using RentaZo.Addins.Common.Utils;

namespace RentaZo.RalvolorTMPlugin
{
    /// <summary>
    /// A parsed lookup reply of the service (written from its callers): the matches of its "segment" array. A refusal
    /// (an error_code other than "0", as the login call reads it) is thrown with the service's error_msg.
    /// </summary>
    class RalvolorResponse
    {
        public RalvolorResponse(JSONObject parsed)
        {
            if (parsed.GetAsString("error_code") != "0")
                throw new RentaZo.TMInterfaces.TMPluginException(parsed.GetAsString("error_msg"), parsed.GetAsString("error_msg"), null);
            Segment = new List<TranslationResult>();
            // Each array element must be a JSON object; any other value makes the cast throw.
            foreach (JSONValue item in parsed.GetValue<JSONArray>("segment").Values)
            {
                Segment.Add(new TranslationResult((JSONObject)item));
            }
        }

        public List<TranslationResult> Segment { get; private set; }
    }
}
