/*
 * Collects bold, italic, underline, vertical-alignment and horizontal-alignment settings from a
 * text-list style element. It reads them once for the default paragraph properties and once for
 * each of 19 nesting levels. The TextListStyle constructor looks up the defPPr and lvl1pPr to
 * lvl19pPr children and passes their attributes, and those of any defRPr child, to
 * SimpleFormating.LoadFormating. Styles are then layered with OverwriteWithDetermined, where only
 * values other than Undetermined replace current ones, or replaced wholesale with OverwriteAll.
 * GetFormatingForNestingLevel returns one level's result by zero-based index.
 */
using System;
using RentaZo.DocConverters.OpenXML.Common;

namespace RentaZo.DocConverters.PPTX
{
    class TextListStyle
    {
        #region Member vars

        /// <summary>
        /// Formatting taken from the defRPr child of defPPr; only that child's attributes are read,
        /// not those on defPPr itself.
        /// </summary>
        SimpleFormating defPPr = new SimpleFormating();
        /// <summary>
        /// Index 0 holds level 1; the constructor fills every slot, so callers never get null.
        /// </summary>
        SimpleFormating[] lvlXpPrs = new SimpleFormating[19];

        #endregion Member vars

        public TextListStyle()
        {
            for (int i = 0; i < 19; i++)
            {
                lvlXpPrs[i] = new SimpleFormating();
            }
        }

        public TextListStyle(TransUnitElement txBody) : this()
        {
            TransUnitElement defPPr = txBody.GetChildReference("defPPr");
            if (defPPr != null)
            {
                TransUnitElement defRPr = defPPr.GetChildReference("defRPr");
                if (defRPr != null)
                {
                    this.defPPr.LoadFormating(defRPr);
                }
            }

            // Element names are one-based, lvl1pPr to lvl19pPr, while the array is zero-based,
            // hence nestingLevel - 1.
            for (int nestingLevel = 1; nestingLevel <= 19; nestingLevel++)
            {
                TransUnitElement lvlXpPr = txBody.GetChildReference("lvl" + nestingLevel.ToString() + "pPr");
                if (lvlXpPr != null)
                {
                    // A level that is present starts from a fresh object, so its own attributes
                    // load first and a defRPr child loads second, winning for any attribute both
                    // carry, e.g. b set on both takes the defRPr value.
                    this.lvlXpPrs[nestingLevel - 1] = new SimpleFormating();
                    this.lvlXpPrs[nestingLevel - 1].LoadFormating(lvlXpPr); // Nesting level formating can have some of the 'def formating' attributes
                    TransUnitElement defRPr = lvlXpPr.GetChildReference("defRPr");
                    if (defRPr != null)
                    {
                        this.lvlXpPrs[nestingLevel - 1].LoadFormating(defRPr);
                    }
                }
            }
        }

        /// <summary>
        /// Merges slot by slot: a setting in overwriter replaces this one only when it is not
        /// Undetermined, so laying a more specific style over a general one gives the combined
        /// result.
        /// </summary>
        internal void OverwriteWithDetermined(TextListStyle overwriter)
        {
            this.defPPr.OverwriteWithDetermined(overwriter.defPPr);
            for (int i = 0; i < 19; i++)
            {
                this.lvlXpPrs[i].OverwriteWithDetermined(overwriter.lvlXpPrs[i]);
            }
        }

        /// <summary>
        /// Unlike OverwriteWithDetermined, nothing from this style survives; each slot is rebuilt
        /// from a new SimpleFormating and then gets only overwriter's determined values.
        /// </summary>
        internal void OverwriteAll(TextListStyle overwriter)
        {
            // Fresh objects keep this instance from sharing SimpleFormating objects with
            // overwriter, so later changes to one do not reach the other.
            this.defPPr = new SimpleFormating();
            this.defPPr.OverwriteWithDetermined(overwriter.defPPr);
            for (int i = 0; i < 19; i++)
            {
                this.lvlXpPrs[i] = new SimpleFormating();
                this.lvlXpPrs[i].OverwriteWithDetermined(overwriter.lvlXpPrs[i]);
            }
        }

