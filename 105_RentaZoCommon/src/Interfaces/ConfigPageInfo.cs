/*
 * Describes one configuration page as a set of values passed once to the constructor and exposed
 * only through read-only properties. These are a name, a label, a description, the control Type to
 * create, a callback for when the page is created, and the AlwaysInitMode flag.
 */
using System;

namespace RentaZo.Common.Interfaces
{
    public class ConfigPageInfo
    {
        public string ConfigPageName { get { return configPageName; } }
        public string Label { get { return label; } }
        public string Description { get { return description; } }
        public Type ControlType { get { return controlType; } }
        public ConfigPageCreatedDelegate CPCreatedDelegate { get { return cpCreatedDelegate; } }
        public bool AlwaysInitMode { get { return alwaysInitMode; } }

        private string configPageName;
        private string label;
        private string description;
        private Type controlType;
        private ConfigPageCreatedDelegate cpCreatedDelegate;
        private bool alwaysInitMode;

        public ConfigPageInfo(string configPageName, string label, string description, Type controlType, ConfigPageCreatedDelegate cpCreatedDelegate, bool alwaysInitMode)
        {
            this.configPageName = configPageName;
            this.label = label;
            this.description = description;
            this.controlType = controlType;
            this.cpCreatedDelegate = cpCreatedDelegate;
            this.alwaysInitMode = alwaysInitMode;
        }

        /// <summary>
        /// Returns the label so that lists showing objects through ToString display it; a null
        /// label gives null.
        /// </summary>
        public override string ToString()
        {
            return label;
        }

        /// <summary>
        /// Callback type stored in CPCreatedDelegate; it receives only the sender object.
        /// </summary>
        public delegate void ConfigPageCreatedDelegate(object sender);

    }
}
