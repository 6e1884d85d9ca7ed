/*
 * Holds the editor's colour, markup style and magnification settings and persists them through a
 * caller-supplied save callback. Colours live as packed ARGB ints in public fields so
 * XmlSerializer can write them, while the XmlIgnore'd Color properties convert to and from those
 * ints and call Save after every assignment. The constructor runs ResetDefaults, which fills every
 * field it covers from hard-coded colours or their inverted forms, depending on the current UI
 * colour scheme. On screens taller than 2000 pixels the grid and default resets raise icon
 * magnification to 150.
 */
using System.Windows.Forms;
using System.Xml.Serialization;
using RentaZo.ApplicationFramework;
using RentaZo.Controls.EditBox;
using System;
using System.Drawing;

namespace RentaZo.Controls.Application.UserSettings
{
    public class ExtendedAppearanceOptions
    {
        #region Private members

        /// <summary>
        /// Base colours for the lookup result settings, each a normal and a lite variant. The
        /// normal-scheme reset uses all of them, but the inverted-scheme reset only inverts the
        /// non-lite ones and takes its lite colours from separate literals. Being private readonly
        /// instance fields, XmlSerializer neither writes nor reads them.
        /// </summary>
        readonly Color tmHitColor40Default = Color.FromArgb(200, 80, 80);
        readonly Color tmHitColorLite40Default = Color.FromArgb(235, 190, 180);
        readonly Color tbHitColor40Default = Color.FromArgb(45, 130, 180);
        readonly Color tbHitColorLite40Default = Color.FromArgb(180, 225, 240);
        readonly Color autoHitColor40Default = Color.FromArgb(80, 165, 80);
        readonly Color autoHitColorLite40Default = Color.FromArgb(200, 240, 175);
        readonly Color nonTransColor40Default = Color.Gray;
        readonly Color nonTransColorLite40Default = Color.FromArgb(224, 224, 224);
        readonly Color fragHitColor40Default = Color.FromArgb(135, 90, 155);
        readonly Color fragHitColorLite40Default = Color.FromArgb(215, 200, 225);
        readonly Color lscHitColor40Default = Color.Orange;
        readonly Color lscHitColorLite40Default = Color.LightYellow;
        readonly Color mtHitColor40Default = Color.FromArgb(250, 99, 26);
        readonly Color mtHitColorLite40Default = Color.FromArgb(253, 208, 186);
        readonly Color manualMTHitColor40Default = Color.FromArgb(250, 99, 26);
        readonly Color manualMTHitColorLite40Default = Color.FromArgb(253, 208, 186);

        /// <summary>
        /// These private flags are not serialized directly; XmlSerializer reaches them through the
        /// public UnderlineInsertions and StrikeoutDeletions properties, which have no XmlIgnore.
        /// </summary>
        private bool underlineInsertions = true;
        private bool strikeoutDeletions = true;

        // BOTH behave like PERCENTAGE OPTION VALUES
        // iconMagnification: 100 - 150
        // fontMagnification: 100 - 150
        private int iconMagnification = 100;
        private int fontMagnification = 100;
        #endregion

        #region Public API
        /// <summary>
        /// Callback that Save invokes. The owner attaches it after construction, so the Save call
        /// at the end of the constructor's ResetDefaults finds it null and does nothing. XmlIgnore
        /// keeps the delegate out of the XML, which XmlSerializer could not write anyway.
        /// </summary>
        [XmlIgnore]
        public SaveDataDelegate SaveData;
        /// <summary>
        /// Parameterless and returning nothing, so the callback learns nothing about which setting
        /// changed.
        /// </summary>
        public delegate void SaveDataDelegate();
        
        #endregion

        /// <summary>
        /// XmlSerializer writes these values by member name, so renaming a member stops existing
        /// files from loading that value. Every reset sets all three style fields to None.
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
        /// On deserialization XmlSerializer places here every XML element that matches no field or
        /// property, and it writes them back on the next serialization. Settings this class does
        /// not know therefore survive a load and save cycle unchanged.
        /// </summary>
        [XmlAnyElement()]
        public System.Xml.XmlElement[] __forwardCompatibleElements;

