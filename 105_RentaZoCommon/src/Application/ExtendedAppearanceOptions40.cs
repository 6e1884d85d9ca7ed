/*
 * Keeps a set of display colors and three markup styles in public int and enum fields, which
 * XmlSerializer reads and writes, while the Color-typed properties marked XmlIgnore wrap those
 * fields for code that works with System.Drawing colors. Each property setter converts or stores
 * the value, then calls mySaveData, which invokes the SaveData callback if one is attached. The
 * constructor fills every field through ResetDefaults, so an object deserialized from XML keeps
 * the default for any field the XML omits. Writing a field directly, or calling ResetDefaults,
 * stores values without calling SaveData.
 */
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Drawing;

namespace RentaZo.Common.Application
{
    public class ExtendedAppearanceOptions40
    {
        /// <summary>
        /// None is the first member and so has the value 0; ResetDefaults assigns it to all three
        /// style fields.
        /// </summary>
        public enum MarkupStyles40
        {
            None,
            Bold,
            Italic,
            Underline,
            Strikeout
        }
        /// <summary>
        /// Marked XmlIgnore because a delegate cannot be written to XML; the owner attaches it
        /// after creating or loading the object, and it is null until then.
        /// </summary>
        [XmlIgnore]
        public SaveDataDelegate SaveData;
        public delegate void SaveDataDelegate();

        /// <summary>
        /// Each color is held as a 32-bit ARGB value from Color.ToArgb, so the serializer stores
        /// plain integers; for example Color.FromArgb(200, 80, 80) has alpha 255 and becomes
        /// 0xFFC85050, which is a negative int.
        /// </summary>
        public int tmHitColor40;
        public int tmHitColorLite40;
        public int tbHitColor40;
        public int tbHitColorLite40;
        public int autoHitColor40;
        public int autoHitColorLite40;
        public int forbiddenTermColor40;
        public int forbiddenTermColorLite40;
        public int fragHitColor40;
        public int fragHitColorLite40;
        public int lscHitColor40;
        public int lscHitColorLite40;
        public int insertionColor40;
        public int insertionColorLite40;
        /// <summary>
        /// Styles exist only for the insertion, change and case-difference markups, and their
        /// properties pass the enum through with no conversion.
        /// </summary>
        public MarkupStyles40 insertionStyle40;
        public int changeColor40;
        public int changeColorLite40;
        public MarkupStyles40 changeStyle40;
        public int caseDiffColor40;
        public int caseDiffColorLite40;
        public MarkupStyles40 caseDiffStyle40;
        /// <summary>
        /// Status colors have a single shade each, unlike the normal and lite pairs above.
        /// </summary>
        public int statNotStartedColor40;
        public int statEditedColor40;
        public int statPreTransColor40;
        public int statFragAssColor40;
        public int statConfirmedColor40;

        /// <summary>
        /// Runs after every setter; with no callback attached it does nothing, so properties can be
        /// changed before SaveData is set.
        /// </summary>
        private void mySaveData()
        {
            if (SaveData != null)
            {
                SaveData();
            }
        }

