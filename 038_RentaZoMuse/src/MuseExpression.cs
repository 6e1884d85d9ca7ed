/*
 * Holds a translation hint text with a score and a support count, sorts highest score first with
 * support breaking ties, and writes or reads itself in a compact binary form.
 */
using System;
using Bridarix.Utils.Serialization;

namespace RentaZo.Muse
{
  internal class MuseExpression : IComparable<MuseExpression>, ICompactSerializable
  {
    public string TranslationHint;
    public int Score;
    public int Support;

    public MuseExpression(string text, int score, int support)
    {
      TranslationHint = text;
      Score = score;
      Support = support;
    }

    public int CompareTo(MuseExpression other)
    {
      // Large first
      if (Score != other.Score)
      {
        return -Score.CompareTo(other.Score);
      }

      // Equal score and equal support compare as 0.
      return -Support.CompareTo(other.Support);
    }

    #region ICompactSerializable Members

    public void CompactSave(ByteBuffer buf)
    {
      // The flags go before the fields, so the reading constructor builds its helper before
      // reading anything.
      CompactSerializationHelper until = new CompactSerializationHelper(buf, useStringIndex: false, useShortSizedArrays: false);
      until.SaveFlags();

      buf.WriteString(TranslationHint);
      buf.WriteInt(Score);
      buf.WriteInt(Support);
    }

    /// <summary>
    /// Reads the three fields in the order CompactSave writes them, then passes over any further
    /// bytes in the record's skip region when the helper reports one.
    /// </summary>
    public MuseExpression(ByteBuffer buf)
    {
      CompactSerializationHelper until = new CompactSerializationHelper(buf);
      TranslationHint = buf.ReadString();
      Score = buf.ReadInt();
      Support = buf.ReadInt();

      if (until.GetSkipBytes())
      {
        until.SkipToEndOfSkipRegion();
      }
    }

    #endregion
  }
}
