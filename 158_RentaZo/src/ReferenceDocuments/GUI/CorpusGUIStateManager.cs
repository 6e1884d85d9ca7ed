/*
 * Data holders for the corpus list filter in the GUI. DateFromTo pairs the two ends of a date
 * range. CorpusGUIFilter combines a base list filter and a language pair, which are fixed at
 * construction, with entry-count bounds, last-modified and last-used ranges and project usage.
 */
using System;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.Controls.ResFx;

namespace RentaZo.ReferenceDocuments.GUI
{
  internal class DateFromTo
  {
    public DateTime From { get; private set; }
    public DateTime To { get; private set; }

    public DateFromTo( DateTime from, DateTime to )
    {
      this.From = from;
      this.To = to;
    }
  }

  internal class CorpusGUIFilter
  {
    public readonly CorpusListFilter CorpusListFilter;
    public readonly String SourceLanguage;
    public readonly String TargetLanguage;

    /// <summary>
    /// Unlike the readonly fields above, these can be changed after construction.
    /// </summary>
    public int EntriesMin;
    public int EntriesMax;
    public DateFromTo LastModified;
    public DateFromTo LastUsed;
    public UsedInProjects UsedInProjects;

    public CorpusGUIFilter( CorpusListFilter corpusListFilter, String sourceLanguage, String targetLanguage,
      int entriesMin, int entriesMax, DateFromTo lastModified, DateFromTo lastUsed, UsedInProjects usedInProjects )
    {
      this.CorpusListFilter = corpusListFilter;
      this.SourceLanguage = sourceLanguage;
      this.TargetLanguage = targetLanguage;
      this.EntriesMin = entriesMin;
      this.EntriesMax = entriesMax;
      this.LastModified = lastModified;
      this.LastUsed = lastUsed;
      this.UsedInProjects = usedInProjects;
    }
  }
}
