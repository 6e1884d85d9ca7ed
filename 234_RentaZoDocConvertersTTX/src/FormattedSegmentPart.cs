/*
 * Holds one part of a formatted segment: its ID, a list of formatted strings and the inline tags
 * it carries. Clone returns a copy whose string list is a shallow ArrayList copy and whose tag
 * list is new, filled with each tag's own Clone result.
 */
using System.Collections;
using System.Collections.Generic;

using RentaZo.Common;

namespace RentaZo.DocConverters.TTX
{
    public class FormattedSegmentPart
    {
        public ArrayList formattedStrings;
        public string PartID;

        public List<ITag> ITags;

        public FormattedSegmentPart()
        {
            formattedStrings = new ArrayList();
            ITags = new List<ITag>();
            PartID = string.Empty;
        }

        public FormattedSegmentPart Clone()
        {
            FormattedSegmentPart fsp = new FormattedSegmentPart();
            fsp.formattedStrings = (ArrayList)this.formattedStrings.Clone();
            fsp.PartID = this.PartID;

            List<ITag> lst = new List<ITag>();
            //clone ITags
            for (int i = 0; i < this.ITags.Count; i++)
            {
                lst.Add(this.ITags[i].Clone());
            }
            fsp.ITags = lst;
            
            return fsp;
        }
    }
}
