/*
 * An image column whose cell template is DataGridViewAnimatedImageCell, so the cells created for
 * the column can animate images.
 */
namespace RentaZo.Common.GUI
{
    public class DataGridViewAnimatedImageColumn : System.Windows.Forms.DataGridViewImageColumn
    {
        public DataGridViewAnimatedImageColumn()
        {
            this.CellTemplate = new DataGridViewAnimatedImageCell();
        }

        /// <summary>
        /// Write-only. It sets the flag on the template only; the cell's Clone copies the flag to
        /// cells made from the template afterwards.
        /// </summary>
        public bool ZoomAnimatedImagesAndCenterNormal
        {
            set
            {
                ((DataGridViewAnimatedImageCell)CellTemplate).ZoomAnimatedImagesAndCenterNormal = value;
            }
        }
    }
}
