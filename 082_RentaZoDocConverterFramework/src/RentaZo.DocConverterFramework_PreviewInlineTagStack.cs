using RentaZo.DocConverterFramework.Sdk; // the framework's types this older class names are 148's (Sdk) now
namespace RentaZo.DocConverterFramework.Legacy.Older
{
  using System;
  using System.Collections.Generic;
  using System.Text.RegularExpressions;

  using RentaZo.Common;

  /// <summary>
  /// Helper class to track status of inline tags for preview.
  /// </summary>
  public class PreviewInlineTagStack
  {
    private string converterExtension;
    /// <summary>
    /// A counter rather than a flag, so nested title tags are tracked; an End with no open Begin is
    /// ignored and the count never goes negative.
    /// </summary>
    private int insideTitleTagCounter = 0;
    private bool insideInlineTag = false;
    private Dictionary<string, ExITagPreviewInfo> iTagPreviewInfos = new Dictionary<string, ExITagPreviewInfo>();
    private string itpiHtmlText = string.Empty;
    private string fullValue = string.Empty;
    private string precedingLabel = string.Empty;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="iTagPreviewInfos">List of ExITagPreviewInfo objects that the return values shall be placed into.</param>
    /// <param name="extension">converterExtension to use the right method for HTML gathering.</param>
    public PreviewInlineTagStack(Dictionary<string, ExITagPreviewInfo> iTagPreviewInfos, string extension)
    {
      this.iTagPreviewInfos = iTagPreviewInfos;
      converterExtension = extension;
    }

    /// <summary>
    /// Indicates whether the last HandleDelimiterStart() found a delimiter that matches an inline tag.
    /// </summary>
    public bool InsideInlineTag
    {
      get { return insideInlineTag; }
    }

    /// <summary>
    /// Indicates whether a title tag is currently active.
    /// </summary>
    public bool InsideTitleTag
    {
      get { return insideTitleTagCounter > 0; }
    }

    /// <summary>
    /// The text that is not yet parsed for an inline tag.
    /// </summary>
    public string FullValue
    {
      get { return fullValue; }
      set { fullValue = value; }
    }

    /// <summary>
    /// The available preceding text.
    /// </summary>
    public string PrecedingLabel
    {
      get { return precedingLabel; }
      set { precedingLabel = value; }
    }

    /// <summary>
    /// Adds a title tag of the given type.
    /// </summary>
    /// <param name="type">The title tag's type.</param>
    public void TitleTag(RentaZoXmlITagType type)
    {
      if (type == RentaZoXmlITagType.Open)
      {
        insideTitleTagCounter++;
      }
      else if (type == RentaZoXmlITagType.Close && insideTitleTagCounter > 0)
      {
        insideTitleTagCounter--;
      }
    }

    /// <summary>
    /// Appends the given HTML text to the already preserved HTML text.
    /// </summary>
    /// <param name="text">The text to append.</param>
    public void AppendItpiHtmlText(string text)
    {
      itpiHtmlText += text;
    }

    /// <summary>
    /// Tags have the following format: MMQITPID|label|MMQITP. This method checks if the value contains such a format,
    ///   and affects the FullValue (it cuts the preceding text and the structure itself), and PrecedingLabel (it contains
    ///   the text that was parsed) if needed.
    /// </summary>
    /// <param name="stdidx">
    /// The length of the preceding text within FullValue.
    /// </param>
    /// <returns>Whether the start delimiter was found.</returns>
    public bool HandleDelimiterStart(int stdidx)
    {
      // The regex finds the first start marker anywhere in FullValue, independent of stdidx;
      // stdidx only decides how much text becomes PrecedingLabel, and any text between stdidx and
      // the marker is dropped with it.
      Regex startDelim = new Regex("MMQITP([0-9]+)\\|");
      Match startdmatch = startDelim.Match(this.fullValue);

      if (!startdmatch.Success)
      {
        return false;
      }

      string tagid = startdmatch.Groups[1].Value;
      // A marker whose id has no registered preview info is treated as ordinary text, so the
      // caller sees no delimiter and FullValue stays untouched.
      if (!this.iTagPreviewInfos.ContainsKey(tagid))
      {
        return false;
      }

      // Example: FullValue "abMMQITP7|cd" with stdidx 2 gives PrecedingLabel "ab" and FullValue
      // "cd".
      this.precedingLabel = this.fullValue.Substring(0, stdidx);
      string newvalue = this.fullValue.Substring(startdmatch.Index + startdmatch.Length);
      this.fullValue = newvalue;
      this.insideInlineTag = true;
      return true;
    }

