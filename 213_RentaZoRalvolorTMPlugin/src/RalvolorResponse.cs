using System.Collections.Generic;
using RentaZo.Addins.Common.Utils;

namespace RentaZo.RalvolorTMPlugin
{
    /// <summary>
    /// A parsed lookup reply of the service (written from its callers): the matches of its "segment" array.
    /// </summary>
    class RalvolorResponse
    {
        public RalvolorResponse(JSONObject parsed)
        {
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