        /// <summary>
        /// Each colour is stored as Color.ToArgb output, with alpha in the high byte.
        /// Color.FromArgb(200, 80, 80) becomes 0xFFC85050, which is a negative int, so these fields
        /// usually hold negative numbers. XmlSerializer uses the field names as element names, so
        /// renaming a field, including those without the 40 suffix such as statRejectedColor, drops
        /// its saved value on the next load.
        /// </summary>
        public int tmHitColor40;
        public int tmHitColorLite40;
        public int tbHitColor40;
        public int tbHitColorLite40;
        public int autoHitColor40;
        public int autoHitColorLite40;
        public int nonTransColor40;
        public int nonTransColorLite40;
        public int fragHitColor40;
        public int fragHitColorLite40;
        public int lscHitColor40;
        public int lscHitColorLite40;
        public int mtHitColor40;
        public int mtHitColorLite40;
        public int manualMTHitColor40;
        public int manualMTHitColorLite40;
        public int insertionColor40;
        public int insertionColorLite40;

        public MarkupStyles40 insertionStyle40;

        public int changeColor40;
        public int changeColorLite40;

        public MarkupStyles40 changeStyle40;

        public int caseDiffColor40;
        public int caseDiffColorLite40;

        public MarkupStyles40 caseDiffStyle40;

        /// <summary>
        /// Written only by ResetSegmentStatusColors, which the constructor, ResetGridSettings and
        /// ResetDefaults all call.
        /// </summary>
        public int statNotStartedColor40;
        public int statEditedColor40;
        public int statPreTransColor40;
        public int statFragAssColor40;
        public int statConfirmedColor40;
        public int statRejectedColor;
        public int statMTColor;

        /// <summary>
        /// The seven deletion and insertion text slots are filled from the matching EditBoxColors
        /// entries by both tracked-change resets, slot n from TrackedDeletionTextn or
        /// TrackedInsertionTextn.
        /// </summary>
        public int deletionText1;
        public int deletionText2;
        public int deletionText3;
        public int deletionText4;
        public int deletionText5;
        public int deletionText6;
        public int deletionText7;

        public int insertionText1;
        public int insertionText2;
        public int insertionText3;
        public int insertionText4;
        public int insertionText5;
        public int insertionText6;
        public int insertionText7;

        public int deletionBackground1;
        public int deletionBackground2;
        public int deletionBackground3;
        public int deletionBackground4;
        public int deletionBackground5;
        public int deletionBackground6;
        public int deletionBackground7;

        public int insertionBackground1;
        public int insertionBackground2;
        public int insertionBackground3;
        public int insertionBackground4;
        public int insertionBackground5;
        public int insertionBackground6;
        public int insertionBackground7;

        /// <summary>
        /// Every property setter and ResetDefaults route through here. When no callback is
        /// attached, the change stays in memory only.
        /// </summary>
        void Save()
        {
            if (SaveData != null)
            {
                SaveData();
            }
        }

        /// <summary>
        /// XmlSerializer requires this public parameterless constructor. On load, the reset
        /// defaults are in place first, and then every element present in the XML overwrites its
        /// field, so any field missing from an older file keeps its default.
        /// </summary>
        public ExtendedAppearanceOptions()
        {
            ResetDefaults();
        }

        /// <summary>
        /// Resets only the segment status colours and the two magnifications. Unlike ResetDefaults
        /// it does not call Save, so the new values reach storage only on a later save.
        /// </summary>
        public void ResetGridSettings()
        {
            ResetSegmentStatusColors();
            this.iconMagnification = 100;
            this.fontMagnification = 100;

            // If the handler is null or not a Control, the screen check is skipped and both
            // magnifications stay at 100.
            var control = MainWindowManager.Instance.MainWindowLevelCommandHandler as Control;
            if (control != null)
            {
                int height = 0;
                // Invoke runs the lambda on the control's UI thread and blocks until it returns,
                // so height is assigned before the comparison below. It throws if the control's
                // handle has not been created.
                control.Invoke(new Action(() =>
                {
                    height = Screen.FromControl(control).Bounds.Height;
                }));
                // The comparison uses the height in pixels of the screen holding the main window.
                // A 2160-pixel-high screen sets icons to 150, while a 1080 or exactly 2000 pixel
                // screen leaves both at 100.
                var screenHeightThreshold = 2000;
                if (height > screenHeightThreshold)
                {
                    this.iconMagnification = 150;
                    this.fontMagnification = 100;
                }
            }
        }

