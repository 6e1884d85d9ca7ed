using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using RentaZo.Controls;
using RentaZo.ApplicationFramework.Images;

namespace RentaZo.Common.GUI
{
    /// <summary>
    /// Cell that can show animated images.
    /// 
    /// <para>Example:</para>
    /// <code>
    /// dg.Columns.Add(new DataGridViewAnimatedImageColumn());
    /// dg.Columns[0].ValueType = typeof(Bitmap); // or typeof(Image)
    /// row.Cells[0].Value = Image.FromFile(@"C:\Temp\test.gif"); // any normal image
    /// </code>
    /// </summary>
    public class DataGridViewAnimatedImageCell : DataGridViewImageCell
    {
        /// <summary>
        /// Remembers data between format calls.
        /// </summary>

        private Image animatedImage;
        private DataGridView hookedGrid;
        /// <summary>
        /// Copied in Clone, since the grid builds its cells by cloning the column's template.
        /// </summary>
        public bool ZoomAnimatedImagesAndCenterNormal { get; set; }
        /// <summary>
        /// The GetFormattedValue method overridden to support animated images
        /// </summary>
        /// <param name="value"></param>
        /// <param name="rowIndex"></param>
        /// <param name="cellStyle"></param>
        /// <param name="valueTypeConverter"></param>
        /// <param name="formattedValueTypeConverter"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        protected override object GetFormattedValue(object value,
                                                    int rowIndex, ref DataGridViewCellStyle cellStyle,
                                                    TypeConverter valueTypeConverter,
                                                    TypeConverter formattedValueTypeConverter,
                                                    DataGridViewDataErrorContexts context)
        {
            // Normal layout on every format call, overriding any layout set on the cell or column.
            this.ImageLayout = DataGridViewImageCellLayout.Normal;
            Image image = (Image)value;
            // A new animated value replaces the previous registration; the same value is not
            // registered again.
            if (ImageAnimator.CanAnimate(image))
            {
                if (animatedImage != image)
                {
                    if (animatedImage != null)
                        ImageProvider.UnregisterImageAnimation(animatedImage, ImageProvider_SyncImageAnimate);
                    else
                    {
                        // Unregisters when the grid is disposed, so ImageProvider no longer calls back
                        // into a dead cell.
                        hookedGrid = this.DataGridView;
                        hookedGrid.Disposed += DataGridView_Disposed;
                    }
                    animatedImage = image;
                    ImageProvider.RegisterImageAnimation(animatedImage, ImageProvider_SyncImageAnimate);
                }
            }
            else if (animatedImage != null)
            {
                // A non-animated value drops the old registration and its grid hook, so no
                // invalidation runs for a static image.
                ImageProvider.UnregisterImageAnimation(animatedImage, ImageProvider_SyncImageAnimate);
                this.DataGridView.Disposed -= DataGridView_Disposed;
                hookedGrid = null;
                animatedImage = null;
            }
            return base.GetFormattedValue(image, rowIndex, ref cellStyle, valueTypeConverter,
                        formattedValueTypeConverter, context);
        }

        protected override void OnDataGridViewChanged()
        {
            base.OnDataGridViewChanged();
            if (this.DataGridView == null && animatedImage != null)
            {
                ImageProvider.UnregisterImageAnimation(animatedImage, ImageProvider_SyncImageAnimate);
                if (hookedGrid != null) hookedGrid.Disposed -= DataGridView_Disposed;
                hookedGrid = null;
                animatedImage = null;
            }
        }

        private void DataGridView_Disposed(object sender, EventArgs e)
        {
            if (animatedImage != null)
            {
                ImageProvider.UnregisterImageAnimation(animatedImage, ImageProvider_SyncImageAnimate);
                animatedImage = null;
            }
        }

        /// <summary>
        /// This is where the image invalidation occurs.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImageProvider_SyncImageAnimate(object sender, System.EventArgs e)
        {
            // DataGridView is null once the cell leaves its grid, so a late animation tick does
            // nothing.
            if (this.DataGridView != null) this.DataGridView.InvalidateCell(this);
        }

        /// <summary>
        /// This override clones loses the fields we added to the DataGridViewCell. We 
        /// should have a bool field so here we ensure it's cloned:
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            DataGridViewAnimatedImageCell cell = (DataGridViewAnimatedImageCell)base.Clone();
            cell.ZoomAnimatedImagesAndCenterNormal = this.ZoomAnimatedImagesAndCenterNormal;
            return cell;
        }
    }
}
