/*
 * Represents a TTX translation unit with a source side (LeftTuv), a target side (RightTuv), a
 * match percent and an origin. ClearTypeAttributesOnTargetSide uses the source side to decide
 * which attributes to strip from matching ut tags on the target side. This covers tags that stand
 * alone and tags held before or after a text element.
 */
using System;
using System.Collections.Generic;

namespace RentaZo.DocConverters.TTX
{
    /// <summary>
	/// This class is utility class for TTXImport
	/// This class represents TU tag in TTX notation (translation unit).
    /// </summary>
	public class TU
	{
        /// <summary>
        /// Both strings start empty, and Clone carries them over with the same content.
        /// </summary>
        public string MatchPercent;
        public string Origin;

        public TUV LeftTuv;

        public TUV RightTuv;

        public TU()
        {
            MatchPercent = string.Empty;
            Origin = string.Empty;
            LeftTuv = new TUV();
            RightTuv = new TUV();
        }

        public TU Clone()
		{
			TU ret = new TU();
            ret.MatchPercent = this.MatchPercent.Clone().ToString();
            ret.LeftTuv = this.LeftTuv.Clone();
			ret.RightTuv = this.RightTuv.Clone();
            ret.Origin = this.Origin.Clone().ToString();
			return ret;
		}


        /// <summary>
        /// Is only tags and empty texts in the translation unit?
        /// </summary>
        public bool IsEmptyExport()
        {
            // True only if every source-side element is Text made of whitespace; any other element
            // type makes it false, and an empty element list gives true.
            bool ret = true;
            foreach (object o in this.LeftTuv.Elements)
            {
                if (!(o is Text))
                {
                    ret = false;
                    break;
                }

                Text s = o as Text;
                if (!TTXCommon.IsWsText(s.text))
                {
                    ret = false;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Clears type attributes If in right tu exists tags like 'type =', later has to be deleted type attributes in corresponding tags
        /// </summary>
        internal void ClearTypeAttributesOnTargetSide()
        {
            List<string> reqlist = null;
            foreach (object o in RightTuv.Elements)
            {
                // A standalone UT loses the attribute names that ContainsSimilarUT returns; a null
                // result leaves it untouched.
                if (o is UT)
                {
                    UT ut = o as UT;
                    reqlist = LeftTuv.ContainsSimilarUT(ut);
                    if (reqlist != null)
                    {
                        ut.RemoveTypeAttribute(reqlist);
                    }
                    continue;
                }

                if (o is Text)
                {
                    //check utBeforeList
                    Text txt = o as Text;
                    foreach (InternalUT iut in txt.utBeforeList)
                    {
                        // A temporary UT wraps the InternalUT's lists only to query the source
                        // side; the removal itself is done on the InternalUT.
                        UT ut = new UT();
                        ut.text = iut.text;
                        ut.attNames = iut.attNames;
                        ut.attValues = iut.attValues;
                        reqlist = LeftTuv.ContainsSimilarUT(ut);
                        if (reqlist != null)
                        {
                            iut.RemoveTypeAttribute(reqlist);
                        }
                    }

                    //check utAfterList
                    foreach (InternalUT iut in txt.utAfterList)
                    {
                        UT ut = new UT();
                        ut.text = iut.text;
                        ut.attNames = iut.attNames;
                        ut.attValues = iut.attValues;
                        reqlist = LeftTuv.ContainsSimilarUT(ut);
                        if (reqlist != null)
                        {
                            iut.RemoveTypeAttribute(reqlist);
                        }
                    }

                    continue;
                }

                // Target elements must be UT or Text; any other type aborts with an exception.
                throw new Exception("UnexpectedType.");
            }
        }

        internal void ClearEmptyTags()
        {
            // Cleans the target side first, then the source side.
            this.RightTuv.ClearEmtyTags();
            this.LeftTuv.ClearEmtyTags();
        }
    }
}
