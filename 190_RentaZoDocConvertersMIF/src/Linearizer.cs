// Written from its callers (no part holds it): the second step of the MIF import. MIF keeps anchored frames (AFrames) and
// tables (Tbls) apart from the text and refers to them from a paragraph line (<AFrame id>, <ATbl id>); the Linearizer
// puts each frame and table in the place that refers to it, so their text follows the text around it (the Paginator
// then finds the text flows of a frame's text boxes after the frame). DeLinearizer moves them back on export.
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace RentaZo.DocConverters.MIF
{
    internal class Linearizer
    {
        public Linearizer(StreamReader source, StreamWriter linearized)
        {
            XmlDocument doc = MifXml.Load(source);
            Dictionary<string, XmlElement> frames = MifXml.ById(doc, "AFrames", "Frame", "ID");
            Dictionary<string, XmlElement> tables = MifXml.ById(doc, "Tbls", "Tbl", "TblID");
            bool replaced = true;
            while (replaced)
            {
                replaced = false;
                foreach (XmlElement reference in MifXml.Elements(doc.SelectNodes("//ParaLine/ATbl | //ParaLine/AFrame")))
                {
                    Dictionary<string, XmlElement> targets = reference.Name == "ATbl" ? tables : frames;
                    XmlElement target;
                    if (!targets.TryGetValue(reference.GetAttribute("val"), out target))
                        continue;
                    targets.Remove(reference.GetAttribute("val"));
                    target.ParentNode.RemoveChild(target);
                    reference.ParentNode.ReplaceChild(target, reference);
                    replaced = true;
                }
            }
            MifXml.Save(doc, linearized);
        }
    }

    /// <summary>The MIF filter's XML steps on a whole document: read without blanks, written without declaration.</summary>
    internal static class MifXml
    {
        internal static XmlDocument Load(TextReader reader)
        {
            var doc = new XmlDocument { XmlResolver = null };
            using (var xr = new XmlTextReader(reader) { XmlResolver = null, WhitespaceHandling = WhitespaceHandling.None })
                doc.Load(xr);
            return doc;
        }

        internal static void Save(XmlDocument doc, StreamWriter writer)
        {
            var settings = new XmlWriterSettings { OmitXmlDeclaration = true, Indent = false, CloseOutput = false };
            using (XmlWriter xw = XmlWriter.Create(writer, settings))
                doc.DocumentElement.WriteTo(xw);
            writer.Flush();
        }

        internal static List<XmlElement> Elements(XmlNodeList nodes)
        {
            var list = new List<XmlElement>();
            foreach (XmlNode node in nodes)
                list.Add((XmlElement)node);
            return list;
        }

        /// <summary>The items of a section (the frames of AFrames, the tables of Tbls) by the value of their ID element.</summary>
        internal static Dictionary<string, XmlElement> ById(XmlDocument doc, string section, string item, string idName)
        {
            var byId = new Dictionary<string, XmlElement>();
            foreach (XmlElement element in Elements(doc.SelectNodes("/*/" + section + "/" + item)))
            {
                string id = Id(element, idName);
                if (id != null && !byId.ContainsKey(id))
                    byId.Add(id, element);
            }
            return byId;
        }

        internal static string Id(XmlElement element, string idName)
        {
            XmlElement id = element[idName];
            return id == null ? null : id.GetAttribute("val");
        }

        /// <summary>The section element under the root; made, before the given element, where the document has none.</summary>
        internal static XmlElement Section(XmlDocument doc, string name, string before)
        {
            XmlElement section = doc.DocumentElement[name];
            if (section != null)
                return section;
            section = doc.CreateElement(name);
            XmlElement next = doc.DocumentElement[before];
            if (next != null)
                doc.DocumentElement.InsertBefore(section, next);
            else
                doc.DocumentElement.AppendChild(section);
            return section;
        }
    }
}
