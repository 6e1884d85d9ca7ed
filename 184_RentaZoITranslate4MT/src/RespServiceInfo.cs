/*
 * Holds what GetServiceInfo parsed: source codes, target codes and provider id and name pairs,
 * passed to the options dialog.
 */
using System.Collections.Generic;

namespace RentaZo.ITranslate4MT
{
    internal class RespServiceInfo
    {
        public List<string>     SrcLangCodes  = new List<string>();
        public List<string>     TrgLangCodes  = new List<string>();
        public List<StringPair> ProviderNames = new List<StringPair>();
    }
}
