using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GIU = Bridarix.Utils.GUI;
using KU = Bridarix.Utils;
using RentaZo.Addins.Common.DataStructures;
using Segment = RentaZo.Addins.Common.DataStructures.Segment;
using SegmentBuilder = RentaZo.Addins.Common.DataStructures.SegmentBuilder;
using RentaZo.Common;
using RentaZo.MTInterfaces;
using System.Collections.Generic;

namespace RentaZo.ITranslate4MT
{
  /// <summary>
  /// These lists are filled in parallel: TransRouteIds[i] is the route for Translations[i].
  /// </summary>
  internal class RespTranslate
  {
    public List<string> Translations = new List<string>();
    public List<string> TransRouteIds = new List<string>();
    public List<string> Errors = new List<string>();
    public List<string> ErrRouteIds = new List<string>();
  }
  public class Session : ISession
  {

    #region plugin related
    private readonly string srcLangCodePlugin;
    private readonly string trgLangCodePlugin;
    internal Session(string srcLang, string trgLang)
    {
      string temp;
      temp = LangMapper.Instance.GetPluginCodeFromRentaZo(srcLang);
      // A language with no plugin mapping is sent as "xx" rather than null.
      srcLangCodePlugin = temp == null ? "xx" : temp;
      temp = LangMapper.Instance.GetPluginCodeFromRentaZo(trgLang);
      trgLangCodePlugin = temp == null ? "xx" : temp;
    }
    #endregion plugin related

    #region private static utilities
    private static string getTranslatableString(Segment seg)
    {
      // we handle structural tags as spaces. Inline tags shall be ignored.
      System.Text.StringBuilder sb = new System.Text.StringBuilder();
      for (int i = 0; i < seg.Length; ++i)
      {
        // Every marker, structural or inline, becomes one space. This keeps word boundaries around
        // tags and one output char per segment position.
        if (seg[i].IsMarker)
        {
          sb.Append(" ");
        }
        else
        {
          sb.Append(seg[i].CharValue);
        }
      }
      return sb.ToString();
    }

    /// <summary>
    /// returns whether the segment is bold, italic, underlined
    /// depending which properties all of the tags have
    /// (if segment consists only tags, it is true of all of them)
    /// </summary>
    /// <param name="seg">segment</param>
    /// <param name="bold">whether the text is bold</param>
    /// <param name="italic">whether the text is italic</param>
    /// <param name="underline">whether the text is underlined</param>
    private static void checkSegmentFormatting(Segment seg, out Boolean bold, out Boolean italic, out Boolean underline)
    {
      // Empty or tag-only segments report all three flags true.
      if (seg.Length == 0)
      {
        bold = italic = underline = true;
        return;
      }
      int iFirstText = -1;
      int i;
      for (i = 0; i < seg.Length; i++)
      {
        if (!seg[i].IsMarker)
        {
          iFirstText = i;
        }
      }
      // whole seg is tags, we treat them bold, italic, underline
      if (iFirstText == -1)
      {
        bold = italic = underline = true;
        return;
      }
      // we initially assume that the first text has the same settings
      bold = seg[iFirstText].IsFmtBold;
      italic = seg[iFirstText].IsFmtItalic;
      underline = seg[iFirstText].IsFmtUnderline;
      // A flag stays true only if every text char matches the starting value. A single differing
      // char turns it false, so mixed formatting is dropped rather than guessed.
      for (i = 0; i < seg.Length; i++)
      {
        // we modify the earlier assumption in the 
        // places which override it
        if (!seg[i].IsMarker)
        {
          if (seg[i].IsFmtBold != bold)
          {
            bold = false;
          }
          if (seg[i].IsFmtItalic != italic)
          {
            italic = false;
          }
          if (seg[i].IsFmtUnderline != underline)
          {
            underline = false;
          }
        }
      }
    }