        /// <summary>
        /// Picks one of two fixed sets of seven status colours. Any scheme value other than Default
        /// takes the inverted branch.
        /// </summary>
        private void ResetSegmentStatusColors()
        {
            if (UIColorSchemeManager.UIColorScheme == UIColorScheme.Default)
            {
                this.statNotStartedColor40 = Color.FromArgb(0xE6, 0xE6, 0xE6).ToArgb();
                this.statEditedColor40 = Color.FromArgb(255, 224, 192).ToArgb();
                this.statPreTransColor40 = Color.FromArgb(200, 235, 255).ToArgb();
                this.statFragAssColor40 = Color.FromArgb(255, 192, 255).ToArgb();
                this.statConfirmedColor40 = Color.FromArgb(192, 255, 192).ToArgb();
                this.statRejectedColor = Color.FromArgb(255, 70, 40).ToArgb();
                this.statMTColor = Color.FromArgb(239, 223, 96).ToArgb();
            }
            else
            {
                // The inverted branch uses different source colours from the normal branch, apart
                // from rejected, and passes them through InvertedColorsHelper rather than
                // inverting the normal-scheme values.
                this.statNotStartedColor40 = GetInvertedColorArgb(Color.FromArgb(0xB3, 0xB3, 0xB3));
                this.statEditedColor40 = GetInvertedColorArgb(Color.FromArgb(255, 175, 92));
                this.statPreTransColor40 = GetInvertedColorArgb(Color.FromArgb(148, 216, 255));
                this.statFragAssColor40 = GetInvertedColorArgb(Color.FromArgb(255, 102, 255));
                this.statConfirmedColor40 = GetInvertedColorArgb(Color.FromArgb(143, 255, 143));
                this.statRejectedColor = GetInvertedColorArgb(Color.FromArgb(255, 70, 40));
                this.statMTColor = GetInvertedColorArgb(Color.FromArgb(234, 214, 51));
            }
        }

        /// <summary>
        /// Chooses by equality with Default, so any other scheme value gets the inverted colours.
        /// ResetTrackedChangesSettings tests for Inverted instead, so the two only agree while just
        /// these two values exist. This method does not save.
        /// </summary>
        public void ResetLookupResultsSettings()
        {
            if (UIColorSchemeManager.UIColorScheme == UIColorScheme.Default)
            {
                ResetLookupResultSettingsDefaultScheme();
            }
            else
            {
                ResetLookupResultSettingsInvertedScheme();
            }
        }

        /// <summary>
        /// Copies every readonly default to its serialized field. This is the only place where the
        /// lite defaults are used.
        /// </summary>
        private void ResetLookupResultSettingsDefaultScheme()
        {
            this.tmHitColor40 = this.tmHitColor40Default.ToArgb();
            this.tmHitColorLite40 = this.tmHitColorLite40Default.ToArgb();
            this.tbHitColor40 = this.tbHitColor40Default.ToArgb();
            this.tbHitColorLite40 = this.tbHitColorLite40Default.ToArgb();
            this.autoHitColor40 = this.autoHitColor40Default.ToArgb();
            this.autoHitColorLite40 = this.autoHitColorLite40Default.ToArgb();
            this.nonTransColor40 = this.nonTransColor40Default.ToArgb();
            this.nonTransColorLite40 = this.nonTransColorLite40Default.ToArgb();
            this.fragHitColor40 = this.fragHitColor40Default.ToArgb();
            this.fragHitColorLite40 = this.fragHitColorLite40Default.ToArgb();
            this.lscHitColor40 = this.lscHitColor40Default.ToArgb();
            this.lscHitColorLite40 = this.lscHitColorLite40Default.ToArgb();
            this.mtHitColor40 = this.mtHitColor40Default.ToArgb();
            this.mtHitColorLite40 = this.mtHitColorLite40Default.ToArgb();
            this.manualMTHitColor40 = this.manualMTHitColor40Default.ToArgb();
            this.manualMTHitColorLite40 = this.manualMTHitColorLite40Default.ToArgb();
        }