        /// <summary>
        /// Defaults are applied here because XmlSerializer constructs the object first and only
        /// then assigns the values found in the XML.
        /// </summary>
        public ExtendedAppearanceOptions40()
        {
            ResetDefaults();
        }
        /// <summary>
        /// Overwrites every stored field, including the three styles, with fixed defaults; it does
        /// not call SaveData, so the reset is not reported to the callback.
        /// </summary>
        public void ResetDefaults()
        {
            // The three-argument FromArgb sets alpha to 255, so these defaults are opaque.
            tmHitColor40 = Color.FromArgb(200, 80, 80).ToArgb();
            tmHitColorLite40 = Color.FromArgb(235, 190, 180).ToArgb();
            tbHitColor40 = Color.FromArgb(45, 130, 180).ToArgb();
            tbHitColorLite40 = Color.FromArgb(180, 225, 240).ToArgb();
            autoHitColor40 = Color.FromArgb(80, 165, 80).ToArgb();
            autoHitColorLite40 = Color.FromArgb(200, 240, 175).ToArgb();
            forbiddenTermColor40 = Color.Black.ToArgb();
            forbiddenTermColorLite40 = Color.FromArgb(224, 224, 224).ToArgb();
            fragHitColor40 = Color.FromArgb(135, 90, 155).ToArgb();
            fragHitColorLite40 = Color.FromArgb(215, 200, 225).ToArgb();
            lscHitColor40 = Color.Orange.ToArgb();
            lscHitColorLite40 = Color.LightYellow.ToArgb();
            insertionColor40 = Color.Blue.ToArgb();
            // SystemColors.Window is read as its ARGB value at reset time, so a later change of
            // the system window color does not follow into this field, and the system color's
            // identity is not kept.
            insertionColorLite40 = SystemColors.Window.ToArgb();
            changeColor40 = Color.Red.ToArgb();
            changeColorLite40 = SystemColors.Window.ToArgb();
            caseDiffColor40 = Color.Purple.ToArgb();
            caseDiffColorLite40 = SystemColors.Window.ToArgb();
            insertionStyle40 = MarkupStyles40.None;
            changeStyle40 = MarkupStyles40.None;
            caseDiffStyle40 = MarkupStyles40.None;

            statNotStartedColor40 = Color.FromArgb(230, 230, 230).ToArgb();
            statEditedColor40 = Color.FromArgb(255, 224, 192).ToArgb();
            statPreTransColor40 = Color.FromArgb(200, 235, 255).ToArgb();
            statFragAssColor40 = Color.FromArgb(255, 192, 255).ToArgb();
            statConfirmedColor40 = Color.FromArgb(192, 255, 192).ToArgb();
        }
        /// <summary>
        /// Fixed value with no backing field or setter, so it is neither saved nor changeable; it
        /// equals the default of forbiddenTermColorLite40.
        /// </summary>
        [XmlIgnore]
        public Color NonTransColorLite
        {
            get { return Color.FromArgb(224, 224, 224); }
        }
        [XmlIgnore]
        public Color TMHitColor
        {
            get
            {
                return Color.FromArgb(tmHitColor40);
            }
            set
            {
                // Every assignment triggers SaveData, even when the new value equals the old one,
                // so setting several properties in a row calls the callback once per property.
                tmHitColor40 = value.ToArgb();
                mySaveData();
            }
        }
        [XmlIgnore]
        public Color TMHitColorLite
        {
            get
            {
                return Color.FromArgb(tmHitColorLite40);
            }
            set
            {
                tmHitColorLite40 = value.ToArgb();
                mySaveData();
            }
        }
        [XmlIgnore]
        public Color TBHitColor
        {
            get
            {
                return Color.FromArgb(tbHitColor40);
            }
            set
            {
                // Alpha is stored as well, so a translucent Color keeps its transparency through
                // save and load.
                tbHitColor40 = value.ToArgb();
                mySaveData();
            }
        }
        [XmlIgnore]
        public Color TBHitColorLite
        {
            get
            {
                return Color.FromArgb(tbHitColorLite40);
            }
            set
            {
                tbHitColorLite40 = value.ToArgb();
                mySaveData();
            }
        }
        [XmlIgnore]
        public Color AutoHitColor
        {
            get
            {
                return Color.FromArgb(autoHitColor40);
            }
            set
            {
                autoHitColor40 = value.ToArgb();
                mySaveData();
            }
        }
        [XmlIgnore]
        public Color AutoHitColorLite
        {
            get
            {
                return Color.FromArgb(autoHitColorLite40);
            }
            set
            {
                autoHitColorLite40 = value.ToArgb();
                mySaveData();
            }
        }
        [XmlIgnore]
        public Color ForbiddenTermColor
        {
            get
            {
                // Color.FromArgb(int) rebuilds the color from the stored value, so the returned
                // Color carries no known-color name even though the default came from Color.Black,
                // and comparing it with Color.Black by equality gives false.
                return Color.FromArgb(forbiddenTermColor40);
            }
            set
            {
                forbiddenTermColor40 = value.ToArgb();
                mySaveData();
            }
        }
        [XmlIgnore]
        public Color ForbiddenTermColorLite
        {
            get
            {
                return Color.FromArgb(forbiddenTermColorLite40);
            }
            set
            {
                forbiddenTermColorLite40 = value.ToArgb();
                mySaveData();
            }
        }
        [XmlIgnore]
        public Color FragHitColor
        {
            get
            {
                return Color.FromArgb(fragHitColor40);
            }
            set
            {
                fragHitColor40 = value.ToArgb();
                mySaveData();
            }
        }
        [XmlIgnore]
        public Color FragHitColorLite
        {
            get
            {
                return Color.FromArgb(fragHitColorLite40);
            }
            set
            {
                fragHitColorLite40 = value.ToArgb();
                mySaveData();
            }
        }
        [XmlIgnore]
        public Color LSCHitColor
        {
            get
            {
                return Color.FromArgb(lscHitColor40);
            }
            set
            {
                // The default came from Color.Orange, but only its ARGB value is kept here, so the
                // getter returns an unnamed color with the same components.
                lscHitColor40 = value.ToArgb();
                mySaveData();
            }
        }
        [XmlIgnore]
        public Color LSCHitColorLite
        {
            get
            {
                return Color.FromArgb(lscHitColorLite40);
            }
            set
            {
                lscHitColorLite40 = value.ToArgb();
                mySaveData();
            }
        }
        [XmlIgnore]
        public Color InsertionColor
        {
            get
            {
                return Color.FromArgb(insertionColor40);
            }
            set
            {
                insertionColor40 = value.ToArgb();
                mySaveData();
            }
        }
        [XmlIgnore]
        public Color InsertionColorLite
        {
            get
            {
                // With the default in place, this returns the window color as captured by the last
                // ResetDefaults, not the current system color.
                return Color.FromArgb(insertionColorLite40);
            }
            set
            {
                insertionColorLite40 = value.ToArgb();
                mySaveData();
            }
        }
        [XmlIgnore]
        public MarkupStyles40 InsertionStyle
        {
            get
            {
                return insertionStyle40;
            }
            set
            {
                // The enum value is stored exactly as given, including a number cast to
                // MarkupStyles40 that matches no named member.
                insertionStyle40 = value;
                mySaveData();
            }
        }
        [XmlIgnore]
        public Color ChangeColor
        {
            get
            {
                return Color.FromArgb(changeColor40);
            }
            set
            {
                changeColor40 = value.ToArgb();
                mySaveData();
            }
        }
        [XmlIgnore]
        public Color ChangeColorLite
        {
            get
            {
                return Color.FromArgb(changeColorLite40);
            }
            set
            {
                changeColorLite40 = value.ToArgb();
                mySaveData();
            }
        }
        [XmlIgnore]
        public MarkupStyles40 ChangeStyle
        {
            get
            {
                return changeStyle40;
            }
            set
            {
                changeStyle40 = value;
                mySaveData();
            }
        }
        [XmlIgnore]
        public Color CaseDiffColor
        {
            get
            {
                return Color.FromArgb(caseDiffColor40);
            }
            set
            {
                caseDiffColor40 = value.ToArgb();
                mySaveData();
            }
        }
        [XmlIgnore]
        public Color CaseDiffColorLite
        {
            get
            {
                return Color.FromArgb(caseDiffColorLite40);
            }
            set
            {
                caseDiffColorLite40 = value.ToArgb();
                mySaveData();
            }
        }
        [XmlIgnore]
        public MarkupStyles40 CaseDiffStyle
        {
            get
            {
                return caseDiffStyle40;
            }
            set
            {
                caseDiffStyle40 = value;
                mySaveData();
            }
        }

