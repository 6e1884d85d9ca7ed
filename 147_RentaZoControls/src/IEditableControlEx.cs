/*
 * Declares what an editable control exposes: its overwrite mode, its active and focused edit
 * boxes, and the inline tags it supports.
 */
using RentaZo.Controls.EditBox;
using RentaZo.CoreStructures;
using System.Collections.ObjectModel;

namespace RentaZo.Controls
{
  public interface IEditableControlEx
  {
    bool OverwriteMode { get; set; }
    IEditBox ActiveEditBox { get; }
    IEditBox FocusedActiveEditBox { get; }
    ReadOnlyCollection<TagDefinitionElement> SupportedInlineTags { get; }    
  }
}