        /// <summary>
        /// lvl is zero-based, 0 to 18; anything outside that range throws instead of indexing past
        /// the array.
        /// </summary>
        internal SimpleFormating GetFormatingForNestingLevel(int lvl)
        {
            if (lvl < 0 || lvl > 18)
            {
                throw new System.ApplicationException("Nesting level violation error.");
            }
            return this.lvlXpPrs[lvl];
        }
    }

    class SimpleFormating
    {
        #region Constants

        /// <summary>
        /// Three-valued so a missing attribute (Undetermined) can be told apart from an explicit
        /// False during merging.
        /// </summary>
        public enum Bool { True, False, Undetermined };
        public enum AlignmentType { Left, Right, Other, Undetermined };

        #endregion Constants

        public Bool Bold
        {
            get { return bold; }
            set { bold = value; }
        }

        public Bool Italic
        {
            get { return italic; }
            set { italic = value; }
        }

        public UnderlineType Underlined
        {
            get { return underlined; }
            set { underlined = value; }
        }

        public AlignmentType Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }

        public VerticalAlignmentType VertAlign { get; set; }

        #region Member vars

        Bool bold = Bool.Undetermined;
        Bool italic = Bool.Undetermined;
        UnderlineType underlined = UnderlineType.Undetermined;
        AlignmentType alignment = AlignmentType.Undetermined;

        #endregion Member vars

        public SimpleFormating() { }

        /// <summary>
        /// Unrecognised attributes are ignored, and a later call overwrites only the attributes it
        /// finds, leaving the rest as they were.
        /// </summary>
        internal void LoadFormating(TransUnitElement tueDefPPr)
        {
            foreach (TransUnitAttribute att in tueDefPPr.Attributes)
            {
                switch (att.LocalName)
                {
                    case "b":
                        {
                            // Only "1" or "true" count as bold; any other value, such as "0", sets
                            // False rather than leaving it Undetermined.
                            this.bold = (att.Value == "1" || att.Value == "true") ? Bool.True : Bool.False;
                            break;
                        }
                    case "i":
                        {
                            this.italic = (att.Value == "1" || att.Value == "true") ? Bool.True : Bool.False;
                            break;
                        }
                    case "u":
                        {
                            // "sng" maps to Single and "none" to None; every other underline
                            // style, e.g. "dbl", becomes Other.
                            this.underlined =
                                (att.Value == "sng") ? UnderlineType.Single :
                                (att.Value == "none") ? UnderlineType.None :
                                UnderlineType.Other;
                            break;
                        }
                    case "baseline":
                        {
                            // A raised (positive) or lowered (negative) baseline in 1/1000 percent.
                            int baseline = int.Parse(att.Value);
                            // Only the sign matters: 30000 gives Superscript, -25000 Subscript, 0
                            // None; int.Parse throws on a non-integer value.
                            this.VertAlign = baseline > 0 ? VerticalAlignmentType.Superscript : baseline < 0 ? VerticalAlignmentType.Subscript : VerticalAlignmentType.None;
                            break;
                        }
                    case "algn":
                        {
                            // Only right and left are told apart; values such as "ctr" or "just"
                            // become Other.
                            this.alignment = 
                                (att.Value == "r") ? AlignmentType.Right :
                                (att.Value == "l") ? AlignmentType.Left :
                                AlignmentType.Other;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Determined values in simpleFormating replace this object's and Undetermined ones leave
        /// it untouched, e.g. {Bold True, Italic Undetermined} merged onto {Bold False, Italic
        /// True} gives Bold True, Italic True.
        /// </summary>
        internal void OverwriteWithDetermined(SimpleFormating simpleFormating)
        {
            if (simpleFormating.Bold != Bool.Undetermined)
            {
                this.Bold = simpleFormating.Bold;
            }
            if (simpleFormating.Italic != Bool.Undetermined)
            {
                this.Italic = simpleFormating.Italic;
            }
            if (simpleFormating.Underlined != UnderlineType.Undetermined)
            {
                this.underlined = simpleFormating.underlined;
            }
            if (simpleFormating.VertAlign != VerticalAlignmentType.Undetermined)
            {
                this.VertAlign = simpleFormating.VertAlign;
            }
            if (simpleFormating.Alignment != AlignmentType.Undetermined)
            {
                this.alignment = simpleFormating.alignment;
            }
        }
    }
}
