/*
 * Declares a bool-returning delegate taking a Form, and an interface for controls that show search
 * matches and expose selected text.
 */
using DocumentEditPosition = RentaZo.Controls.DocumentEditPosition; // 105's (src/Controls)
namespace RentaZo.Common.Legacy
{
   public delegate bool CommitPropertyChangesDelegate(System.Windows.Forms.Form dlg);
   
   public interface ISearchableControl
   {
      void ShowMatch(DocumentEditPosition position, string text);
      string SelectedText { get; }
      void SaveActualSegment();
   }
}