    private static int cmpTranslation(StringPair a, StringPair b)
    {
      string[] a1 = a.Value.Split(',');
      string[] b1 = b.Value.Split(',');
      // For example, "p1,a.b" has 2 parts and "p1,a.b,b.c" has 3, so the result is -1 and the
      // shorter route sorts first.
      return a1.Length - b1.Length;
    }

    /// <summary>
    /// Requires at least one translation and a route id at each translation's index. The caller
    /// throws before this when the list is empty.
    /// </summary>
    private void getBestTranslation(RespTranslate respTrans, out string translatedText, out string translationSourceInfo)
    {
      List<StringPair> translations = new List<StringPair>();
      int i;
      for (i = 0; i != respTrans.Translations.Count; ++i)
      {
        translations.Add(new StringPair(respTrans.Translations[i], respTrans.TransRouteIds[i]));
      }
      // Entries are ordered by the number of comma-separated route ids, so the route through the
      // fewest providers comes first. List.Sort is unstable, so which entry wins a tie is not
      // fixed.
      translations.Sort(cmpTranslation);
      translatedText = translations[0].Key;
      string transRouteId = translations[0].Value;
      string[] transProviders = transRouteId.Split(',');
      List<string> transProvidersFiltered = new List<string>();
      foreach (string ss in transProviders)
      {
        // Only route ids containing a dot are treated as providers and named. For example,
        // "r,de.en,en.fr" gives the names of de.en and en.fr joined as "A + B".
        if (ss.Contains("."))
        {
          transProvidersFiltered.Add(ss);
        }
      }
      // Starts empty, so a route with no dotted ids yields empty source info.
      translationSourceInfo = "";
      for (i = 0; i != transProvidersFiltered.Count; ++i)
      {
        if (i > 0)
          translationSourceInfo += " + ";
        translationSourceInfo += ITranslate4Settings.Instance.GetProviderName(
          transProvidersFiltered[i]);
      }
    }
    #endregion private static utilities

