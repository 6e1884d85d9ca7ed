/*
 * Grid column whose cell template is a DataGridViewAnimatedImageCell, so cells the grid creates
 * for this column are of that type.
 */
using System.Windows.Forms;

namespace RentaZo.Common.GUI
{
    public class DataGridViewAnimatedImageColumn : DataGridViewImageColumn
    {
        public DataGridViewAnimatedImageColumn()
        {
            CellTemplate = new DataGridViewAnimatedImageCell();
        }

        public bool ZoomAnimatedImagesAndCenterNormal
        {
            // Write-only; the value is forwarded through a cast, so it throws InvalidCastException
            // if CellTemplate has been replaced by another cell type.
            set
            {
                ((DataGridViewAnimatedImageCell)CellTemplate).ZoomAnimatedImagesAndCenterNormal = value;
            }
        }
    }
}
