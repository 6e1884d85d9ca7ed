using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.DocConverters.OpenXML.Common;

namespace RentaZo.DocConverters.XLSX
{
    /// <summary>
    /// Represents the cell styles of a workbook.
    /// </summary>
    public class CellStyles {

        /// <summary>
        /// Gets the r/rPr element for a given style id.
        /// </summary>
        /// <param name="styleId">XF Id of the cell.</param>
        /// <returns></returns>
        public TransUnitElement GetrPrForStyle(int styleId) {
            // must return null if it is not a valid style, or it has no valid font
            if (styleId > XfList.Count - 1) return null;
            // Style 0 needs no applyFont flag; every other style must carry applyFont and all
            // styles need fontId, otherwise no run properties are returned.
            if ((!XfList[styleId].HasAttribute("applyFont", false) && styleId != 0) || !XfList[styleId].HasAttribute("fontId", false))
                return null;
            int fontId;
            // the fonts are substracted from the xf styles in the docmodel part into a separate list according to the
            // CellStyle design spec.
            if (styleId != 0 && !int.TryParse(XfList[styleId].GetAttributeValue("applyFont", true), out int temp)
                && !bool.TryParse(XfList[styleId].GetAttributeValue("applyFont", true), out bool tempBool))
                return null;
            // A fontId that fails to parse or points past the end of FontList yields null rather
            // than throwing, so callers must handle a null result.
            if (!int.TryParse(XfList[styleId].GetAttributeValue("fontId", true), out fontId) || fontId > FontList.Count - 1) return null;

            // clone a new font element to set the direction and return
            TransUnitElement ret = new TransUnitElement("rPr", null, false, null);
            // Only element children are deep-cloned into the new rPr; other child objects are
            // dropped, and the shared font in FontList is never modified.
            foreach (ITransUnitObject child in FontList[fontId].Childs)
            {
                TransUnitElement childElement = child as TransUnitElement;
                if (childElement != null)
                    ret.AddElement((TransUnitElement)childElement.Clone());
            }
            return ret;
        }

        /// <summary>
        /// Wraps the run properties of the style in a new r element, or returns null when
        /// GetrPrForStyle finds no usable font.
        /// </summary>
        public TransUnitElement GetrForStyle(int styleId)
        {   
            var rPr = GetrPrForStyle(styleId);
            if (rPr == null)
                return null;

            var r = new TransUnitElement("r", null, false, null);
            r.AddElement(rPr);
            return r;
        }
        
        /// <summary>
        /// Returns true only when the style's alignment child has wrapText set to "1" or "true"; an
        /// out-of-range style id gives false.
        /// </summary>
        public bool GetWrapTextForStyle(int styleId)
        {
            if (styleId > XfList.Count - 1) return false;
            // Style 0 is read without an applyAlignment check; any other style counts as wrapping
            // only if applyAlignment is "1" or "true".
            if (styleId != 0 && !(XfList[styleId].HasAttribute("applyAlignment", false) &&
                (XfList[styleId].GetAttributeValue("applyAlignment", true) == "1"
                 || XfList[styleId].GetAttributeValue("applyAlignment", true) == "true"))) return false;
            
            //find the alignment child
            var alignmentObj = XfList[styleId].Childs.FirstOrDefault(c => c is TransUnitElement && (c as TransUnitElement).Name == "alignment");
            if (alignmentObj == null) return false;

            var alignmentElement = alignmentObj as TransUnitElement;

            //check for wrapText attribute
            if (!alignmentElement.HasAttribute("wrapText", false))
                return false;

            var isWrapText = alignmentElement.GetAttributeValue("wrapText");

            return (isWrapText == "1" || isWrapText == "true");
        }

