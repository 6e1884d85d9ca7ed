// Stand-in for Microsoft.Toolkit.Uwp.Notifications' ToastContentBuilder: collects the texts,
// buttons and header of a toast and writes them as toast XML.
using System.Collections.Generic;
using System.Xml.Linq;

namespace Microsoft.Toolkit.Uwp.Notifications
{
    public enum ToastActivationType { Background }

    public class ToastContentBuilder
    {
        private readonly List<XElement> texts = new List<XElement>();
        private readonly List<XElement> actions = new List<XElement>();
        private XElement header;

        public ToastContentBuilder AddText(string text)
        {
            texts.Add(new XElement("text", text));
            return this;
        }

        public ToastContentBuilder AddButton(string content, ToastActivationType activationType, string arguments)
        {
            actions.Add(new XElement("action", new XAttribute("content", content), new XAttribute("arguments", arguments),
                new XAttribute("activationType", activationType.ToString().ToLowerInvariant())));
            return this;
        }

        public ToastContentBuilder AddHeader(string id, string title, string arguments)
        {
            header = new XElement("header", new XAttribute("id", id), new XAttribute("title", title), new XAttribute("arguments", arguments));
            return this;
        }

        public ToastContent GetToastContent()
        {
            var toast = new XElement("toast", new XElement("visual", new XElement("binding", new XAttribute("template", "ToastGeneric"), texts)));
            if (actions.Count > 0)
                toast.Add(new XElement("actions", actions));
            if (header != null)
                toast.Add(header);
            return new ToastContent(toast);
        }
    }
}
