using System;
using System.Drawing;
using RentaZo.Controls.EditBox;

namespace Uniscribe
{
    /// <summary>
    /// An object drawn inline in the edit box text in place of one placeholder character
    /// (U+FFFC): a tag or an image. Pos is its character offset in the content.
    /// </summary>
    [Serializable]
    public abstract class InlineObject : ICloneable, IDisposable
    {
        public abstract int Pos { get; set; }
        /// <summary>
        /// The number shown for numbered objects.
        /// </summary>
        public abstract int QIX { get; set; }
        public abstract bool Numbered { get; }
        public abstract Bitmap Image { get; }
        /// <summary>
        /// The image shown while the object is selected.
        /// </summary>
        public abstract Bitmap ImageS { get; }
        /// <summary>
        /// Text that stands for the object in undo/redo item names.
        /// </summary>
        public abstract string URDisplayText { get; }

        /// <summary>
        /// Builds Image and ImageS for a line of the given height; returns the advance width.
        /// </summary>
        public abstract int CreateImage(Graphics g, string fontFace, int height, bool RTL, EditBoxOptions options);
        /// <summary>
        /// Redraws the images at their current size after the options changed.
        /// </summary>
        public abstract void ReCreateImage(EditBoxOptions options);
        public abstract object Clone();

        public virtual void Dispose()
        {
            Image?.Dispose();
            ImageS?.Dispose();
        }
    }
}