        /// <summary>
        /// Creates a cell style with wrapText as indicated by applyAlignment and wrapText attributes. Also create new xf, alignment, and attributes.
        /// </summary>
        /// <param name="styleId">XF id of the cell.</param>
        /// <param name="wrapText">Indicates whether the cell shall have wrapText="0" or wrapText="1"</param>
        /// <returns></returns>
        public int CreateStyle(int styleId, bool wrapText)
        {   
            // Each source style is copied at most once: a repeated call asking for the other wrap
            // state returns the first new index.
            if (xfIdMappings.ContainsKey(styleId) && GetWrapTextForStyle(styleId) != wrapText)
                return xfIdMappings[styleId];
            else
            {
                var currentWrapText = GetWrapTextForStyle(styleId);

                // No new xf is added when the style already has the requested wrap state, and the
                // original id is returned unchanged.
                if (currentWrapText != wrapText)
                {
                    var xf = XfList[styleId];
                    TransUnitElement newXf = null;

                    //if the node is empty we use the clone approach
                    if(xf.IsEmpty)
                    {
                        // An empty xf has no children, so only its attributes are copied, and the
                        // copy is created as non-empty so the alignment child can be added.
                        newXf = new TransUnitElement(xf.Name, xf.NamespaceURI, false, xf.IsClose, xf.IsSimpleToken, xf.Type);
                        foreach (var att in xf.Attributes)
                            newXf.AddAttribute(att);
                    }
                    else
                    newXf = CloneXfWithoutAligment(xf);

                    var openXmlNameSpaceUri = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";

                    // An existing applyAlignment is kept unless wrapping is requested, when it is set
                    // to 1; it is added when missing, taking the value of wrapText.
                    if (!newXf.HasAttribute("applyAlignment", false))
                    {
                        newXf.AddAttribute(new TransUnitAttribute("applyAlignment", openXmlNameSpaceUri, wrapText ? "1" : "0"));
                    }
                    else if (wrapText)
                    {
                        newXf.Attributes.Remove(newXf.Attributes.First(a => a.LocalName == "applyAlignment"));
                        newXf.AddAttribute(new TransUnitAttribute("applyAlignment", openXmlNameSpaceUri, "1"));
                    }

                    var alignment = xf.Childs.Where(c => c is TransUnitElement).Cast<TransUnitElement>().FirstOrDefault(c => c.Name == "alignment");
                    
                    TransUnitElement newAlignment = null;
                    
                    if (alignment == null)
                    {
                        newAlignment = new TransUnitElement("alignment", openXmlNameSpaceUri, true, null);
                    } 
                    else
                    {
                        // The wrapText attribute is removed from the copy first so the single
                        // attribute added below cannot be a duplicate.
                        newAlignment = CloneAlignmentWithoutWrapText(alignment);
                    }

                    newAlignment.AddAttribute(new TransUnitAttribute("wrapText", openXmlNameSpaceUri, wrapText ? "1" : "0"));
                    // The alignment element goes first among the children of the new xf.
                    newXf.AddElementToBeginning(newAlignment);

                    XfList.Add(newXf);
                    // The new xf sits at the end of XfList, so its index is Count - 1; for example
                    // with 5 existing styles the copy gets id 5.
                    xfIdMappings.Add(styleId, XfList.Count - 1);
                    return XfList.Count - 1;
                }
                return styleId;
            }
        }

        /// <summary>
        /// Creare a clone of the xf element but without the alignment childrens.
        /// </summary>
        /// <param name="xf">The xf element to clone</param>
        /// <returns></returns>
        private TransUnitElement CloneXfWithoutAligment(TransUnitElement xf)
        {
            // Attributes are copied as new objects and children are cloned, so edits to the copy
            // leave the source xf untouched.
            var newXf = new TransUnitElement(xf.Name, xf.NamespaceURI, xf.IsEmpty, xf.IsClose, xf.IsSimpleToken, xf.Type);
            foreach (var att in xf.Attributes)
                newXf.Attributes.Add(new TransUnitAttribute(att.Name, att.NamespaceURI, att.Value));

            foreach (var child in xf.Childs)
            {
                //it is not an alignment, copy the child
                if (!(child is TransUnitElement && (child as TransUnitElement).Name == "alignment"))
                {
                    newXf.Childs.Add(child.Clone());
                }
            }
            return newXf;
        }
        
        /// <summary>
        /// Creare a clone of the alignment element but without the wrapText attribute.
        /// </summary>
        /// <param name="alignment">The alignment element to clone</param>
        /// <returns></returns>
        private TransUnitElement CloneAlignmentWithoutWrapText(TransUnitElement alignment)
        {
            var newAlignment = new TransUnitElement(alignment.Name, alignment.NamespaceURI, alignment.IsEmpty, alignment.IsClose, alignment.IsSimpleToken, alignment.Type);
            foreach (var att in alignment.Attributes)
            {
                //it is not a wrapText alligment, copy the child
                if (!(att.LocalName == "wrapText"))
                {
                    newAlignment.Attributes.Add(new TransUnitAttribute(att.Name, att.NamespaceURI, att.Value));
                }
            }

            foreach (var child in alignment.Childs)
            {
                newAlignment.Childs.Add(child.Clone());
            }

            return newAlignment;
        }

        /// <summary>
        /// List storing the fonts that must be added to the import xssf in order to set
        /// the correct direction
        /// </summary>
        public List<TransUnitElement> FontList = new List<TransUnitElement>();

        /// <summary>
        /// List storing the cell format XF attributes
        /// </summary>
        public List<TransUnitElement> XfList = new List<TransUnitElement>();

        /// <summary>
        /// Maps a source xf id to the id of its copy with changed wrap state; any entry means the
        /// styles part must be written back.
        /// </summary>
        private readonly Dictionary<int, int> xfIdMappings = new Dictionary<int, int>();

        /// <summary>
        /// Indicates if there is a new styles
        /// </summary>
        public bool HasAnyNewStyle => xfIdMappings.Any();
    };
}
