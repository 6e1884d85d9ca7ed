/*
 * Builds Page records either from a source Page element through ProcessPage or from the
 * converter's own Page element through DeserializeFromStream, and writes them back with
 * SerializeToStream. ProcessPage requires Self and fills a missing Name or AppliedMaster with a
 * default. DeserializeFromStream sets the three properties through the private parameterless
 * constructor. Attributes are looked up by name, so their order in the element does not matter.
 */
using System;
using System.Xml;

namespace RentaZo.DocConverters.IDML
{
    [Serializable()]
    class Page
    {
        internal static Page ProcessPage(XmlTextReader orig)
        {
            // Compares LocalName, so the element may carry a namespace prefix. A wrong element
            // throws here, whereas DeserializeFromStream returns null.
            if (orig.LocalName != "Page")
            {
                throw new ApplicationException("This is not a page element.");
            }
            string self;
            if (orig.MoveToAttribute("Self"))
            {
                self = orig.Value;
            }
            else
            {
                throw new ApplicationException("Self attribute is missing.");
            }

            string name;
            if (orig.MoveToAttribute("Name"))
            {
                name = orig.Value;
            }
            else
            {
                // A page without a Name takes its Self id, so Name is always set after this
                // method.
                name = self;
            }

            string appliedMaster;
            if (orig.MoveToAttribute("AppliedMaster"))
            {
                appliedMaster = orig.Value;
            }
            else
            {
                appliedMaster = "n";
            }

            Page result = new Page(self, name, appliedMaster);

            return result;
        }

        internal string Self { get; private set; }
        internal string Name { get; private set; }
        internal string AppliedMaster { get; private set; }

        private Page(string self, string name, string appliedmaster)
        {
            this.Self = self;
            this.Name = name;
            this.AppliedMaster = appliedmaster;
        }

        internal void SerializeToStream(System.Xml.XmlTextWriter dest)
        {
            dest.WriteStartElement("Page");
            dest.WriteAttributeString("AppliedMaster", AppliedMaster);
            dest.WriteAttributeString("Name", Name);
            dest.WriteAttributeString("Self", Self);
            dest.WriteFullEndElement();
        }
        
        private Page()
        {
        }

        internal static Page DeserializeFromStream(XmlTextReader orig)
        {
            if (orig.Name != "Page")
            {
                return null;
            }

            Page result = new Page();
            orig.MoveToAttribute("AppliedMaster");
            result.AppliedMaster = orig.Value;
            orig.MoveToAttribute("Name");
            result.Name = orig.Value;
            orig.MoveToAttribute("Self");
            result.Self = orig.Value;

            // Moves off the attribute and past the start tag so that ReadEndElement consumes the
            // full end tag written by SerializeToStream.
            orig.Read();

            orig.ReadEndElement();
            return result;
        }
    }
}
