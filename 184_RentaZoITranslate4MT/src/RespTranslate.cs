/*
 * Holds a parsed translation reply: translations and errors, each list paired by index with its
 * own route-id list.
 */
using System.Collections.Generic;

namespace RentaZo.ITranslate4MT
{
    internal class RespTranslate
    {
        public List<string> Translations   = new List<string>();
        public List<string> TransRouteIds  = new List<string>();

        public List<string> Errors         = new List<string>();
        public List<string> ErrRouteIds    = new List<string>();
    }
}
