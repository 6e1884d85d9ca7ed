using RentaZo.TranslationEnvironment.ProjectTemplate;

namespace RentaZo.Project.ProjectTemplate.ResourceEditor.Models
{
    /// <summary>
    /// A model that encapsulates an <see cref="AutomatedActionTriggers "/> that can be displayed in a combobox.
    /// </summary>
    internal class AutomatedActionTriggerGui
    {
        /// <summary>
        /// Set only in the constructor, so the entry keeps the trigger it was created for.
        /// </summary>
        public AutomatedActionTriggers Trigger { get; private set; }

        public AutomatedActionTriggerGui(AutomatedActionTriggers trigger)
        {
            Trigger = trigger;
        }

        /// <summary>
        /// The GUI name which is represented in the Template Editor is used as display in the dialog.
        /// </summary>
        public override string ToString()
        {
            // A combobox shows ToString, so the list shows the localized name instead of the enum
            // member name.
            return Trigger.LocalizedName();
        }
    }

    /// <summary>
    /// A model that encapsulates an <see cref="AutomatedActionTypes "/> that can be displayed in a combobox.
    /// </summary>
    internal class AutomatedActionTypeGui
    {
        /// <summary>
        /// Set only in the constructor, so the entry keeps the type it was created for.
        /// </summary>
        public AutomatedActionTypes Type { get; private set; }

        public AutomatedActionTypeGui(AutomatedActionTypes type)
        {
            Type = type;
        }

        /// <summary>
        /// The GUI name which is represented in the Template Editor is used as display in the dialog.
        /// </summary>
        public override string ToString()
        {
            // A combobox shows ToString, so the list shows the localized name instead of the enum
            // member name.
            return Type.LocalizedName();
        }
    }
}