        [XmlIgnore]
        public Color StatNotStartedColor
        {
            get
            {
                // Status colors follow the same round trip as the hit colors: the int field is
                // what gets serialized and this property only converts it.
                return Color.FromArgb(statNotStartedColor40);
            }
            set
            {
                statNotStartedColor40 = value.ToArgb();
                mySaveData();
            }
        }

        [XmlIgnore]
        public Color StatEditedColor
        {
            get
            {
                return Color.FromArgb(statEditedColor40);
            }
            set
            {
                statEditedColor40 = value.ToArgb();
                mySaveData();
            }
        }

        [XmlIgnore]
        public Color StatPreTransColor
        {
            get
            {
                return Color.FromArgb(statPreTransColor40);
            }
            set
            {
                statPreTransColor40 = value.ToArgb();
                mySaveData();
            }
        }

        [XmlIgnore]
        public Color StatFragAssColor
        {
            get
            {
                return Color.FromArgb(statFragAssColor40);
            }
            set
            {
                statFragAssColor40 = value.ToArgb();
                mySaveData();
            }
        }

        [XmlIgnore]
        public Color StatConfirmedColor
        {
            get
            {
                return Color.FromArgb(statConfirmedColor40);
            }
            set
            {
                // As in every setter, the field is updated before the callback runs, so the
                // callback sees the new value.
                statConfirmedColor40 = value.ToArgb();
                mySaveData();
            }
        }
    }
}
