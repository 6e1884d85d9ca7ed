using System;

using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.Muse.Common;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.TranslationEnvironment
{
    /// <summary>
    /// Hits carry the session id so that a listener can ignore results from a session it no longer
    /// waits for.
    /// </summary>
    public delegate void MuseHitDelegate(MuseHit[] hits, int lookupSessionId);
    /// <summary>
    /// Raised only for sessions that produced at least one hit. A session with no hits ends
    /// silently, so listeners must not wait on this event.
    /// </summary>
    public delegate void MuseLookupEndedDelegate(int lookupSessionId);
    public delegate void MuseLookupErrorDelegate(Exception exceptions);

    /// <summary>
    /// Asynchronous translation-memory lookup. AsyncLookup returns whether the lookup was started,
    /// and a start is also announced through LookupStarted. Results, the end of a session and
    /// errors all arrive later through events. They are matched to queries only by the lookup
    /// session id.
    /// </summary>
    public interface IMuseLookupProvider
    {
        /// <summary>
        /// An local lookup process returns its results through this event.
        /// The lookup session id is passed as well, so that the results can be linked to a query (a session).
        /// </summary>
        event MuseHitDelegate HitReady;

        /// <summary>
        /// Announcement that an execution of AsyncLookup has indeed started.
        /// </summary>
        event EventHandler LookupStarted;

        /// <summary>
        /// An lookup process notifies its clients with this event that a query (session) is ended, but only if this
        /// session resulted in at least one hit returned for this lookup session id earlier.
        /// </summary>
        event MuseLookupEndedDelegate LookupEnded;

        /// <summary>
        /// An local lookup process notifies its clients with this event when a call to AsyncLookup raises exception(s)
        /// why it cannot process the request or it can but it finds results with error. The exception objects are passed to
        /// this event, which they refer to.
        /// </summary>
        event MuseLookupErrorDelegate LookupError;

        /// <summary>
        /// Async lookups in this lookup provider component. By inheriting this component and implementing this method, you
        /// can actually create new local TM strategies. Notice that the synchronous lookup method is also part of the interface.
        /// Normally, when MT is required for a segment, TMs are asked asynchronously, while MTs are asked syncronously.
        /// In this case both of them happen asynchronously, both in caller and callee.
        /// 
        /// The method returns if the lookup process was finally called by the caller, which is then notified through the LookupStarted
        /// event.
        /// </summary>
        ///
        /// <param name="segment">The segment object which serves as a source of data passed on to the TM's which are
        ///		currently in activated state</param> 
        ///		
        /// <param name="lookupSessionId">A unique number for this lookup session (several method calls may belong to
        /// a lookup session).</param>
        /// 
        /// <param name="languagePair">The translation direction of the source segment. These languages are not adjusted to IPrimaryLanguage.
        /// If we are translating from one primary language to another primary language, the caller MUST make sure that the appropriate
        /// secondary languages are passed along. This means that if we are translating from a secondary language to another secondary language
        /// of the same primary language, the passed parameter must contain the two secondary languages (Source and Target themselves), too.
        /// Do not pass IdenticalSecondaryLanguage property as SecondaryLanguage at the call of this method, because this ruins the order of sorting.
        /// </param>
        bool AsyncLookup(Segment segment, int lookupSessionId, LanguagePair languagePair);
    }
}
