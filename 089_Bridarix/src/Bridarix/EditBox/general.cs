/*
 * Defines a read-only entry pairing edit content with an icon, an inserted flag and optional
 * separate display content, plus a default text provider that maps text IDs to fixed English
 * strings. The two types are independent of each other.
 */
namespace Bridarix.EditBox
{
  using System;
  using System.Drawing;
  using RentaZo.CoreStructures;
  using RentaZo.Controls.EditBox;

  public class AutoPickItem
  {
    public readonly EditContent Content;
    public readonly Icon Icon;
    public readonly bool IsInserted;

    private readonly EditContent displayContent;
    /// <summary>
    /// Falls back to Content when no display content was given, so an item built with the
    /// three-argument constructor shows the same content it holds.
    /// </summary>
    public EditContent DisplayContent => displayContent ?? Content;

    public AutoPickItem(EditContent content, bool isInserted, Icon icon)
    {
      displayContent = null;
      this.Content = content;
      this.IsInserted = isInserted;
      this.Icon = icon;
    }

    /// <summary>
    /// Passing null for displayText gives the same result as the three-argument constructor,
    /// because DisplayContent then falls back to Content.
    /// </summary>
    public AutoPickItem(EditContent content, bool isInserted, Icon icon, EditContent displayText)
    {
      this.displayContent = displayText;
      this.Content = content;
      this.IsInserted = isInserted;
      this.Icon = icon;
    }
  }

  internal class DefaultTextProvider : ITextProvider
  {
    /// <summary>
    /// Each listed ID returns a constant string. Some contain placeholders such as {0}, {1} and {2}
    /// that are left for the caller to fill, so their count and order must match what the caller
    /// supplies.
    /// </summary>
    public string GetText(Texts what)
    {
      switch (what)
      {
        case Texts.URType: return "Type: \"{0}\"";
        case Texts.URDelete: return "Delete";
        case Texts.URDeleteSelection: return "Delete selection";
        case Texts.URDeleteWord: return "Delete word";
        case Texts.URCut: return "Cut";
        case Texts.URPaste: return "Paste";
        case Texts.URMove: return "Move";
        case Texts.URFormat: return "Format";
        case Texts.URDrop: return "Drag and drop";
        case Texts.URAutoCorrect: return "AutoCorrect";
        case Texts.URAutoComplete: return "AutoComplete";
        case Texts.URAutoPick: return "AutoPick";
        case Texts.URReplace: return "Replace";
        case Texts.URIME: return "IME input: \"{0}\"";
        case Texts.URToggleCase: return "Toggle case";
        case Texts.URAccept: return "Change accepted";
        case Texts.URReject: return "Change rejected";

        case Texts.TrChTTInsNow: return "Inserted by {0} just now.";
        case Texts.TrChTTInsMinsAgo: return "Inserted by {0} {1} minutes ago.";
        case Texts.TrChTTInsHoursMinsAgo: return "Inserted by {0} {1} hours and {2} minutes ago.";
        case Texts.TrChTTInsDateTime: return "Inserted by {0} on {1} at {2}.";

        case Texts.TrChTTDelNow: return "Deleted by {0} just now.";
        case Texts.TrChTTDelMinsAgo: return "Deleted by {0} {1} minutes ago.";
        case Texts.TrChTTDelHoursMinsAgo: return "Deleted by {0} {1} hours and {2} minutes ago.";
        case Texts.TrChTTDelDateTime: return "Deleted by {0} on {1} at {2}.";

        case Texts.TrChTTCompareVersions: return "Compare versions";

        // Any ID without a case throws, so each new value added to Texts needs its own case here.
        default:
          throw new InvalidOperationException("Forgotten text ID");
      }
    }
  }
}
