/*
 * A plain holder that pairs a control with its tab title and image, plus an optional qualified
 * name and full path, all kept in public fields.
 */
using System.Drawing;
using System.Windows.Forms;

using RentaZo.Controls;

namespace RentaZo.Controls
{
    internal class DocTabPage
    {
        public Control Control;
        public string Title;
        public Image Image;

        public DocTabPage(Control control, string title)
        {
            this.Control = control;
            this.Title = title;
        }

        public string QualifiedName, FullPath;

        public DocTabPage(Control control, string title, string qualifiedName, string fullPath) : this(control, title)
        {
            QualifiedName = qualifiedName;
            FullPath = fullPath;
        }
    }
}
