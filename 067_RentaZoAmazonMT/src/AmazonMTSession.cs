/*
 * Wraps the translation helper behind the session interface so that failures never escape: each
 * call forwards the segments with the fixed language pair and options, and any exception becomes
 * error results instead.
 */
using System;
using RentaZo.MTInterfaces;
using RentaZo.Addins.Common.DataStructures;
using RentaZo.Addins.Common.Framework;

namespace RentaZo.AmazonMT
{
  public class AmazonMTSession : ISession
  {
    private readonly string srcLang;
    private readonly string trgLang;
    private readonly Options options;
    private readonly OptionsSecure optionsSecure;

    public AmazonMTSession ( string srcLangCode, string trgLangCode, Options options )
    {
      srcLang = srcLangCode;
      trgLang = trgLangCode;
      this.options = options;
    }

    public TranslationResult TranslateCorrectSegment ( Segment segm, Segment tmSource, Segment tmTarget )
    {
      try
      {
        // The TM source and target arguments are not forwarded; only the segment and stored
        // settings reach the helper.
        return AmazonMTCommunicationHelper.TranslateSegment( segm, srcLang, trgLang, options );
      }
      catch ( Exception ex )
      {
        // Builds a one-element error array and unwraps it, so both overloads share a single error
        // path.
        return getErrorForAll( 1, ex )[ 0 ];
      }
    }

    public TranslationResult[] TranslateCorrectSegment ( Segment[] segs, Segment[] tmSources, Segment[] tmTargets )
    {
      try
      {
        return AmazonMTCommunicationHelper.TranslateSegments( segs, srcLang, trgLang, options );
      }
      catch ( Exception ex )
      {
        // A single exception fails the whole batch, so every segment gets an error result.
        return getErrorForAll( segs.Length, ex );
      }
    }

    private TranslationResult[] getErrorForAll ( int count, Exception ex )
    {
      var result = new TranslationResult[ count ];
      for ( var i = 0; i < count; i++ )
      {
        // Each element gets its own converted exception object.
        result[ i ] = new TranslationResult { Exception = AmazonMTCommunicationHelper.GetMtException( ex ) };
      }
      return result;
    }

    public void Dispose ()
    {
    }
  }
}
