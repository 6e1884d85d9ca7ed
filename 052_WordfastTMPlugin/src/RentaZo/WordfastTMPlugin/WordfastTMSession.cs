/*
 * Runs translation-memory lookups and concordance searches against a Wordfast server through a
 * WordfastSession that is created on first use from the active TM profile. Lookup sends a segment
 * and parses each returned line with parseTMLookupLine, keeping hits at or above the threshold.
 * Concordance builds a word query and parses each returned line with parseWordfastResultLine. Any
 * exception is wrapped into a TMPluginException through exceptionCreator, carrying both a
 * localized and an English message. Dispose releases the connection only if one was opened.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using RentaZo.Addins.Common.DataStructures;

using RentaZo.TMInterfaces;
using RentaZo.WordfastCommon;

namespace RentaZo.WordfastTMPlugin
{
  // A session lives during one project and all access to the TM,
  // in particular committing new segments to it, occur using the same
  // session instance.
  // Sessions are NOT thread-safe.
  public class WordfastTMSession: SessionBase
  {
    /// <summary>
    /// This factory lets the shared CreatePluginException helper build this plugin's exception type
    /// from a local message, an English message and an inner exception.
    /// </summary>
    private readonly Func<string, string, Exception, TMPluginException> exceptionCreator;

    private string srcLangCode;
    private string trgLangCode;

    private WordfastSession wordfastSessionInstance;
    /// <summary>
    /// The connection is built lazily from the profile active at first access, and later profile
    /// changes do not affect it. If construction throws, the field stays null, so the next access
    /// tries again.
    /// </summary>
    private WordfastSession wordfastSession
    {
      get
      {
        if (wordfastSessionInstance == null)
        {
          try
          {
            var profile = WordfastSettings.Instance.ActiveTMProfile;
            wordfastSessionInstance = new WordfastSession(profile.RelayServerUri, profile.Username, profile.Password, profile.WordfastServerUri, false);
          }
          catch (Exception e)
          {
            throw WordfastSession.CreatePluginException<TMPluginException>(LocalizationHelper.Instance.GetResourceString("ConnectionError"), "Connection error", e, exceptionCreator);
          }
        }

        return wordfastSessionInstance;
      }
    }

    public WordfastTMSession(string srcLangCode, string trgLangCode)
    {
      this.srcLangCode = srcLangCode;
      this.trgLangCode = trgLangCode;

      exceptionCreator = (localMsg, englishMsg, exception) => new TMPluginException(localMsg, englishMsg, exception);
    }

    public override TMPluginHit[] Lookup(Segment segment, Segment precedingSegment, Segment followingSegment, int matchThreshold)
    {
      List<TMPluginHit> hits = new List<TMPluginHit>();

      try
      {
        string result = wordfastSession.LookupTM(segment);
        // The segment's inline tags are copied into a new list and handed to the line parser,
        // which uses them when rebuilding the source and target segments.
        List<TMLookupHit> tmLookupHits = WordfastSession.ParseResult(result, parseTMLookupLine, new List<InlineTag>(segment.ITags));

        foreach (var tmLookupHit in tmLookupHits)
        {
          // The threshold is inclusive: with a threshold of 75, a hit rated 75 is kept and one
          // rated 74 is dropped.
          if (tmLookupHit.MatchRate >= matchThreshold)
          {
            TMPluginEntry pluginEntry = new TMPluginEntry(tmLookupHit.Data.SourceSegment,
                                                          tmLookupHit.Data.TargetSegment,
                                                          tmLookupHit.Data.CreationDate,
                                                          tmLookupHit.Data.CreatorName,
                                                          null, null, null, null);

            // PluginID comes from the director's constant, so the host can attribute each hit to
            // this plugin.
            hits.Add(new TMPluginHit(pluginEntry, tmLookupHit.MatchRate, 0) { PluginID = WordfastTMPluginDirector.PluginId, PluginName = "Wordfast TM Plugin" });
          }
        }
      }
      catch (Exception e)
      {
        // Format errors raised while parsing a returned line, such as from int.Parse or
        // ParseExact, also end up here and are reported as lookup errors.
        throw WordfastSession.CreatePluginException<TMPluginException>(LocalizationHelper.Instance.GetResourceString("TMLookupError"), "TM lookup error", e, exceptionCreator);
      }

      return hits.ToArray();
    }

    public override TMPluginConcordanceResult Concordance(string[] texts, TMPluginConcordanceSettings settings)
    {
      if (settings.TargetSideSearch)
      {
        // Target-side search is answered with an empty result and a total of 0, without contacting
        // the server.
        return new TMPluginConcordanceResult(0, new TMPluginConcordanceResult.TMPluginConcordanceItem[] { });
      }


      try
      {
        List<TMPluginConcordanceResult.TMPluginConcordanceItem> concordanceItems = new List<TMPluginConcordanceResult.TMPluginConcordanceItem>();

        List<string> searchArgs = new List<string>();

        foreach (var text in texts)
        {
          // Words are split on single spaces, and the empty entries left by repeated spaces are
          // dropped. For example, "red  car+" gives "red", "" and "car+", which become "red" and
          // "car*".
          var words = text.Split(' ');
          foreach (var word in words)
          {
            if (!word.Equals(""))
            {
              searchArgs.Add(word.Replace("+", "*"));
            }
          }
        }

        //If the concordance query profile is Advanced Expert, it's split by '+' which means 'AND'.
        //If the concordance query profile is Simple, it's split by ' ' which means 'OR'.
        string concordanceQuery = String.Join((WordfastSettings.Instance.ActiveTMProfile.ConcordanceUsesOR ? " " : "+"), searchArgs);

        // The connection is created here if no lookup has opened it yet.
        string result = wordfastSession.ConcordanceSearch(concordanceQuery);
        List<WordfastResult> wordfastResults = WordfastSession.ParseResult(result, parseWordfastResultLine, new List<InlineTag>());

        foreach (var wordfastResult in wordfastResults)
        {
          // The highlight range spans the whole plain source text, from 0 to its length, rather
          // than the matched words.
          TMPluginConcordanceResult.TMPluginConcordanceRangeInfo[] ranges = { new TMPluginConcordanceResult.TMPluginConcordanceRangeInfo(0, wordfastResult.SourceSegment.PlainText.Length) };

          TMPluginEntry pluginEntry = new TMPluginEntry(wordfastResult.SourceSegment,
                                                        wordfastResult.TargetSegment,
                                                        wordfastResult.CreationDate,
                                                        wordfastResult.CreatorName,
                                                        null, null, null, null);

          concordanceItems.Add(new TMPluginConcordanceResult.TMPluginConcordanceItem(ranges, pluginEntry));

          // The loop stops once Count reaches Limit. A Limit of zero or less never equals the
          // count, which is at least 1 after the first add, so every result is kept.
          if (concordanceItems.Count == settings.Limit)
          {
            break;
          }
        }

        // The total counts every parsed result, not just the kept ones. For example, 30 results
        // with a limit of 10 report a total of 30 with 10 items.
        return new TMPluginConcordanceResult(wordfastResults.Count, concordanceItems.ToArray());
      }
      catch (Exception e)
      {
        throw WordfastSession.CreatePluginException<TMPluginException>(LocalizationHelper.Instance.GetResourceString("ConnectionError"), "Concordance error", e, exceptionCreator);
      }
    }

    private TMLookupHit parseTMLookupLine(string line, List<InlineTag> inlineTags)
    {
      // Lines shorter than three characters yield null. Otherwise the first three characters are
      // the match rate, so "085…" gives 85, and the rest goes to the result parser. Non-digit
      // characters make int.Parse throw.
      if (line.Length < 3) return null;

      int matchRate = int.Parse(line.Substring(0, 3));
      WordfastResult wordfastResult = parseWordfastResultLine(line.Substring(3), inlineTags);
      if (wordfastResult != null)
      {
        return new TMLookupHit(matchRate, wordfastResult);
      }

      return null;
    }

    private WordfastResult parseWordfastResultLine(string line, List<InlineTag> inlineTags)
    {
      // A line needs at least seven tab-separated fields, in this order: a date in yyyyMMdd~HHmmss
      // form, creator, reuse counter, source language, source text, target language and target
      // text. Fields after the seventh are ignored, and lines with fewer fields yield null.
      string[] tokens = line.Split('\t');
      if (tokens.Length < 7)
      {
        return null;
      }

      DateTime creationDate = DateTime.ParseExact(tokens[0], "yyyyMMdd~HHmmss", CultureInfo.InvariantCulture);
      string creatorName = tokens[1];
      int reuseCounter = int.Parse(tokens[2]);
      string sourceLanguageCode = tokens[3];
      Segment sourceSegment = WordfastSession.ParseSegment(tokens[4], inlineTags);
      string targetLanguageCode = tokens[5];
      Segment targetSegment = WordfastSession.ParseSegment(tokens[6], inlineTags);

      return new WordfastResult(creationDate, creatorName, reuseCounter, sourceLanguageCode, sourceSegment, targetLanguageCode, targetSegment);
    }

    /// <summary>
    /// Holds one parsed result line, with each field fixed at construction.
    /// </summary>
    private class WordfastResult
    {
      public readonly DateTime CreationDate;
      public readonly string CreatorName;
      public readonly int ReuseCounter;
      public readonly string SourceLanguageCode;
      public readonly Segment SourceSegment;
      public readonly string TargetLanguageCode;
      public readonly Segment TargetSegment;

      public WordfastResult(DateTime creationDate, string creatorName, int reuseCounter, string sourceLanguageCode, Segment sourceSegment, string targetLanguageCode, Segment targetSegment)
      {
        CreationDate = creationDate;
        CreatorName = creatorName;
        ReuseCounter = reuseCounter;                
        SourceLanguageCode = sourceLanguageCode;
        SourceSegment = sourceSegment;
        TargetLanguageCode = targetLanguageCode;
        TargetSegment = targetSegment;
      }
    }

    /// <summary>
    /// Pairs the three-digit match rate from a lookup line with the rest of that parsed line.
    /// </summary>
    private class TMLookupHit
    {
      public readonly int MatchRate;
      public readonly WordfastResult Data;

      public TMLookupHit(int matchRate, WordfastResult data)
      { 
        MatchRate = matchRate;
        Data = data;
      }
    }

    #region IDisposable Members

    /// <summary>
    /// A session that never touched the server never created a connection, so there is nothing to
    /// release.
    /// </summary>
    public override void Dispose()
    {
      if (wordfastSessionInstance != null)
      {
        wordfastSessionInstance.Dispose();
      }
    }

    #endregion
  }
}
