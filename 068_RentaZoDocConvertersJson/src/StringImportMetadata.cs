/*
 * Holds import settings for one string: a translate flag, comments and two context strings, each
 * with a default.
 */
using System.Collections.Generic;

namespace RentaZo.DocConverters.Json
{
    class StringImportMetadata
    {
        public bool Translate = true;
        public List<string> Comments = new List<string>();
        public string Context = "";
        public string StructuralContext = "";
    }
}
