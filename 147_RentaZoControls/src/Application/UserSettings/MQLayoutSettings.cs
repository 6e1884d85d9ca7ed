/*
 * Persists layout preferences, such as panel sizes, split ratios, find form positions, search
 * histories and compare box layouts, to an XML file through a single instance created under a lock
 * on first access. Most property setters store the value and call Save at once, which writes the
 * whole object and then raises MQLayoutSettingsChanged. Save does nothing in the designer or while
 * the static disableSaving flag is set. loadData sets that flag while deserializing, and
 * SuspendSaving with ResumeSavingAndSave lets callers batch several changes into one write.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using Bridarix.Utils;
using Bridarix.Utils.Application;
using RentaZo.Common;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Controls.Application.UserSettings
{
    public class MQLayoutSettings
    {
        private static readonly object syncRoot = new();
        private static MQLayoutSettings instance;
        /// <summary>
        /// The flag is static, so it covers the instance being deserialized before it becomes
        /// Instance, and it covers every other instance as well.
        /// </summary>
        [XmlIgnore] private static bool disableSaving = false;

        public static MQLayoutSettings Instance {
            get {
                // The check is repeated inside the lock so that two threads racing past the outer
                // check create only one instance.
                if (instance == null) {
                    lock (syncRoot)
                    {
                        if (instance == null) {
                            instance = createInstance();
                        }
                    }
                }

                return instance;
            }
        }

        private static MQLayoutSettings createInstance() {
            // loadData returns null when no file exists, and a default object is used in its
            // place.
            MQLayoutSettings result = loadData();
            if (result == null)
            {
                result = new MQLayoutSettings();
            }

            return result;
        }

        public event MQLayoutSettingsChangedHandler MQLayoutSettingsChanged;

        public delegate void MQLayoutSettingsChangedHandler();

        // Fields

        int height = -1;
        int htmlPreviewSize = 25;
        bool htmlPreviewEnabled = true;

        double verticalSplitRatio;
        double verticalSplit2Ratio;
        double horizontalSplitRatio;
        ActiveRowBehaviors activeRowBehavior;
        ActiveRowBehaviors? activeRowBehaviorInTEX;
        bool showRelativePath;
        ViewPaneContentType viewPaneContent;
        bool importEmbeddedObjects = true;
        
        int quickFindFormX = -1;
        int quickFindFormY = -1;

        int findFormX;
        int findFormY;
        
        int findFormW = -1;
        int findFormH = -1;

		/// <summary>
		/// During deserialization, XML elements that have no matching member are collected here and
		/// written back on save, so settings this class does not know survive a round trip.
		/// </summary>
		[XmlAnyElement]
        public XmlElement[] __forwardCompatibleElements;

		System.Collections.Generic.List<string> findHistory = new();
        System.Collections.Generic.List<string> replaceHistory = new();

        CompareBoxLayoutSettings compareBoxLayoutSettings = new();
        CompareBoxLayoutSettings compareBoxLayoutSettingsInverted = new();

        private int splitContainerDistance = -1;

        public MQLayoutSettings()
        {
        }

        /// <summary>
        /// Only ResumeSavingAndSave clears this flag, apart from the end of loadData, which resets
        /// it to false.
        /// </summary>
        public void SuspendSaving() => disableSaving = true;

        public void ResumeSavingAndSave() {
            disableSaving = false;
            Save();
        }

        public static string ConfigPath
        {
            get {
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + AppDefines.ClientAppDirName + "\\Preferences-layout.xml";
            }
        }

        public void Save()
        {
            // The designer check comes first, so design-time hosts never touch the settings file.
            if (DesignHelper.IsDesigning()) {
                return;
            }

            if (disableSaving) { 
                return;
            }

            string filename = ConfigPath;
            try
            {
                SerializationHelper.SerializeXML(this, filename);
                // The event is raised only after a successful write. On failure the exception
                // handler runs instead, and listeners are not notified.
                fireSettingsChanged();
            }
            catch (Exception ex)
            {
                ExceptionHandler.Instance.ProcessExceptionWithResId(ex, "Common.UserApplicationData.saveUserAppData", true);
            }
        }

        static MQLayoutSettings loadData()
        {
            if (DesignHelper.IsDesigning())
            {
                return new MQLayoutSettings();
            }

            // The XML serializer assigns properties through their setters, and each setter calls
            // Save. Without this flag, every value read would rewrite the file in the middle of
            // the load.
            disableSaving = true;

            MQLayoutSettings result = null;
            string filename = ConfigPath;
            if (SafeSaveLoadFileStream.FileExists(filename))
            {
                // If the file is missing, result stays null here, which is the signal
                // createInstance checks for.
                result = SerializationHelper.DeserializeXMLFallbackToDefaultOnError<MQLayoutSettings>(filename, true);
            }

            disableSaving = false;

            return result;
        }

        void fireSettingsChanged()
        {
            MQLayoutSettingsChanged?.Invoke();
        }

        public int ResultsPanelHeight {
            get { return height; }
            set {
                height = value;
                Save();
            }
        }

        
        public double ResultsPanelVerticalSplitRatio {
            get { return verticalSplitRatio; }
            set { 
                verticalSplitRatio = value;
                Save();
            }
        }

        public double ResultsPanelVerticalSplit2Ratio {
            get { return verticalSplit2Ratio; }
            set { 
                verticalSplit2Ratio = value;
                Save();
            }
        }

        public double ResultsPanelHorizontalSplitRatio {
            get { return horizontalSplitRatio; }
            set {
                horizontalSplitRatio = value;
                Save();
            }
        }

        public ActiveRowBehaviors ActiveRowBehavior {
            get => activeRowBehavior;
            set {
                activeRowBehavior = value;
                Save();
            }
        }

        public ActiveRowBehaviors? ActiveRowBehaviorInTEX {
            get => activeRowBehaviorInTEX;
            set {
                activeRowBehaviorInTEX = value;
                Save();
            }
        }

        public bool ShowRelativePath {
            get { return showRelativePath; }
            set
            {
                // This is the only setter that ignores an unchanged value, so assigning the same
                // value causes no write and raises no event.
                if (showRelativePath == value) return;

                showRelativePath = value;
                Save();
            }
        }

        public int HtmlPreviewSize {
            get => htmlPreviewSize;
            set {
                // The value is clamped to the range 10 to 90 before it is stored. For example, 95
                // is stored as 90, 5 as 10, and 50 stays 50.
                if (value > 90) {
                    value = 90;
                }

                if (value < 10) {
                    value = 10;
                }

                htmlPreviewSize = value;
                Save();
            }
        }

        public bool HtmlPreviewEnabled {
            get => htmlPreviewEnabled;
            set {
                htmlPreviewEnabled = value;
                Save();
            }
        }

        public ViewPaneContentType ViewPaneContent
        {
            get => viewPaneContent;
            set {
                viewPaneContent = value;
                Save();
            }
        }

        public bool ImportEmbeddedObjects
        {
            get { return importEmbeddedObjects; }
            set
            {
                importEmbeddedObjects = value;
                Save();
            }
        }

        public int QuickFindFormX
        {
            get { return quickFindFormX; }
            set
            {
                quickFindFormX = value;
                Save();
            }
        }

        public int QuickFindFormY
        {
            get { return quickFindFormY; }
            set
            {
                quickFindFormY = value;
                Save();
            }
        }
        
        public int FindFormX
        {
            get { return findFormX; }
            set
            {
                findFormX = value;
                Save();
            }
        }

        public int FindFormY
        {
            get { return findFormY; }
            set
            {
                findFormY = value;
                Save();
            }
        }
       
        public int FindFormW
        {
            get { return findFormW; }
            set
            {
                findFormW = value;
                Save();
            }
        }
        public int FindFormH
        {
            get { return findFormH; }
            set
            {
                findFormH = value;
                Save();
            }
        }

        /// <summary>
        /// Replacing the list triggers a save, but adding to the returned list in place does not.
        /// Those entries reach the file only on the next Save.
        /// </summary>
        public System.Collections.Generic.List<String> FindHistory
        {
            get { return findHistory; }
            set
            {
                findHistory = value;
                Save();
            }
        }

        public System.Collections.Generic.List<String> ReplaceHistory
        {
            get { return replaceHistory; }
            set
            {
                replaceHistory = value;
                Save();
            }
        }

        /// <summary>
        /// This returns the inverted-scheme layout when the UI colour scheme is Inverted, and the
        /// normal layout otherwise, so callers get the layout that matches the current scheme.
        /// </summary>
        public CompareBoxLayoutSettings CompareBoxLayoutSettingsSchemeAware =>
            UIColorSchemeManager.UIColorScheme == UIColorScheme.Inverted ? CompareBoxLayoutSettingsInverted : this.CompareBoxLayoutSettings;

        /// <summary>
        /// Unlike most setters here, the compare box layout setters do not call Save. Their changes
        /// are written only when some other Save runs.
        /// </summary>
        public CompareBoxLayoutSettings CompareBoxLayoutSettings {
            get { return compareBoxLayoutSettings; }
            set { this.compareBoxLayoutSettings = value; }
        }

        public CompareBoxLayoutSettings CompareBoxLayoutSettingsInverted
        {
            get { return this.compareBoxLayoutSettingsInverted; }
            set { this.compareBoxLayoutSettingsInverted = value; }
        }


        public enum ViewPaneContentType
        {
            HtmlPreview = 0,
            ErrorOverview = 1,
            CommentOverview = 2
        }


        public int SplitContainerDistance
        {
            get { return splitContainerDistance; }
            // Like most setters, this one stores the value and then writes the whole object.
            set { splitContainerDistance = value;Save();}
        }
    }
}
