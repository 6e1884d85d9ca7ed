// Stand-in for Microsoft.Toolkit.Uwp.Notifications' ToastContent: the toast's XML.
using System.Xml;
using System.Xml.Linq;

namespace Microsoft.Toolkit.Uwp.Notifications
{
    public class ToastContent
    {
        private readonly XElement toast;

        internal ToastContent(XElement toast)
        {
            this.toast = toast;
        }

        public XmlDocument GetXml()
        {
            var document = new XmlDocument();
            document.LoadXml(toast.ToString());
            return document;
        }
    }
}