        /// <summary>
        /// The non-lite colours invert the same defaults that the normal scheme uses.
        /// </summary>
        private void ResetLookupResultSettingsInvertedScheme()
        {
            this.tmHitColor40 = GetInvertedColorArgb(tmHitColor40Default);
            // Each lite colour here is inverted from its own dark literal instead of from the lite
            // default. Changing a lite default therefore leaves the inverted scheme unaffected.
            this.tmHitColorLite40 = GetInvertedColorArgb(Color.FromArgb(80, 32, 32));
            this.tbHitColor40 = GetInvertedColorArgb(tbHitColor40Default);
            this.tbHitColorLite40 = GetInvertedColorArgb(Color.FromArgb(18, 52, 72));
            this.autoHitColor40 = GetInvertedColorArgb(autoHitColor40Default);
            this.autoHitColorLite40 = GetInvertedColorArgb(Color.FromArgb(32, 66, 32));
            this.nonTransColor40 = GetInvertedColorArgb(nonTransColor40Default);
            this.nonTransColorLite40 = GetInvertedColorArgb(Color.FromArgb(51, 51, 51));
            this.fragHitColor40 = GetInvertedColorArgb(fragHitColor40Default);
            this.fragHitColorLite40 = GetInvertedColorArgb(Color.FromArgb(54, 36, 62));
            this.lscHitColor40 = GetInvertedColorArgb(lscHitColor40Default);
            this.lscHitColorLite40 = GetInvertedColorArgb(Color.FromArgb(102, 66, 0));
            this.mtHitColor40 = GetInvertedColorArgb(mtHitColor40Default);
            this.mtHitColorLite40 = GetInvertedColorArgb(Color.FromArgb(100, 40, 10));
            // Manual MT hits use the same base and lite sources as MT hits, so both get identical
            // colours unless set separately.
            this.manualMTHitColor40 = GetInvertedColorArgb(manualMTHitColor40Default);
            this.manualMTHitColorLite40 = GetInvertedColorArgb(Color.FromArgb(100, 40, 10));
        }

        /// <summary>
        /// Converts through InvertedColorsHelper and packs the result with ToArgb, the same int
        /// format the normal-scheme resets store.
        /// </summary>
        private int GetInvertedColorArgb(Color color)
        {
            return InvertedColorsHelper.ToInvertedColor(color).ToArgb();
        }

        /// <summary>
        /// Any scheme other than Inverted falls through to the normal values. Neither branch saves.
        /// </summary>
        public void ResetTrackedChangesSettings()
        {
            if (UIColorSchemeManager.UIColorScheme == UIColorScheme.Inverted)
            {
                ResetTrackedChangesSettingsInvertedScheme();
            }
            else
            {
                ResetTrackedChangesSettingsDefaultScheme();
            }
        }

        /// <summary>
        /// Public, and called directly by ResetDefaults whatever the current scheme. It resets the
        /// markup styles to None and turns the underline and strikeout flags back on.
        /// </summary>
        public void ResetTrackedChangesSettingsDefaultScheme()
        {
            insertionColor40 = Color.Blue.ToArgb();
            // SystemColors.Window resolves to the system window colour at the moment of the reset.
            // The stored int is fixed, so a later change of system colours does not update it.
            insertionColorLite40 = SystemColors.Window.ToArgb();
            changeColor40 = Color.Red.ToArgb();
            changeColorLite40 = SystemColors.Window.ToArgb();
            caseDiffColor40 = Color.FromArgb(185, 12, 209).ToArgb();
            caseDiffColorLite40 = SystemColors.Window.ToArgb();
            insertionStyle40 = MarkupStyles40.None;
            changeStyle40 = MarkupStyles40.None;
            caseDiffStyle40 = MarkupStyles40.None;

            // A new EditBoxOptions instance is the source for all fourteen tracked text colours,
            // each packed with ToArgb.
            var opts = new EditBoxOptions();
            insertionText1 = opts.GetColor(EditBoxColors.TrackedInsertionText1).ToArgb();
            insertionText2 = opts.GetColor(EditBoxColors.TrackedInsertionText2).ToArgb();
            insertionText3 = opts.GetColor(EditBoxColors.TrackedInsertionText3).ToArgb();
            insertionText4 = opts.GetColor(EditBoxColors.TrackedInsertionText4).ToArgb();
            insertionText5 = opts.GetColor(EditBoxColors.TrackedInsertionText5).ToArgb();
            insertionText6 = opts.GetColor(EditBoxColors.TrackedInsertionText6).ToArgb();
            insertionText7 = opts.GetColor(EditBoxColors.TrackedInsertionText7).ToArgb();

            deletionText1 = opts.GetColor(EditBoxColors.TrackedDeletionText1).ToArgb();
            deletionText2 = opts.GetColor(EditBoxColors.TrackedDeletionText2).ToArgb();
            deletionText3 = opts.GetColor(EditBoxColors.TrackedDeletionText3).ToArgb();
            deletionText4 = opts.GetColor(EditBoxColors.TrackedDeletionText4).ToArgb();
            deletionText5 = opts.GetColor(EditBoxColors.TrackedDeletionText5).ToArgb();
            deletionText6 = opts.GetColor(EditBoxColors.TrackedDeletionText6).ToArgb();
            deletionText7 = opts.GetColor(EditBoxColors.TrackedDeletionText7).ToArgb();

            // Set here as well, because the tracked-change resets are the only places, apart from
            // the property setters, that write these flags.
            underlineInsertions = true;
            strikeoutDeletions = true;
        }

