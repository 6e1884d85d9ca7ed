/*
 * Turns a parsed JSON reply into typed values. It reads the numeric "status", truncated to int,
 * and the string "reason". Each element of the "segment" array becomes a TranslationResult, kept
 * in array order. An array element that is not a JSON object makes the cast throw, so the
 * constructor fails.
 */
namespace RentaZo.TAUS
{
    using System.Collections.Generic;
    using Bridarix.Utils;
    using RentaZo.Addins.Common.Utils;

    internal class TAUSResponse
    {
        #region Constructors and Destructors
        
        public TAUSResponse(JSONObject parsed)
        {
            double statusN = parsed.GetAsNumber("status");
            // The cast truncates toward zero, so 200.0 gives 200 and 2.9 gives 2.
            this.status = (int)statusN;
            this.reason = parsed.GetAsString("reason");

            JSONArray segmentsJson = parsed.GetValue<JSONArray>("segment");
            this.segment = new List<TranslationResult>();
            foreach (var item in segmentsJson.Values)
            {
                TranslationResult res = new TranslationResult((JSONObject) item);
                this.segment.Add(res);
            }
        }

        #endregion

        #region Properties

        public string reason { get; private set; }

        public int status { get; private set; }

        public List<TranslationResult> segment { get; private set; }

        #endregion
    }
}
