/*
 * Reads a condition definition element, taking its name from the CTag child and its visibility
 * from the CState child, and offers a prefix test on marker text.
 */
using System.Xml;

namespace RentaZo.DocConverters.MIF2
{
    public class MifCondition : MifElement
    {
        public string CTag { get; set; }

        public bool Shown { get; set; }

        public static MifCondition ReadElement(XmlReader orig)
        {
            MifElement result = MifElement.ReadElement(orig, null, null, null, null);
            var resultNode = new MifCondition() { Name = result.Name, IsEmpty = result.IsEmpty, Attributes = result.Attributes, Children = result.Children };

            MifElement cTagElem = (MifElement)resultNode.Children.Find(child => child.Name == "CTag");
            MifElement cStateElem = (MifElement)resultNode.Children.Find(child => child.Name == "CState");
            // Both children must exist; if they do but lack a val attribute, CTag stays null and
            // Shown stays false.
            if (cTagElem != null && cStateElem != null)
            {
                if (cTagElem.Attributes.Find(x => x.Name == "val") != null)
                {
                    resultNode.CTag = cTagElem.Attributes.Find(x => x.Name == "val").Value;
                }
                if (cStateElem.Attributes.Find(x => x.Name == "val") != null)
                {
                    // Only the value "CShown" counts as shown; every other state is hidden.
                    if (cStateElem.Attributes.Find(x => x.Name == "val").Value == "CShown")
                    {
                        resultNode.Shown = true;
                    }
                    else
                    {
                        resultNode.Shown = false;
                    }
                }
            }
            else
            {
                //dummy conditions are for markers referencing condition names which are not defined in the MIF (e.g. a design setup)
                resultNode.CTag = "generated dummy condition name";
                resultNode.Shown = false;
            }

            return resultNode;
        }

        /// <summary>
        /// True only for text of two or more characters that starts with '-' or '='; a single
        /// character gives false.
        /// </summary>
        public static bool IsHiddenConditionalMarker(string text)
        {
            return text.Length > 1 && (text[0] == '-' || text[0] == '=');
        }
    }
}