        /// <summary>
        /// Mirrors the normal-scheme reset field for field, running each colour through
        /// GetInvertedColorArgb. The styles and flags get the same values in both schemes.
        /// </summary>
        public void ResetTrackedChangesSettingsInvertedScheme()
        {
            // Colours from EditBoxOptions and SystemColors are inverted as they are read, so the
            // result depends on their values at the time of the call.
            insertionColor40 = GetInvertedColorArgb(Color.Blue);
            insertionColorLite40 = GetInvertedColorArgb(SystemColors.Window);
            changeColor40 = GetInvertedColorArgb(Color.Red);
            changeColorLite40 = GetInvertedColorArgb(SystemColors.Window);
            caseDiffColor40 = GetInvertedColorArgb(Color.FromArgb(185, 12, 209));
            caseDiffColorLite40 = GetInvertedColorArgb(SystemColors.Window);
            insertionStyle40 = MarkupStyles40.None;
            changeStyle40 = MarkupStyles40.None;
            caseDiffStyle40 = MarkupStyles40.None;

            // Each colour is inverted individually through GetInvertedColorArgb.
            var opts = new EditBoxOptions();
            insertionText1 = GetInvertedColorArgb(opts.GetColor(EditBoxColors.TrackedInsertionText1));
            insertionText2 = GetInvertedColorArgb(opts.GetColor(EditBoxColors.TrackedInsertionText2));
            insertionText3 = GetInvertedColorArgb(opts.GetColor(EditBoxColors.TrackedInsertionText3));
            insertionText4 = GetInvertedColorArgb(opts.GetColor(EditBoxColors.TrackedInsertionText4));
            insertionText5 = GetInvertedColorArgb(opts.GetColor(EditBoxColors.TrackedInsertionText5));
            insertionText6 = GetInvertedColorArgb(opts.GetColor(EditBoxColors.TrackedInsertionText6));
            insertionText7 = GetInvertedColorArgb(opts.GetColor(EditBoxColors.TrackedInsertionText7));

            deletionText1 = GetInvertedColorArgb(opts.GetColor(EditBoxColors.TrackedDeletionText1));
            deletionText2 = GetInvertedColorArgb(opts.GetColor(EditBoxColors.TrackedDeletionText2));
            deletionText3 = GetInvertedColorArgb(opts.GetColor(EditBoxColors.TrackedDeletionText3));
            deletionText4 = GetInvertedColorArgb(opts.GetColor(EditBoxColors.TrackedDeletionText4));
            deletionText5 = GetInvertedColorArgb(opts.GetColor(EditBoxColors.TrackedDeletionText5));
            deletionText6 = GetInvertedColorArgb(opts.GetColor(EditBoxColors.TrackedDeletionText6));
            deletionText7 = GetInvertedColorArgb(opts.GetColor(EditBoxColors.TrackedDeletionText7));

            underlineInsertions = true;
            strikeoutDeletions = true;
        }

