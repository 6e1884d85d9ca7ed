using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MIF2
{
    /// <summary>
    /// Content of a conditional text range, taken out of its para at import and replaced there by
    /// an "mmqReplacedConditionalContent" placeholder that carries this entity's Guid.
    /// </summary>
    public class ConditionEntity : IHaveGuid, IMifSerializable
    {
        public Guid Guid { get; private set; } = Guid.NewGuid();
        public Guid ParaGuid { get; private set; }
        public int ID { get; set; }
        public List<string> InCondition { get; set; } = new List<string>();
        public bool AlreadyImported { get; set; }
        public List<MifElement> Content { get; } = new List<MifElement>();

        public ConditionEntity(Guid paraGuid)
        {
            ParaGuid = paraGuid;
        }

        public ConditionEntity(XmlReader reader)
        {
            MifElement el = MifElement.ReadElement(reader);
            Guid = new Guid(el.GetAttributeValue("Guid"));
            ParaGuid = new Guid(el.GetAttributeValue("ParaGuid"));
            ID = int.Parse(el.GetAttributeValue("ID"));
            AlreadyImported = bool.Parse(el.GetAttributeValue("AlreadyImported"));
            foreach (MifElement child in el.Children.OfType<MifElement>())
            {
                if (child.Name == "mmqInCondition")
                    InCondition.Add(child.GetAttributeValue("val"));
                else
                    Content.Add(child);
            }
        }

        public void WriteToXml(XmlTextWriter dest)
        {
            MifElement el = new MifElement { Name = "ConditionEntity" };
            el.Attributes.Add(new MifAttribute("Guid", Guid.ToString()));
            el.Attributes.Add(new MifAttribute("ParaGuid", ParaGuid.ToString()));
            el.Attributes.Add(new MifAttribute("ID", ID.ToString()));
            el.Attributes.Add(new MifAttribute("AlreadyImported", AlreadyImported.ToString()));
            el.Children.AddRange(InCondition.Select(c => new MifElement("mmqInCondition", c)));
            el.Children.AddRange(Content);
            el.WriteToXml(dest);
        }

        /// <summary>
        /// A para (with this entity's Guid) holding the content in one ParaLine, so that the para
        /// handling of import and export works on it.
        /// </summary>
        public MifPara PutMyContentIntoPara()
        {
            MifPara para = new MifPara(Guid) { Name = "Para" };
            MifElement paraLine = new MifElement { Name = "ParaLine" };
            paraLine.Children.AddRange(Content.Select(c => c.Clone()));
            para.Children.Add(paraLine);
            para.InConditions.AddRange(InCondition);
            return para;
        }

        public void AddMyContentToResult(MifContentExtractor mifContentExtractor, MifElementStore mifElementStore,
            ref ParagraphBasedImportResult result, MIF2Config config, OpenedFontInfo openedFontInfo)
        {
            mifContentExtractor.AddParaContentToResult(new[] { PutMyContentIntoPara() }.OrderBy(p => 0), mifElementStore, ref result, config,
                new SectionOrigin { Origin = TextSourceType.Para, OriginGuid = Guid }, openedFontInfo);
        }
    }
}
