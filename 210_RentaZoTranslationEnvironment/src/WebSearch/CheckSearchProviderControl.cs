// The editing control of the web search provider cell (CheckSearchProviderCell's EditType; in no part), written from
// that cell: the grid puts it in the cell being edited; the cell's values are strings, so it edits the text.
using System.Windows.Forms;

namespace RentaZo.TranslationEnvironment.WebSearch
{
    public class CheckSearchProviderControl : DataGridViewTextBoxEditingControl
    {
    }
}
