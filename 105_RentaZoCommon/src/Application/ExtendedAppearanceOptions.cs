/*
 * Keeps the editor's display settings: highlight colors for several hit kinds, colors and markup
 * styles for insertions, changes and case differences, status colors, and font names and size.
 * Colors live in public int fields as ARGB values, which is what XmlSerializer writes, while the
 * matching Color properties are XmlIgnore and only convert to and from those ints. Every property
 * setter stores its value and then calls mySaveData, which forwards to the SaveData delegate when
 * one is attached. The constructor runs ResetDefaults, so a fresh or deserialized object starts
 * from the defaults, and stored XML values then overwrite them.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using RentaZo.Common;

namespace RentaZo.Common.Application {
    public class ExtendedAppearanceOptions {
        /// <summary>
        /// XmlSerializer writes enum member names, so renaming a member makes values already
        /// written with the old name unreadable; the numeric order runs None 0, Bold 1, Italic 2,
        /// Underline 3, Strikeout 4.
        /// </summary>
        public enum MarkupStyles { None = 0, Bold, Italic, Underline, Strikeout };

        public delegate void SaveDataDelegate();

        /// <summary>
        /// XmlIgnore keeps the delegate out of the XML, so after deserialization it is null and no
        /// save happens until an owner attaches a handler again.
        /// </summary>
        [XmlIgnore]
        public SaveDataDelegate SaveData;
        
        /// <summary>
        /// Public so XmlSerializer writes it; assigning these int fields directly skips mySaveData,
        /// unlike the Color properties. Each color is a pair, a plain value and a Lite variant, and
        /// ResetDefaults sets both.
        /// </summary>
        public int tmHitColor;
        public int tmHitColorLite;

        public int tbHitColor;
        public int tbHitColorLite;

        public int autoHitColor;
        public int autoHitColorLite;

        public int forbiddenTermColor;
        public int forbiddenTermColorLite;

        public int fragHitColor;
        public int fragHitColorLite;

        public int lscHitColor;
        public int lscHitColorLite;

        /// <summary>
        /// Private, so XmlSerializer reaches these only through the CompareFontFamily,
        /// CompareFontSize and ListFontFamily properties, which are not XmlIgnore and are written
        /// under the property names.
        /// </summary>
        private string compareFontFamily;
        private float compareFontSize;
        private string listFontFamily;

        public int insertionColor;
        public int insertionColorLite;
        public MarkupStyles insertionStyle;

        public int changeColor;
        public int changeColorLite;
        public MarkupStyles changeStyle;

        public int caseDiffColor;
        public int caseDiffColorLite;
        public MarkupStyles caseDiffStyle;

        public int statNotStartedColor;
        public int statEditedColor;
        public int statPreTransColor;
        public int statFragAssColor;
        public int statConfirmedColor;

        /// <summary>
        /// The null check matters during XML deserialization, where the font property setters run
        /// on a fresh instance that has no handler yet.
        /// </summary>
        private void mySaveData() {
            if (SaveData != null) SaveData();
        }

        /// <summary>
        /// XmlSerializer uses this parameterless constructor, so running ResetDefaults here leaves
        /// any member missing from the XML at its default.
        /// </summary>
        public ExtendedAppearanceOptions() {
            ResetDefaults();
        }

        /// <summary>
        /// Writes the fields directly and never calls mySaveData, so a reset is not saved until a
        /// property setter runs or the owner saves. Each Color is stored via ToArgb:
        /// Color.FromArgb(255, 224, 192) has alpha 255 and becomes 0xFFFFE0C0, which as a signed
        /// int is -8000.
        /// </summary>
        public void ResetDefaults() {
            tmHitColor = Color.Red.ToArgb();
            tmHitColorLite = Color.FromArgb(255, 224, 192).ToArgb();

            tbHitColor = Color.Blue.ToArgb();
            tbHitColorLite = Color.FromArgb(192, 255, 255).ToArgb();

            autoHitColor = Color.Green.ToArgb();
            autoHitColorLite = Color.FromArgb(192, 255, 192).ToArgb();

            forbiddenTermColor = Color.Black.ToArgb();
            forbiddenTermColorLite = Color.FromArgb(224, 224, 224).ToArgb();

            fragHitColor = Color.Purple.ToArgb();
            fragHitColorLite = Color.LightPink.ToArgb();

            lscHitColor = Color.Orange.ToArgb();
            lscHitColorLite = Color.LightYellow.ToArgb();

            listFontFamily = "Tahoma";

            compareFontSize = 8;
            compareFontFamily = "Tahoma";

            insertionColor = Color.Blue.ToArgb();
            // SystemColors.Window is read once, at reset time, so the stored value is a snapshot
            // of the current window color and does not follow later system color changes.
            insertionColorLite = SystemColors.Window.ToArgb();

            changeColor = Color.Red.ToArgb();
            changeColorLite = SystemColors.Window.ToArgb();

            caseDiffColor = Color.Purple.ToArgb();
            caseDiffColorLite = SystemColors.Window.ToArgb();

            insertionStyle = MarkupStyles.None;
            changeStyle = MarkupStyles.None;
            caseDiffStyle = MarkupStyles.None;

            statNotStartedColor = Color.FromArgb(230, 230, 230).ToArgb();
            statEditedColor = Color.FromArgb(255, 224, 192).ToArgb();
            statPreTransColor = Color.FromArgb(200, 235, 255).ToArgb();
            statFragAssColor = Color.FromArgb(255, 192, 255).ToArgb();
            statConfirmedColor = Color.FromArgb(192, 255, 192).ToArgb();
        }
        /// <summary>
        /// A fixed value with no backing field or setter, so it is neither serialized nor
        /// configurable; it equals the default forbiddenTermColorLite but is not tied to it.
        /// </summary>
        [XmlIgnore]
        public Color NonTransColorLite { get { return Color.FromArgb(224, 224, 224); } }

        /// <summary>
        /// Color.FromArgb(int) yields an unnamed Color, so with the default of Color.Red the
        /// getter's result compares unequal to Color.Red with ==, although the ToArgb values match.
        /// </summary>
        [XmlIgnore]
        public Color TMHitColor {
            get { return Color.FromArgb(tmHitColor); }
            set { tmHitColor = value.ToArgb(); mySaveData(); }
        }
        [XmlIgnore]
        public Color TMHitColorLite {
            get { return Color.FromArgb(tmHitColorLite); }
            set { tmHitColorLite = value.ToArgb(); mySaveData(); }
        }

        [XmlIgnore]
        public Color TBHitColor {
            get { return Color.FromArgb(tbHitColor); }
            set { tbHitColor = value.ToArgb(); mySaveData(); }
        }
        [XmlIgnore]
        public Color TBHitColorLite {
            get { return Color.FromArgb(tbHitColorLite); }
            set { tbHitColorLite = value.ToArgb(); mySaveData(); }
        }

        [XmlIgnore]
        public Color AutoHitColor {
            get { return Color.FromArgb(autoHitColor); }
            set { autoHitColor = value.ToArgb(); mySaveData(); }
        }
        [XmlIgnore]
        public Color AutoHitColorLite {
            get { return Color.FromArgb(autoHitColorLite); }
            set { autoHitColorLite = value.ToArgb(); mySaveData(); }
        }

        [XmlIgnore]
        public Color ForbiddenTermColor {
            get { return Color.FromArgb(forbiddenTermColor); }
            set { forbiddenTermColor = value.ToArgb(); mySaveData(); }
        }
        [XmlIgnore]
        public Color ForbiddenTermColorLite {
            get { return Color.FromArgb(forbiddenTermColorLite); }
            set { forbiddenTermColorLite = value.ToArgb(); mySaveData(); }
        }

        [XmlIgnore]
        public Color FragHitColor {
            get { return Color.FromArgb(fragHitColor); }
            set { fragHitColor = value.ToArgb(); mySaveData(); }
        }
        [XmlIgnore]
        public Color FragHitColorLite {
            get { return Color.FromArgb(fragHitColorLite); }
            set { fragHitColorLite = value.ToArgb(); mySaveData(); }
        }

        [XmlIgnore]
        public Color LSCHitColor {
            get { return Color.FromArgb(lscHitColor); }
            set { lscHitColor = value.ToArgb(); mySaveData(); }
        }
        [XmlIgnore]
        public Color LSCHitColorLite {
            get { return Color.FromArgb(lscHitColorLite); }
            set { lscHitColorLite = value.ToArgb(); mySaveData(); }
        }

        /// <summary>
        /// Not XmlIgnore, so this property is what XmlSerializer reads and writes for the private
        /// field; a null or empty family name is stored without any check.
        /// </summary>
        public string CompareFontFamily {
            get { return compareFontFamily; }
            set { compareFontFamily = value; mySaveData(); }
        }

        public float CompareFontSize {
            get { return compareFontSize; }
            set { compareFontSize = value; mySaveData(); }
        }

        public string ListFontFamily {
            get { return listFontFamily; }
            set { listFontFamily = value; mySaveData(); }
        }

        [XmlIgnore]
        public Color InsertionColor {
            get { return Color.FromArgb(insertionColor); }
            set { insertionColor = value.ToArgb(); mySaveData(); }
        }
        [XmlIgnore]
        public Color InsertionColorLite {
            get { return Color.FromArgb(insertionColorLite); }
            set { insertionColorLite = value.ToArgb(); mySaveData(); }
        }
        /// <summary>
        /// XmlIgnore keeps the style from being written twice, since the public insertionStyle
        /// field already carries it into the XML; the same holds for ChangeStyle and CaseDiffStyle.
        /// </summary>
        [XmlIgnore]
        public MarkupStyles InsertionStyle {
            get { return insertionStyle; }
            set { insertionStyle = value; mySaveData(); }
        }

        [XmlIgnore]
        public Color ChangeColor {
            get { return Color.FromArgb(changeColor); }
            set { changeColor = value.ToArgb(); mySaveData(); }
        }
        [XmlIgnore]
        public Color ChangeColorLite {
            get { return Color.FromArgb(changeColorLite); }
            set { changeColorLite = value.ToArgb(); mySaveData(); }
        }
        [XmlIgnore]
        public MarkupStyles ChangeStyle {
            get { return changeStyle; }
            set { changeStyle = value; mySaveData(); }
        }

        [XmlIgnore]
        public Color CaseDiffColor {
            get { return Color.FromArgb(caseDiffColor); }
            set { caseDiffColor = value.ToArgb(); mySaveData(); }
        }
        [XmlIgnore]
        public Color CaseDiffColorLite {
            get { return Color.FromArgb(caseDiffColorLite); }
            set { caseDiffColorLite = value.ToArgb(); mySaveData(); }
        }
        [XmlIgnore]
        public MarkupStyles CaseDiffStyle {
            get { return caseDiffStyle; }
            set { caseDiffStyle = value; mySaveData(); }
        }

        /// <summary>
        /// Like every other setter, each status color setter saves at once, so changing all five
        /// status colors in a row invokes SaveData five times.
        /// </summary>
        [XmlIgnore]
        public Color StatNotStartedColor {
            get { return Color.FromArgb(statNotStartedColor); }
            set { statNotStartedColor = value.ToArgb(); mySaveData(); }
        }

        [XmlIgnore]
        public Color StatEditedColor {
            get { return Color.FromArgb(statEditedColor); }
            set { statEditedColor = value.ToArgb(); mySaveData(); }
        }

        [XmlIgnore]
        public Color StatPreTransColor {
            get { return Color.FromArgb(statPreTransColor); }
            set { statPreTransColor = value.ToArgb(); mySaveData(); }
        }

        [XmlIgnore]
        public Color StatFragAssColor {
            get { return Color.FromArgb(statFragAssColor); }
            set { statFragAssColor = value.ToArgb(); mySaveData(); }
        }

        [XmlIgnore]
        public Color StatConfirmedColor {
            get { return Color.FromArgb(statConfirmedColor); }
            set { statConfirmedColor = value.ToArgb(); mySaveData(); }
        }
    }
}
