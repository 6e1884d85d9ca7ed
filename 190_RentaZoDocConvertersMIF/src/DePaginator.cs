// Written from its callers (no part holds it): the export's undoing of the Paginator. The Paginator files the pages and
// the text flows on them under MasterPage, ReferencePage and BodyPage, and puts the text flows of an anchored frame's
// text boxes after the frame (AFrameTextFlows); the DePaginator lays them out again as MIF has them: the pages, then the
// text flows, after the rest of the document.
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace RentaZo.DocConverters.MIF
{
    internal class DePaginator
    {
        static readonly string[] Sections = { "MasterPage", "ReferencePage", "BodyPage" };

        public DePaginator(StreamReader paginated, StreamWriter dest)
        {
            XmlDocument doc = MifXml.Load(paginated);
            XmlElement root = doc.DocumentElement;
            var pages = new List<XmlElement>();
            var flows = new List<XmlElement>();
            // The text flows of frames' text boxes first (a frame's flow may hold frames too), while they are in the document.
            var frameFlowList = new List<XmlElement>();
            foreach (XmlElement frameFlows in MifXml.Elements(doc.SelectNodes("//AFrameTextFlows")))
            {
                foreach (XmlNode child in frameFlows.ChildNodes)
                    if (child is XmlElement && child.Name == "TextFlow")
                        frameFlowList.Add((XmlElement)child);
                frameFlows.ParentNode.RemoveChild(frameFlows);
            }
            foreach (string name in Sections)
            {
                foreach (XmlElement section in MifXml.Elements(doc.SelectNodes("/*/" + name)))
                {
                    foreach (XmlNode child in section.ChildNodes)
                    {
                        var element = child as XmlElement;
                        if (element == null)
                            continue;
                        if (element.Name == "Page")
                            pages.Add(element);
                        else if (element.Name == "TextFlow")
                            flows.Add(element);
                    }
                    root.RemoveChild(section);
                }
            }
            flows.AddRange(frameFlowList);
            foreach (XmlElement page in pages)
                root.AppendChild(page);
            foreach (XmlElement flow in flows)
            {
                if (flow.ParentNode != null)
                    flow.ParentNode.RemoveChild(flow);
                root.AppendChild(flow);
            }
            MifXml.Save(doc, dest);
        }
    }
}
