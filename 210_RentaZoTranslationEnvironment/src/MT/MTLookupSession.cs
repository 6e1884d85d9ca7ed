/*
 * Holds the state of machine-translation lookups: each MTLookupSession pairs a plug-in session
 * with its thread, segments, lookup id, plug-in name and id, and a wait handle.
 * MTLookupSessionCollection groups these sessions and carries the shared search parameters, which
 * FillSearchParameters copies onto every member. Members only receive the parameters when it is
 * called after they are set.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using RentaZo.CoreStructures;
using RentaZo.MTInterfaces;
using RentaZo.TranslationMemory.Common;

namespace RentaZo.TranslationEnvironment.MT
{
  internal class MTLookupSession
  {
    public ISession Session { get; set; }
    public Thread Thread { get; set; }
    public Segment SrcSegment { get; set; }
    public Segment TMSrcSegment { get; set; }
    public Segment TMTrgSegment { get; set; }
    public int LookupSessionId { get; set; }
    public String PluginName { get; set; }
    public String PluginID { get; set; }
    public EventWaitHandle FinishedWaitHandle { get; set; }
    public MTLookupSession()
    { }
    public MTLookupSession(ISession Session)
    {
      this.Session = Session;
    }
  }

  internal class MTLookupSessionCollection : IEnumerable<MTLookupSession>
  {
    private List<MTLookupSession> lookupSessionList = new List<MTLookupSession>();
    public List<MTLookupSession> LookupSessions
    {
      get { return lookupSessionList; }
      // Replacing the list changes which sessions are enumerated and filled.
      set { lookupSessionList = value; }
    }
    public Thread Thread { get; set; }
    public Segment SrcSegment { get; set; }
    public Segment TMSrcSegment { get; set; }
    public Segment TMTrgSegment { get; set; }
    public int LookupSessionId { get; set; }
    /// <summary>
    /// The collection's Thread is not copied to the members. An empty list leaves nothing changed.
    /// </summary>
    public void FillSearchParameters()
    {
      foreach (MTLookupSession laSess in LookupSessions)
      {
        laSess.LookupSessionId = LookupSessionId;
        laSess.SrcSegment = SrcSegment;
        laSess.TMSrcSegment = TMSrcSegment;
        laSess.TMTrgSegment = TMTrgSegment;
      }
    }
    public IEnumerator<MTLookupSession> GetEnumerator()
    {
      return lookupSessionList.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }
}
