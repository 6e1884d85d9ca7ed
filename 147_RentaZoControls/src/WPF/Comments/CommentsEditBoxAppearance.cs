/*
 * Builds and caches two colour sets for the comments edit box, a normal one and an alternate one,
 * which differ only in the grid background. Each public getter calls init on first read while its
 * field is still null, and init fills a new colour map. Some colours in the map are fixed, and
 * others are read from EditboxOptions.Instance at that moment. The map is wrapped in an
 * EditBoxAppearanceOptions and stored in the field chosen by the flag. Nothing in this class
 * rebuilds a set once it is stored, so later option changes don't reach a cached set.
 */
using System.Drawing;
using System.Xml.Serialization;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.EditBox;
using RentaZo.Controls.TransView.Formatting;
using RentaZo.Controls.TransView.Squares;
using RentaZo.Controls;
using System.Collections.Generic;

namespace RentaZo.Controls.WPF.Comments
{
    public class CommentsEditBoxAppearance
    {
        /// <summary>
        /// Cached normal set; it stays null until NormalAppearance is first read.
        /// </summary>
        private static EditBoxAppearanceOptions normalAppearance;

        /// <summary>
        /// Cached alternate set, built separately from the normal one by init(false).
        /// </summary>
        private static EditBoxAppearanceOptions alternateAppearance;

        public static EditBoxAppearanceOptions NormalAppearance
        {
            get
            {
                // On first read init(true) fills normalAppearance, so the return below yields the
                // built set.
                if (CommentsEditBoxAppearance.normalAppearance == null)
                {
                    CommentsEditBoxAppearance.init(true);
                }
                return CommentsEditBoxAppearance.normalAppearance;
            }
        }

        public static EditBoxAppearanceOptions AlternateAppearance
        {
            get
            {
                // init(false) writes only alternateAppearance and leaves the normal cache as it
                // is.
                if (CommentsEditBoxAppearance.alternateAppearance == null)
                {
                    CommentsEditBoxAppearance.init(false);
                }
                return CommentsEditBoxAppearance.alternateAppearance;
            }
        }

        /// <summary>
        /// The flag picks both the grid background and the field that receives the result.
        /// </summary>
        private static void init(bool normal)
        {
            EditboxOptions instance = EditboxOptions.Instance;
            Dictionary<EditBoxColors, Color> dictionary = new Dictionary<EditBoxColors, Color>();
            // This is the only colour that differs between the two sets: normal uses light grey
            // (240,240,240) and alternate uses the system Window colour.
            dictionary[EditBoxColors.GridBackground] = (normal ? Color.FromArgb(240, 240, 240) : SystemColors.Window);
            dictionary[EditBoxColors.SegmentBackground] = Color.FromArgb(200, 235, 255);
            dictionary[EditBoxColors.SegmentClosedBackground] = Color.FromArgb(240, 240, 240);
            dictionary[EditBoxColors.TranslationBackground] = Color.FromArgb(190, 225, 245);
            dictionary[EditBoxColors.TranslationClosedBackground] = Color.FromArgb(192, 255, 192);
            // Values taken from the options singleton are copied into the map when the set is
            // built.
            dictionary[EditBoxColors.IndentBackground] = instance.AlternatingRowsFixedColor;
            dictionary[EditBoxColors.IndentClosedBackground] = SystemColors.Control;
            dictionary[EditBoxColors.Text] = Color.Black;
            // The hit colours come from the ExtendedAppearanceOptions40 of the same singleton.
            dictionary[EditBoxColors.TBHit] = EditboxOptions.Instance.ExtendedAppearanceOptions40.TBHitColorLite;
            dictionary[EditBoxColors.AutoHit] = EditboxOptions.Instance.ExtendedAppearanceOptions40.AutoHitColorLite;
            dictionary[EditBoxColors.NontHit] = EditboxOptions.Instance.ExtendedAppearanceOptions40.NonTransColorLite;
            dictionary[EditBoxColors.TerminologyTB] = Color.Orange;
            dictionary[EditBoxColors.TerminologyNontrans] = Color.Red;
            dictionary[EditBoxColors.TerminologyUnapprovedTB] = Color.LightCyan;
            dictionary[EditBoxColors.TerminologyUnapprovedNontrans] = Color.Plum;
            dictionary[EditBoxColors.TerminologyUnusedNonTrans] = Color.Pink;
            dictionary[EditBoxColors.TerminologyUnusedTB] = Color.YellowGreen;
            dictionary[EditBoxColors.TerminologyForbiddenTB] = Color.Yellow;
            dictionary[EditBoxColors.TerminologyForbiddenNonTrans] = Color.CornflowerBlue;
            dictionary[EditBoxColors.LookupSegmentFilterBackColor] = EditboxOptions.Instance.ExtendedAppearanceOptions40.LSCHitColor;
            dictionary[EditBoxColors.FragHit] = EditboxOptions.Instance.ExtendedAppearanceOptions40.FragHitColorLite;
            dictionary[EditBoxColors.SearchHitColor] = Color.Magenta;
            // TagColorArgb supplies three entries: the untagged fill, the untagged text and the
            // tag-on-image background.
            dictionary[EditBoxColors.NoTaggedTransFillColor] = instance.TagColorArgb;
            dictionary[EditBoxColors.NoTaggedTransTextColor] = instance.TagColorArgb;
            dictionary[EditBoxColors.ITag] = instance.ITagTextColor;
            dictionary[EditBoxColors.ITagFill] = instance.ITagFillColor;
            dictionary[EditBoxColors.ITagOnImageBackground] = instance.TagColorArgb;
            dictionary[EditBoxColors.ITagOnImage] = instance.ITagTextColor;
            dictionary[EditBoxColors.ITagOnImageTextBackground] = instance.SpecialITagFillColor;

            // Each call creates its own map, so the two sets never share a dictionary.
            EditBoxAppearanceOptions appearanceOptions = new EditBoxAppearanceOptions(dictionary, true, true);
            if (normal)
            {
                CommentsEditBoxAppearance.normalAppearance = appearanceOptions;
            }
            else
            {
                CommentsEditBoxAppearance.alternateAppearance = appearanceOptions;
            }
        }

        /// <summary>
        /// Instances hold no state, because every member of this class is static.
        /// </summary>
        public CommentsEditBoxAppearance()
        {
        }
    }
}
