using System.Windows.Forms;

namespace RentaZo.DeepLV2MT.Settings
{
    /// <summary>The glossary grid's "use" column: check boxes whose cells the form makes read-only one by one.</summary>
    public class DataGridViewDisableCheckBoxColumn : DataGridViewCheckBoxColumn
    {
    }
}
