/*
 * Holds one MT lookup request: its own copy of the caller's options and a wait handle that the
 * lookup signals once it finishes.
 */
using RentaZo.TranslationEnvironment.MT.Common;
using System.Threading;

namespace RentaZo.TranslationEnvironment.MT.Handlers
{
    public class MTLookupSession
    {
        public MTLookupOptions MTLookupOptions { get; set; }
        public EventWaitHandle FinishedWaitHandle { get; set; }

        public MTLookupSession(MTLookupOptions lookupOptions)
        {
            MTLookupOptions = new MTLookupOptions(lookupOptions);
        }
    }
}
