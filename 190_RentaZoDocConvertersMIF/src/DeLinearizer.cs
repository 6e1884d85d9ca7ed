// Written from its callers (no part holds it): the export's undoing of the Linearizer. Each frame and table inside a
// paragraph goes back to the AFrames and Tbls sections, a reference to it (<AFrame id>, <ATbl id>) in its place.
using System.IO;
using System.Xml;

namespace RentaZo.DocConverters.MIF
{
    internal class DeLinearizer
    {
        public DeLinearizer(StreamReader linearized, StreamWriter dest)
        {
            XmlDocument doc = MifXml.Load(linearized);
            foreach (XmlElement item in MifXml.Elements(doc.SelectNodes("//Para//Frame | //Para//Tbl")))
            {
                bool frame = item.Name == "Frame";
                string id = MifXml.Id(item, frame ? "ID" : "TblID");
                if (id == null)
                    continue;
                XmlElement reference = doc.CreateElement(frame ? "AFrame" : "ATbl");
                reference.SetAttribute("val", id);
                item.ParentNode.ReplaceChild(reference, item);
                XmlElement section = frame ? MifXml.Section(doc, "AFrames", "Tbls") : MifXml.Section(doc, "Tbls", "Page");
                section.AppendChild(item);
            }
            MifXml.Save(doc, dest);
        }
    }
}
