namespace RentaZo.Common.Interfaces
{
	using System;

	/// <summary>
	/// The configuration page class.
	/// </summary>
	public class ConfigPageInfo
	{
		/// <summary>
		/// These fields are assigned only in the constructor and have no setters, so an instance
		/// never changes after it is built.
		/// </summary>
		private string configPageName;
		private string label;
		private string description;

		/// <summary>
		/// This is the control type shown for the page. Nothing here checks it, so null or a type
		/// that is not a control is stored as given.
		/// </summary>
		private Type controlType;

		/// <summary>
		/// This may be null. Anyone who invokes it through CPCreatedDelegate must check for null
		/// first.
		/// </summary>
		private ConfigPageCreatedDelegate cpCreatedDelegate;

		private bool alwaysInitMode;

		/// <summary>
		/// The delegate handler called when a configuration page has been created.
		/// </summary>
		/// <param name="sender">Object.</param>
		public delegate void ConfigPageCreatedDelegate ( object sender );



		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="configPageName">Name of the configuration page.</param>
		/// <param name="label">The labels of the buttons.</param>
		/// <param name="description">Description.</param>
		/// <param name="controlType">Type of the control.</param>
		/// <param name="cpCreatedDelegate">The configuration page created delegate.</param>
		/// <param name="alwaysInitMode">Whether to initialize always mode.</param>
		public ConfigPageInfo ( string configPageName, string label, string description, Type controlType, ConfigPageCreatedDelegate cpCreatedDelegate, bool alwaysInitMode )
			{
			// Every argument is stored as passed, with no null or empty checks.
			this.configPageName = configPageName;
			this.label = label;
			this.description = description;
			this.controlType = controlType;
			this.cpCreatedDelegate = cpCreatedDelegate;
			this.alwaysInitMode = alwaysInitMode;
			}



		/// <summary>
		/// Returns the name of the configuration page.
		/// </summary>
		public string ConfigPageName => configPageName;
        /// <summary>
        /// Returns the label of the button.
        /// </summary>
        public string Label => label;
        /// <summary>
        /// Returns the description from the configuration page.
        /// </summary>
        public string Description => description;

        /// <summary>
        /// Returns control type.
        /// </summary>
        public Type ControlType => controlType;

        /// <summary>
        /// Returns the configuration page created delegate.
        /// </summary>
        public ConfigPageCreatedDelegate CPCreatedDelegate => cpCreatedDelegate;

        /// <summary>
        /// Returns whether always initialized.
        /// </summary>
        public bool AlwaysInitMode => alwaysInitMode;


		/// <summary>
		/// Returns the label on the button.
		/// </summary>
		public override string ToString ()
			{
			// List and combo controls show an item through ToString, so the button label is what
			// appears there. A null label gives a null string.
			return label;
			}
		}
}
