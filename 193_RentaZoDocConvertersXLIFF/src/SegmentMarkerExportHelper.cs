/*
 * Buffers XLIFF elements grouped per segment, then extracts the opening segment mrk tags so they
 * can be handed out one at a time in document order. The expected call order is
 * ResetListOfElements, then AddEmptySegmentToList before each segment's
 * AddXliffElementToLastSegment calls, then FillSegmentMarkerTagsFromElementList, then repeated
 * PopFirstElementFromSegmentMarkerTagsList. Filling appends to the tag list and empties the
 * element list.
 */
using System.Collections.Generic;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.XLIFF
{
    class SegmentMarkerExportHelper
    {
        /// <summary>
        /// Stays null until ResetListOfElements runs, so the add, clear and fill methods throw if
        /// called before it.
        /// </summary>
        List<XliffElementList> listOfElementsBySegments;

        public bool IsListOfElementsEmpty
        {
            get { return IsListOfElementsNull ? false : listOfElementsBySegments.Count != 0; }
        }

        public bool IsListOfElementsNull
        {
            get { return listOfElementsBySegments == null; }
        }

        public void ResetListOfElements()
        {
            this.listOfElementsBySegments = new List<XliffElementList>();
        }

        public void ClearListOfElements()
        {
            this.listOfElementsBySegments.Clear();
        }

        public void AddEmptySegmentToList()
        {
            this.listOfElementsBySegments.Add(new XliffElementList());
        }

        /// <summary>
        /// At least one segment must be added first; with an empty list the index is -1 and the
        /// call throws.
        /// </summary>
        public void AddXliffElementToLastSegment(XLIFFElement element)
        {
            this.listOfElementsBySegments[this.listOfElementsBySegments.Count - 1].AddXliffElement(element);
        }

        List<XLIFFTag> segmentMarkerTags = new List<XLIFFTag>();

        public int GetSegmentMarkerTagsCount
        {
            get 
            {
                return this.segmentMarkerTags == null? -1 : this.segmentMarkerTags.Count;
            }
        }

        public void ClearListOfSegmentMarkerTasgs()
        {
            this.segmentMarkerTags.Clear();
        }

        /// <summary>
        /// Takes from the front, so tags come out in the order Fill appended them; throws on an
        /// empty list.
        /// </summary>
        public XLIFFTag PopFirstElementFromSegmentMarkerTagsList()
        {
            XLIFFTag tagToReturn = this.segmentMarkerTags[0];
            this.segmentMarkerTags.RemoveAt(0);
            return tagToReturn;
        }

        /// <summary>
        /// Tags already in the list are kept, and new ones are appended segment by segment.
        /// </summary>
        public void FillSegmentMarkerTagsFromElementList()
        {
            foreach (XliffElementList eList in this.listOfElementsBySegments)
            {
                segmentMarkerTags.AddRange(eList.GetMrkTags());
            }

            ClearListOfElements();
        }
    }

    class XliffElementList
    {
        List<XLIFFElement> elementList = new List<XLIFFElement>();

        public void AddXliffElement (XLIFFElement element)
        {
            this.elementList.Add(element);
        }


        /// <summary>
        /// Picks opening mrk tags whose mtype attribute is seg, in element order; closing mrk tags
        /// and other mtypes are skipped.
        /// </summary>
        public List<XLIFFTag> GetMrkTags()
        {
            List<XLIFFTag> result = new List<XLIFFTag>();

            foreach (XLIFFElement e in this.elementList)
            {
                if (e is XLIFFTag)
                {
                    XLIFFTag tag = e as XLIFFTag;

                    if (tag.LocalName == "mrk" && tag.Type == ExITagType.Open)
                    {
                        foreach (XLIFFAtt att in tag.Attributes)
                        {
                            if (att.Name == "mtype" && att.Value == "seg")
                                result.Add(tag);
                        }
                    }
                }
            }

            return result;
        }
    }
}