    /// <summary>
    /// Checks for an ending structure (|123PTIQMM), affects the FullValue if found. Also sends the preserved HTML text (itpiHtmlText) to
    ///   the iTagPreviewInfo tag (using the updateInlineTagPreviewInfo() method), and also resets the itpiHtmlText, and the insideInlineTag
    ///   (it is true after the last HandleDelimiterStart() call), and the precedingLabel.
    /// </summary>
    /// <param name="endidx">The end index of the preceding label.</param>
    /// <returns>Whether the end delimiter was found.</returns>
    public bool HandleDelimiterEnd(int endidx)
    {
      // Like the start marker, only the first end marker is used, and its digits must be a key in
      // iTagPreviewInfos or nothing changes.
      Regex enddelim = new Regex(@"\|([0-9]+)PTIQMM");
      Match enddmatch = enddelim.Match(this.fullValue);

      if (!enddmatch.Success)
      {
        return false;
      }

      string tagid = enddmatch.Groups[1].Value;
      if (!this.iTagPreviewInfos.ContainsKey(tagid))
      {
        return false;
      }

      string subvalue = this.fullValue.Substring(0, enddmatch.Index);
      // Text before the end marker still belongs to the tag, so it is appended before the
      // collected HTML is handed over.
      this.itpiHtmlText += subvalue;
      updateInlineTagPreviewInfo(this.iTagPreviewInfos[tagid]);
      // Resetting here keeps HTML from one tag from leaking into the next one.
      this.itpiHtmlText = string.Empty;
      this.precedingLabel = string.Empty;
      string newvalue = this.fullValue.Substring(enddmatch.Index + enddmatch.Length);

      this.fullValue = newvalue;
      this.insideInlineTag = false;
      return true;
    }

    /// <summary>
    /// Sets the HTML value of the iTagPreviewInfo.
    /// </summary>
    /// <remarks>
    /// <para>This method stores the gathered HTML text in ExITagPreviewInfo->HTMLValue.</para>
    /// <para>For formatting tags, the Environment.NewLine sequences are replaced by spaces and multiple spaces are collapsed.</para>
    /// <para>In XLSX conversion mode, we want to keep the line endings for exact target comparison, so we are not doing the
    ///   HTML cleanup in this case.</para>
    /// </remarks>
    /// <param name="itpi">The ExITagPreviewInfo object to add the HTML entries to.</param>
    private void updateInlineTagPreviewInfo(ExITagPreviewInfo itpi)
    {
      // Even if the stop might be closer than expected, now we acquired all relevant HTML
      int stopPos = this.itpiHtmlText.IndexOf(itpi.EndDelimiter);

      // Everything from the tag's own end delimiter onward is cut, so only the HTML inside the tag
      // is kept.
      if (stopPos != -1)
      {
        this.itpiHtmlText = this.itpiHtmlText.Substring(0, stopPos);
      }

      // A null or empty extension is handled like .xlsx: the HTML is stored as gathered, with no
      // check or whitespace cleanup.
      if (string.IsNullOrEmpty(converterExtension) || converterExtension == ".xlsx")
      {
        itpi.HTMLValue = this.itpiHtmlText;
        return;
      }

      // A formatting tag may only be an open or a close tag; an OpenClose formatting tag stops the
      // conversion here.
      if (itpi.Formating && itpi.Tag.Type == ExITagType.OpenClose)
      {
        throw new Exception("Unexpected formating type");
      }

      itpi.HTMLValue = this.itpiHtmlText;

      if (itpi.Formating)
      {
        itpi.HTMLValue = itpi.HTMLValue.Replace(Environment.NewLine, " ");

        // Starting one above the current length forces at least one pass; the loop runs until a
        // pass no longer shortens the text, e.g. four spaces become two, then one.
        int converterLength = itpi.HTMLValue.Length + 1;
        while (converterLength != itpi.HTMLValue.Length)
        {
          converterLength = itpi.HTMLValue.Length;
          itpi.HTMLValue = itpi.HTMLValue.Replace("  ", " ");
        }
      }
    }
  }
}
