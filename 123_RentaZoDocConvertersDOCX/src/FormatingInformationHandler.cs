/*
 * Turns a run's formatting flags into toggle elements in a list of trans-unit objects, emitting
 * only the flags that changed since the previous run. The handler keeps the last emitted flag set
 * as state. InsertStartFormatingTags compares against it and replaces it; InsertCloseFormatingTags
 * closes whatever is still on and resets it to all-off. Calls must follow the document order of
 * runs for the open/close pairs to balance.
 */
using System.Collections.Generic;
using RentaZo.DocConverters.OpenXML.Common;

namespace RentaZo.DocConverters.DOCX
{
  internal class FormatingInformationHandler
  {
    /// <summary>
    /// Emits one element per flag whose value differs from LastInsertedFormats: an "open" transform
    /// attribute when the flag turns on, "close" when it turns off. Returns how many elements were
    /// inserted, from 0 to 6. For example, going from bold-only to italic-only inserts a closing
    /// "b" and an opening "i", so it returns 2.
    /// </summary>
    public int InsertStartFormatingTags(List<ITransUnitObject> list, bool actBold, bool actItalic, bool actRtl,
                                        bool actUnderlined, bool subscript, bool superscript, int startindex)
    {
      int olditemcount = list.Count;
      var currentFormatings = new Formatings(actBold, actItalic, actUnderlined, subscript, superscript, actRtl);
      TransUnitElement element;
      // The same two attribute instances are attached to every element created in this call,
      // rather than a fresh attribute per element.
      var openattr = new TransUnitAttribute("transform", null, "open");
      var closeattr = new TransUnitAttribute("transform", null, "close");
      if (LastInsertedFormats.Bold != currentFormatings.Bold)
      {
        element = new TransUnitElement("b", null, true, false, true, null);
        if (currentFormatings.Bold)
          element.AddAttribute(openattr);
        else
          element.AddAttribute(closeattr);
        // Every element goes in at the same startindex, so later inserts land in front of earlier
        // ones. If all six flags change, the final order is vertAlign-super, vertAlign-sub,
        // underline-sng, rtl, i, b.
        list.Insert(startindex, element);
      }
      if (LastInsertedFormats.Italic != currentFormatings.Italic)
      {
        element = new TransUnitElement("i", null, true, false, true, null);
        if (currentFormatings.Italic)
          element.AddAttribute(openattr);
        else
          element.AddAttribute(closeattr);
        list.Insert(startindex, element);
      }
      if (LastInsertedFormats.Rtl != currentFormatings.Rtl)
      {
        // Direction is expressed by the element name, "rtl-on" or "rtl-off", and carries no
        // transform attribute, unlike the other flags.
        if (currentFormatings.Rtl)
          element = new TransUnitElement("rtl-on", null, true, false, true, null);
        else
          element = new TransUnitElement("rtl-off", null, true, false, true, null);
        list.Insert(startindex, element);
      }
      if (LastInsertedFormats.Underline != currentFormatings.Underline)
      {
        element = new TransUnitElement("underline-sng", null, true, false, true, null);
        if (currentFormatings.Underline)
          element.AddAttribute(openattr);
        else
          element.AddAttribute(closeattr);
        list.Insert(startindex, element);
      }
      if (LastInsertedFormats.Subscript != currentFormatings.Subscript)
      {
        element = new TransUnitElement("vertAlign-sub", null, true, false, true, null);
        if (currentFormatings.Subscript)
          element.AddAttribute(openattr);
        else
          element.AddAttribute(closeattr);
        list.Insert(startindex, element);
      }
      if (LastInsertedFormats.Superscript != currentFormatings.Superscript)
      {
        element = new TransUnitElement("vertAlign-super", null, true, false, true, null);
        if (currentFormatings.Superscript)
          element.AddAttribute(openattr);
        else
          element.AddAttribute(closeattr);
        list.Insert(startindex, element);
      }
      // Stores the new set so the next call only emits the differences from this run.
      LastInsertedFormats = currentFormatings;
      return list.Count - olditemcount;
    }

    /// <summary>
    /// Closes every flag that is still on and returns the number of elements inserted. Nothing is
    /// inserted when all flags are already off.
    /// </summary>
    public int InsertCloseFormatingTags(List<ITransUnitObject> list, int startindex)
    {
      int olditemcount = list.Count;
      TransUnitElement element;
      var closeattr = new TransUnitAttribute("transform", null, "close");
      if (LastInsertedFormats.Superscript)
      {
        element = new TransUnitElement("vertAlign-super", null, true, false, true, null);
        element.AddAttribute(closeattr);
        // The insert order here is the reverse of the start method, so after all inserts at
        // startindex the list reads b, i, rtl-off, underline-sng, vertAlign-sub, vertAlign-super.
        list.Insert(startindex, element);
      }
      if (LastInsertedFormats.Subscript)
      {
        element = new TransUnitElement("vertAlign-sub", null, true, false, true, null);
        element.AddAttribute(closeattr);
        list.Insert(startindex, element);
      }
      if (LastInsertedFormats.Underline)
      {
        element = new TransUnitElement("underline-sng", null, true, false, true, null);
        element.AddAttribute(closeattr);
        list.Insert(startindex, element);
      }
      if (LastInsertedFormats.Rtl)
      {
        // Direction is closed with "rtl-off" plus a close attribute, whereas the start method's
        // "rtl-off" has no attribute.
        element = new TransUnitElement("rtl-off", null, true, false, true, null);
        element.AddAttribute(closeattr);
        list.Insert(startindex, element);
      }
      if (LastInsertedFormats.Italic)
      {
        element = new TransUnitElement("i", null, true, false, true, null);
        element.AddAttribute(closeattr);
        list.Insert(startindex, element);
      }
      if (LastInsertedFormats.Bold)
      {
        element = new TransUnitElement("b", null, true, false, true, null);
        element.AddAttribute(closeattr);
        list.Insert(startindex, element);
      }
      // After closing, the next start call treats every flag that is on as a change and opens it
      // again.
      LastInsertedFormats = new Formatings(false, false, false, false, false, false);
      return list.Count - olditemcount;
    }

    /// <summary>
    /// Begins all-off, so the first start call emits an opening element for each flag that is set.
    /// </summary>
    private Formatings LastInsertedFormats =
      new Formatings(false, false, false, false, false, false);
  }

  internal class Formatings
  {
    public bool Bold;
    public bool Italic;
    public bool Subscript;
    public bool Superscript;
    public bool Rtl;
    public bool Underline;

    /// <summary>
    /// The parameter order (bold, italic, underline, subscript, superscript, rtl) differs from both
    /// the field order and InsertStartFormatingTags' parameters, so callers must match it by
    /// position.
    /// </summary>
    public Formatings(bool bold, bool italic, bool underline, bool subscript, bool superscript, bool rtl)
    {
      Bold = bold;
      Italic = italic;
      Underline = underline;
      Subscript = subscript;
      Superscript = superscript;
      Rtl = rtl;
    }
  }
}