        /// <summary>
        /// Resets every setting that has a reset here and then saves once. It reuses the lookup and
        /// segment status helpers, which follow the current colour scheme, and resets the tracked
        /// changes with the normal-scheme values.
        /// </summary>
        public void ResetDefaults()
        {
            // The three helpers write disjoint fields, so their order does not matter. The
            // magnifications, however, must be set to 100 before the screen check so that a small
            // screen ends at 100.
            ResetLookupResultsSettings();

            ResetTrackedChangesSettingsDefaultScheme();

            this.ResetSegmentStatusColors();
            // Without these lines, a magnification that the screen check raised earlier would
            // survive a reset on a smaller screen.
            this.iconMagnification = 100;
            this.fontMagnification = 100;

            {
                // This block repeats ResetGridSettings' screen check but compares inside the
                // Invoke lambda. Because Invoke waits for the lambda, the Save below runs after
                // the magnifications are set.
                var control = MainWindowManager.Instance.MainWindowLevelCommandHandler as Control;
                if (control != null)
                {
                    control.Invoke(new Action(() =>
                    {
                        var screen = Screen.FromControl(control).Bounds;
                        var screenHeightThreshold = 2000;
                        if (screen.Height > screenHeightThreshold)
                        {
                            this.iconMagnification = 150;
                            this.fontMagnification = 100;
                        }
                    }));
                }
            }

            // Saves exactly once after all fields are reset. During construction SaveData is still
            // null, so nothing is written then.
            Save();
        }

        #region Public properties