    #region internal worker methods
    private TranslationResult zensaDexCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget)
    {
      TranslationResult res = new TranslationResult();

      // if our string is empty, we return it as is
      // this not only avoids error messages, but also
      // has the (intended) side-effect that we return
      // a segment with the same tags.
      if (string.IsNullOrEmpty(segm.PlainText.Trim()))
      {
        SegmentBuilder emptyTagsBuilder = new SegmentBuilder();
        for (int i = 0; i < segm.Length; ++i)
        {
          if (segm[i].IsStructuralTag)
          {
            emptyTagsBuilder.AppendStructuralTag();
          }
          else if (segm[i].IsInlineTag)
          {
            emptyTagsBuilder.AppendInlineTag(segm.GetInlineTagAtPos(i), segm[i].Formatting);
          }
        }
        res.Translation = emptyTagsBuilder.ToSegment();
        res.Confidence = 0;
        return res;
      }
      string toTranslate = getTranslatableString(segm);
      // DO THE MAIN WORK: TRANSLATE!
      RespTranslate respTrans = Communicator.Translate(srcLangCodePlugin, trgLangCodePlugin, toTranslate);
      // A null response and an empty translation list are reported the same way, with a localized
      // message and an English message.
      if (respTrans == null || respTrans.Translations.Count == 0)
      {
        string loc_friendlyName;
        string en_msg;
        loc_friendlyName = "[" + RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.FriendlyName") + "] ";
        loc_friendlyName += RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.Error.Unknown");
        en_msg = "[" + RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.FriendlyName", RentaZoResourceManager.EnglishCulture) + "] ";
        en_msg += RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.Error.Unknown", RentaZoResourceManager.EnglishCulture);
        throw new MTException(loc_friendlyName, en_msg, null);
      }

      string translatedText;
      string translationSourceInfo;
      getBestTranslation(respTrans, out translatedText, out translationSourceInfo);

      // AFTER TRANSLATION
      // if the translated text for some reason is the same as
      // the source text, we can stop here, avoiding later
      // restructuring/inserting of tags which are useless this time
      if (toTranslate.Trim() == translatedText.Trim())
      {
        SegmentBuilder notAchangedBuilder = new SegmentBuilder();
        for (int i = 0; i < segm.Length; ++i)
        {
          if (segm[i].IsStructuralTag)
          {
            notAchangedBuilder.AppendStructuralTag();
          }
          else if (!segm[i].IsInlineTag)
          {
            notAchangedBuilder.AppendFormattedChar(segm[i]);
          }
        }
        // Inline tags are left out of the text above and appended at the end only when the setting
        // asks for them.
        if (ITranslate4Settings.Instance.InsertRequiredTags)
        {
          for (int i = 0; i < segm.Length; ++i)
          {
            if (segm[i].IsInlineTag)
            {
              notAchangedBuilder.AppendInlineTag(segm.GetInlineTagAtPos(i), segm[i].Formatting);
            }
          }
        }
        res.Translation = notAchangedBuilder.ToSegment();
        res.Confidence = 0;
        return res;
      }

      // AFTER TRANSLATION
      // we analyze formatting of the original text, apply
      // the most common case to the whole translation,
      // and insert tags at the end of the segment if desired.
      bool bold = false;
      bool italic = false;
      bool underline = false;
      // The whole translation gets one uniform formatting, because positions in the translated
      // text do not map back to source chars.
      checkSegmentFormatting(segm, out bold, out italic, out underline);
      SegmentBuilder resBuilder = new SegmentBuilder();
      for (int i = 0; i < translatedText.Length; ++i)
      {
        resBuilder.AppendChar(translatedText[i], bold, italic, underline, false, false);
      }
      // Tags are appended after the text in source order, since their original positions cannot be
      // mapped.
      if (ITranslate4Settings.Instance.InsertRequiredTags)
      {
        for (int i = 0; i < segm.Length; ++i)
        {
          if (segm[i].IsInlineTag)
          {
            resBuilder.AppendInlineTag(segm.GetInlineTagAtPos(i), segm[i].Formatting);
          }
        }
      }
      Segment resSegm = resBuilder.ToSegment();
      res.Translation = resSegm;
      res.Confidence = 0;
      res.Info = translationSourceInfo;
      return res;
    }

    #endregion internal worker methods

    #region ISession Members

    public TranslationResult TranslateCorrectSegment(Segment segm, Segment tmSource, Segment tmTarget)
    {
      try
      {
        return zensaDexCorrectSegment(segm, tmSource, tmTarget);
      }
      catch (MTException) // we just have to pass already converted exceptions on
      {
        throw;
      }
      catch (Exception ex) // e.g. network problem
      {
        throw new MTException(
          "[" + RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.FriendlyName") + "] " + ex.Message,
          "[" + RentaZoResourceManager.Instance.GetTrickyString("ITranslate4MT.FriendlyName", RentaZoResourceManager.EnglishCulture) + "] " + ex.Message,
          ex);
      }
    }

    /// <summary>
    /// tmSources and tmTargets must be at least as long as segs. A failure in one segment is stored
    /// in that segment's result instead of stopping the batch.
    /// </summary>
    public TranslationResult[] TranslateCorrectSegment(Segment[] segs, Segment[] tmSources, Segment[] tmTargets)
    {
      TranslationResult[] results = new TranslationResult[segs.Length];
      for (int i = 0; i != segs.Length; ++i)
      {
        try
        {
          results[i] = zensaDexCorrectSegment(segs[i], tmSources[i], tmTargets[i]);
        }
        catch (Exception ex)
        {
          results[i] = new TranslationResult();
          results[i].Exception = ex;
        }
      }
      return results;
    }

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
    }

    #endregion
  }
  public class StringPair
  {
    public string Key;
    public string Value;

    public StringPair()
    {
    }

    public StringPair(string key, string value)
    {
      Key = key;
      Value = value;
    }
  }
}
