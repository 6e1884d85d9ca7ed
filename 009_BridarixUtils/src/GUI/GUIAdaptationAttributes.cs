namespace Bridarix.Utils.GUI
{
    using System;

    /// <summary>
    /// Attribute that identifies the class as NONLOCALIZED
    /// This will make the StringsExtractor ignore the strings
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class NonLocalized : Attribute
    {
        /// <summary>
        /// Simple contructor that set the GUI to NONLOCALIZED
        /// </summary>
        public NonLocalized()
        {
        }
    }

    /// <summary>
    /// Attribute that shows the StringsExtractor that this form
    /// should be localized but it is not done yet
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ToDoLocalize : Attribute
    {
        /// <summary>
        /// Constructor
        /// Set the GUI to ToDoLocalize
        /// </summary>
        public ToDoLocalize()
        {
        }
    }

    /// <summary>
    /// Attribute that shows the StringsExtractor that the user
    /// get a non_localized from the parent object that was in LocalPath
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ParentLocalizedObsolete : Attribute
    {
        /// <summary>
        /// Constructor
        /// Set the GUI to ParentLocalizedObsolete
        /// </summary>
        public ParentLocalizedObsolete()
        {
        }
    }
}
