/*
 * Holds one match returned by the service: its source text, target text, user and fuzzy score. The
 * values come either from a parsed JSON object or directly from the caller, and cannot be changed
 * after construction.
 */
using RentaZo.Addins.Common.DataStructures;
using RentaZo.Addins.Common.Utils;

namespace RentaZo.RalvolorTMPlugin
{
    class TranslationResult
    {
        private static class Fields
        {
            public const string src = "src";
            public const string tgt = "tgt";
            public const string user = "user";
            public const float fuzzy = 0;
        }

        public TranslationResult(JSONObject parsed)
        {
            this.Src = parsed.GetAsString(Fields.src);
            this.Tgt = parsed.GetAsString(Fields.tgt);
            this.User = parsed.GetAsString(Fields.user);

            // The score is read as a number under the key "fuzzy" and narrowed to float.
            this.Fuzzy = (float)parsed.GetAsNumber("fuzzy");
        }
        public TranslationResult(string src, string tgt, string user, float fuzzy)
        {
            Src = src;
            Tgt = tgt;
            User = user;
            Fuzzy = fuzzy;
        }

        public string Src { get; private set; }
        public string Tgt { get; private set; }
        public string User { get; private set; }
        public float Fuzzy { get; private set; }
    }
}
