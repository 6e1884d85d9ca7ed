/*
 * Internal contract that sets whole content with CSS and a body class, or updates one element's
 * content or class by id.
 */
using System.Windows.Forms;

namespace RentaZo.Controls
{
    interface IHtmlContentSink
    {
        void SetContent(string content, string css, string bodyClass);
        void RefreshElement(string id, string content);
        void SetElementClass(string id, string newClass);
    }
}
