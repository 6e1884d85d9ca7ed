using System;
using System.Collections.Generic;
using RentaZo.CoreStructures;

namespace RentaZo.DocConverterFramework.Sdk
{
  /// <summary>
  /// To be used in the display-time DocumentExport routine of a character based document converter.
  /// </summary>
  class TranslatableAttributeDataContainer
  {
    List<AttrValPair> translatableAttributes = new List<AttrValPair>();
    Dictionary<int, List<AttSwapData>> transAttChanges = new Dictionary<int, List<AttSwapData>>();

    /// <summary>
    /// Adds a registration for an attribute value pair which will be translatable in the
    /// sdlxliff (its value will be replaced by a view guid).
    /// </summary>
    /// <param name="attrValPair"></param>
    internal void AddTranslatableAttibute(AttrValPair attrValPair)
    {
      translatableAttributes.Add(attrValPair);
    }
    
    /// <summary>
    /// Returns true if the specified attribute value pair has been registered by the AddTranslatableAttribute
    /// method before.
    /// </summary>
    internal bool IsAttributeTranslatable(AttrValPair attrValPair)
    {
      return translatableAttributes.Contains(attrValPair);
    }

    /// <summary>
    /// Registers an attribute change for a certain Row. If guid is null, then it means that
    /// the given attribute swap did not get registered in the matching row, view guid tag
    /// swap will be used or the standard attribute value swap.
    /// In the former case, guid will hold the value of the view guid the attribute was swapt
    /// for.
    /// </summary>
    /// <param name="origAtt">The original attribute value pair</param>
    /// <param name="guid">Will be null if the attribute was changed to an Attribute value pair,
    /// otherwise it will hold the View Guid the attribute was changed for.</param>
    internal void HandleAttributeTranslation(int rowid, AttrValPair origAtt, Guid? guid)
    {
      if (!transAttChanges.ContainsKey(rowid))
      {
        transAttChanges.Add(rowid, new List<AttSwapData>());
      }
      List<AttSwapData> rowAttList = transAttChanges[rowid];
      AttrValPair changed;
      if (guid.HasValue)
      {
        changed = new AttrValPair(origAtt.Name, guid.Value);
      }
      else
      {
        changed = new AttrValPair(origAtt.Name, origAtt.ValueString, true);
      }
      rowAttList.Add(new AttSwapData(origAtt, changed));
    }
    
    /// <summary>
    /// Gives info on how many attribute changes are still registred. When a new 
    /// attribute swap is getting made, the next changes are reset. This way we
    /// can use this property to ask for the number of changes left.
    /// </summary>
    public bool HasChanges
    {
      get { return transAttChanges.Count > 0; }
    }

    /// <summary>
    /// Gives the opportunity to query what's the RowIdx the first change is.
    /// check the HasChanged property first, otherwise this will throw an exception.
    /// </summary>
    public int FirstChangedRowIdx
    {
      get
      {
        if (!HasChanges)
        {
          throw new ApplicationException("No changed rows left.");
        }
        foreach (KeyValuePair<int, List<AttSwapData>> kvp in this.transAttChanges)
        {
            return kvp.Key;
        }
        throw new ApplicationException("No changed rows left.");
      }
    }

    internal TranslationRowImpl GetChangedRow(TranslationRowImpl rowToChange)
    {
      List<AttSwapData> changes = transAttChanges[FirstChangedRowIdx];
      SegmentBuilder sb = new SegmentBuilder();
      for (int i = 0; i < rowToChange.Source.FinalText.Length; i++)
      {
        FormattedChar fc = rowToChange.Source.FinalText[i];
        if (fc.IsInlineTag)
        {
          InlineTag itag = rowToChange.Source.FinalView.GetInlineTagAtPos(i);
          List<AttSwapData> rightChanges = new List<AttSwapData>();
          foreach (AttSwapData sd in changes)
          {
            foreach (AttrValPair avp in itag.Attributes)
            {
              if (sd.Orig == avp)
              {
                rightChanges.Add(sd);
              }
            }
          }
          if (rightChanges.Count > 0) // apparently we have attribute value swaps in this inline tag
          {
            List<AttrValPair> attributes = new List<AttrValPair>();
            foreach (AttrValPair avp in itag.Attributes)
            {
              bool found = false;
              foreach (AttSwapData sd in rightChanges)
              {
                if (sd.Orig == avp)
                {
                  found = true;
                  attributes.Add(sd.Changed);
                  break;
                }
              }
              if (!found)
              {
                attributes.Add(avp);
              }
            }
            InlineTag itag2 = new InlineTag(itag.TagType, itag.Name, attributes.ToArray());
            sb.AppendInlineTag(itag2, rowToChange.Source.FinalText[i].Flags);
          }
          else  // just copy the inline tag, as usual
          {
            sb.AppendInlineTag(itag, rowToChange.Source.FinalText[i].Flags);
          }
          foreach (AttSwapData sd in rightChanges)
          {
            transAttChanges[FirstChangedRowIdx].Remove(sd);
          }
        }
        else
        {
          sb.AppendFormattedChar(rowToChange.Source.FinalText[i]);
        }
      }
      if (transAttChanges[FirstChangedRowIdx].Count != 0)
      {
        throw new ApplicationException("Attribute changes remained after row transform.");
      }
      transAttChanges.Remove(FirstChangedRowIdx);
      TranslationRowImpl res = new TranslationRowImpl(sb.ToSegment(), rowToChange.Target, rowToChange.Meta, rowToChange.__Decoration);
      return res;
    }

    /// <summary>
    /// Holds a change between an original attribute value and one changed.
    /// </summary>
    private class AttSwapData
    {
      internal AttrValPair Orig
      {
        get; private set;
      }
      internal AttrValPair Changed
      {
        get; private set;
      }

      public AttSwapData(AttrValPair orig, AttrValPair changed)
      {
        this.Orig = orig;
        this.Changed = changed;
      }
    }
  }
}
