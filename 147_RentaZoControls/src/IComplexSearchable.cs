/*
 * Declares three members an implementer supplies: ShowMatch at a DocumentEditPosition with text,
 * SelectedText, and SaveActiveRow.
 */
using System.Windows.Forms;

using Bridarix.Utils.GUI;
using Bridarix.EditBox;

using RentaZo.Common;

namespace RentaZo.Controls
{
    public interface IComplexSearchable
    {
        void ShowMatch(DocumentEditPosition position, string text);
        string SelectedText { get; }
        void SaveActiveRow();
    }
}