        /// <summary>
        /// Every Color property follows this pattern. XmlIgnore keeps the property out of the XML
        /// so only the int field is written, the getter rebuilds the Color from the int, and the
        /// setter packs it and saves immediately. Assigning ten properties in a row therefore calls
        /// SaveData ten times.
        /// </summary>
        [XmlIgnore]
        public Color TMHitColor
        {
            // Color.FromArgb(int) yields a colour with no known name. It matches the stored value
            // by ToArgb but not by Color equality against a named colour.
            get { return Color.FromArgb(this.tmHitColor40); }
            set { this.tmHitColor40 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color TMHitColorLite
        {
            get { return Color.FromArgb(this.tmHitColorLite40); }
            set { this.tmHitColorLite40 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color TBHitColor
        {
            get { return Color.FromArgb(this.tbHitColor40); }
            set { this.tbHitColor40 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color TBHitColorLite
        {
            get { return Color.FromArgb(this.tbHitColorLite40); }
            set { this.tbHitColorLite40 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color AutoHitColor
        {
            get { return Color.FromArgb(this.autoHitColor40); }
            set { this.autoHitColor40 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color AutoHitColorLite
        {
            get { return Color.FromArgb(this.autoHitColorLite40); }
            set { this.autoHitColorLite40 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color NonTransColor
        {
            // After a reset, this getter returns FromArgb(Color.Gray.ToArgb()), which is not ==
            // Color.Gray because Color equality also compares the known-colour identity. Compare
            // through ToArgb instead.
            get { return Color.FromArgb(this.nonTransColor40); }
            set { this.nonTransColor40 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color NonTransColorLite
        {
            get { return Color.FromArgb(this.nonTransColorLite40); }
            set { this.nonTransColorLite40 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color FragHitColor
        {
            get { return Color.FromArgb(this.fragHitColor40); }
            set { this.fragHitColor40 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color FragHitColorLite
        {
            get { return Color.FromArgb(this.fragHitColorLite40); }
            set { this.fragHitColorLite40 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color LSCHitColor
        {
            get { return Color.FromArgb(this.lscHitColor40); }
            set { this.lscHitColor40 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color LSCHitColorLite
        {
            get { return Color.FromArgb(this.lscHitColorLite40); }
            set { this.lscHitColorLite40 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color MTHitColor
        {
            get { return Color.FromArgb(this.mtHitColor40); }
            set { this.mtHitColor40 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color MTHitColorLite
        {
            get { return Color.FromArgb(this.mtHitColorLite40); }
            set { this.mtHitColorLite40 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color ManualMTHitColor
        {
            get { return Color.FromArgb(this.manualMTHitColor40); }
            set { this.manualMTHitColor40 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color ManualMTHitColorLite
        {
            get { return Color.FromArgb(this.manualMTHitColorLite40); }
            set { this.manualMTHitColorLite40 = value.ToArgb(); Save(); }
        }

        /// <summary>
        /// The insertion, change and case-difference colours are reset by
        /// ResetTrackedChangesSettings and the two scheme-specific methods, not by
        /// ResetLookupResultsSettings.
        /// </summary>
        [XmlIgnore]
        public Color InsertionColor
        {
            get { return Color.FromArgb(this.insertionColor40); }
            set { this.insertionColor40 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color InsertionColorLite
        {
            get { return Color.FromArgb(this.insertionColorLite40); }
            set { this.insertionColorLite40 = value.ToArgb(); Save(); }
        }

        /// <summary>
        /// Style properties store the enum unchanged and save. The serialized field carries the
        /// member name.
        /// </summary>
        [XmlIgnore]
        public MarkupStyles40 InsertionStyle
        {
            get { return this.insertionStyle40; }
            set { this.insertionStyle40 = value; Save(); }
        }

        [XmlIgnore]
        public Color ChangeColor
        {
            get { return Color.FromArgb(this.changeColor40); }
            set { this.changeColor40 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color ChangeColorLite
        {
            get { return Color.FromArgb(this.changeColorLite40); }
            set { this.changeColorLite40 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public MarkupStyles40 ChangeStyle
        {
            get { return this.changeStyle40; }
            set { this.changeStyle40 = value; Save(); }
        }

        [XmlIgnore]
        public Color CaseDiffColor
        {
            get { return Color.FromArgb(this.caseDiffColor40); }
            set { this.caseDiffColor40 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color CaseDiffColorLite
        {
            get { return Color.FromArgb(this.caseDiffColorLite40); }
            set { this.caseDiffColorLite40 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public MarkupStyles40 CaseDiffStyle
        {
            get { return this.caseDiffStyle40; }
            set { this.caseDiffStyle40 = value; Save(); }
        }

        /// <summary>
        /// The segment status colours come from ResetSegmentStatusColors. Setting one here saves at
        /// once, but a later ResetGridSettings or ResetDefaults overwrites it.
        /// </summary>
        [XmlIgnore]
        public Color StatNotStartedColor
        {
            get { return Color.FromArgb(this.statNotStartedColor40); }
            set { this.statNotStartedColor40 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color StatEditedColor
        {
            get { return Color.FromArgb(this.statEditedColor40); }
            set { this.statEditedColor40 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color StatPreTransColor
        {
            get { return Color.FromArgb(this.statPreTransColor40); }
            set { this.statPreTransColor40 = value.ToArgb(); Save(); }
        }
        [XmlIgnore]
        public Color StatFragAssColor
        {
            get { return Color.FromArgb(this.statFragAssColor40); }
            set { this.statFragAssColor40 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color StatConfirmedColor
        {
            get { return Color.FromArgb(this.statConfirmedColor40); }
            set { this.statConfirmedColor40 = value.ToArgb(); Save(); }
        }

        /// <summary>
        /// Backed by statRejectedColor, which has no 40 suffix, so its XML element is named without
        /// one.
        /// </summary>
        [XmlIgnore]
        public Color StatRejectedColor
        {
            get { return Color.FromArgb(this.statRejectedColor); }
            set { this.statRejectedColor = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color StatMTColor
        {
            get { return Color.FromArgb(this.statMTColor); }
            set { this.statMTColor = value.ToArgb(); Save(); }
        }

        /// <summary>
        /// The seven deletion and insertion text colours are overwritten by either tracked-change
        /// reset with EditBoxOptions values.
        /// </summary>
        [XmlIgnore]
        public Color DeletionText1
        {
            get { return Color.FromArgb(this.deletionText1); }
            set { this.deletionText1 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color DeletionText2
        {
            get { return Color.FromArgb(this.deletionText2); }
            set { this.deletionText2 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color DeletionText3
        {
            get { return Color.FromArgb(this.deletionText3); }
            set { this.deletionText3 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color DeletionText4
        {
            get { return Color.FromArgb(this.deletionText4); }
            set { this.deletionText4 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color DeletionText5
        {
            get { return Color.FromArgb(this.deletionText5); }
            set { this.deletionText5 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color DeletionText6
        {
            get { return Color.FromArgb(this.deletionText6); }
            set { this.deletionText6 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color DeletionText7
        {
            get { return Color.FromArgb(this.deletionText7); }
            set { this.deletionText7 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color InsertionText1
        {
            get { return Color.FromArgb(this.insertionText1); }
            set { this.insertionText1 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color InsertionText2
        {
            get { return Color.FromArgb(this.insertionText2); }
            set { this.insertionText2 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color InsertionText3
        {
            get { return Color.FromArgb(this.insertionText3); }
            set { this.insertionText3 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color InsertionText4
        {
            get { return Color.FromArgb(this.insertionText4); }
            set { this.insertionText4 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color InsertionText5
        {
            get { return Color.FromArgb(this.insertionText5); }
            set { this.insertionText5 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color InsertionText6
        {
            get { return Color.FromArgb(this.insertionText6); }
            set { this.insertionText6 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color InsertionText7
        {
            get { return Color.FromArgb(this.insertionText7); }
            set { this.insertionText7 = value.ToArgb(); Save(); }
        }

        /// <summary>
        /// No reset method assigns the deletion or insertion background fields. These properties
        /// return whatever was loaded from the XML or last set here.
        /// </summary>
        [XmlIgnore]
        public Color DeletionBackground1
        {
            get { return Color.FromArgb(this.deletionBackground1); }
            set { this.deletionBackground1 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color DeletionBackground2
        {
            get { return Color.FromArgb(this.deletionBackground2); }
            set { this.deletionBackground2 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color DeletionBackground3
        {
            get { return Color.FromArgb(this.deletionBackground3); }
            set { this.deletionBackground3 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color DeletionBackground4
        {
            get { return Color.FromArgb(this.deletionBackground4); }
            set { this.deletionBackground4 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color DeletionBackground5
        {
            get { return Color.FromArgb(this.deletionBackground5); }
            set { this.deletionBackground5 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color DeletionBackground6
        {
            get { return Color.FromArgb(this.deletionBackground6); }
            set { this.deletionBackground6 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color DeletionBackground7
        {
            get { return Color.FromArgb(this.deletionBackground7); }
            set { this.deletionBackground7 = value.ToArgb(); Save(); }
        }

        /// <summary>
        /// Same as the deletion backgrounds: only loading from XML or this setter changes the
        /// stored value.
        /// </summary>
        [XmlIgnore]
        public Color InsertionBackground1
        {
            get { return Color.FromArgb(this.insertionBackground1); }
            set { this.insertionBackground1 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color InsertionBackground2
        {
            get { return Color.FromArgb(this.insertionBackground2); }
            set { this.insertionBackground2 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color InsertionBackground3
        {
            get { return Color.FromArgb(this.insertionBackground3); }
            set { this.insertionBackground3 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color InsertionBackground4
        {
            get { return Color.FromArgb(this.insertionBackground4); }
            set { this.insertionBackground4 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color InsertionBackground5
        {
            get { return Color.FromArgb(this.insertionBackground5); }
            set { this.insertionBackground5 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color InsertionBackground6
        {
            get { return Color.FromArgb(this.insertionBackground6); }
            set { this.insertionBackground6 = value.ToArgb(); Save(); }
        }

        [XmlIgnore]
        public Color InsertionBackground7
        {
            get { return Color.FromArgb(this.insertionBackground7); }
            set { this.insertionBackground7 = value.ToArgb(); Save(); }
        }

        /// <summary>
        /// No XmlIgnore here, so XmlSerializer writes this property as an element and calls its
        /// setter on load. That setter call invokes Save, which does nothing while SaveData is
        /// unattached.
        /// </summary>
        public bool UnderlineInsertions
        {
            get { return this.underlineInsertions; }
            set { this.underlineInsertions = value; Save(); }
        }

        /// <summary>
        /// Serialized through the property just like UnderlineInsertions, and reset to true by both
        /// tracked-change resets.
        /// </summary>
        public bool StrikeoutDeletions
        {
            get { return this.strikeoutDeletions; }
            set { this.strikeoutDeletions = value; Save(); }
        }

        /// <summary>
        /// It behaves as PERCENTAGE FLAG VALUE (ex.: 150 means 1.5 times bigger)
        /// </summary>
        public int IconMagnification { get { return this.iconMagnification; } set { this.iconMagnification = value; Save(); } }
        /// <summary>
        /// It behaves as PERCENTAGE FLAG VALUE (ex.: 150 means 1.5 times bigger)
        /// </summary>
        public int FontMagnification { get { return this.fontMagnification; } set { this.fontMagnification = value; Save(); } }

        #endregion
    }
}
