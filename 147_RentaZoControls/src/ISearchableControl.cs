using System.Drawing;
using RentaZo.Controls.FindReplace;
using RentaZo.CoreStructures;

namespace RentaZo.Controls
{
  /// <summary>
  /// Which text of a row a find operation searches.
  /// </summary>
  public enum FindWhereScope
  {
    Target,
    Source,
    Comment,
    ContextId,
    // 022's translation control: hits found in the comments of TM entries and of terms.
    TMComments,
    TermComments
  }  

  /// <summary>
  /// Editable control that find/replace can navigate and highlight.
  /// </summary>
  public interface ISearchableControl: IEditableControlEx
  {
    void ShowMatch(FindResult result);

    string SelectedText { get; }

    void SaveActiveRow();

    DocumentEditPosition EditPosition { get; } 

   DocumentEditPosition RowSelectionEndPosition { get; }

   /// <summary>
   /// Row indexes and ActiveRowIndex refer to grid row positions.
   /// </summary>
   int[] GetSelectedRowIndexes();
   
   int ActiveRowIndex { get;}

    Point GetGridTopRightInScreenPosition();
  }
}
