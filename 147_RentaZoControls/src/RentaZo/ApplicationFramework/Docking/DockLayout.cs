using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Docking;

namespace RentaZo.ApplicationFramework.Docking
{
	/// <summary>
	/// Represents a docking layout of some control. Contains the information about this layout,
	/// like the positions of panels, visibility of those panels, their contents, and the layout of the
	/// docking manager, as well; and has methods to create, setup and free the contents, save their
	/// states. Each layout contains a <see cref="DockingManager"/>.
	/// </summary>
	public abstract class DockLayout
	{
		/// <summary>
		/// Holds only the Content objects registered through AddContent. freeContents detaches
		/// their controls and empties this list.
		/// </summary>
		private List<Content> contents = new List<Content>();
		private string name;
		private string text;
		/// <summary>
		/// Serialized docking-manager config, null until SaveState or SetLayoutConfig provides one.
		/// While it is null, restoreState leaves the arrangement that setupContents made.
		/// </summary>
		private byte[] currentLayoutConfigData;
		private DockingManager dockingManager;
		private UserControl container;
		/// <summary>
		/// True from CreateAndSetupContents until FreeContents. It stops contents from being
		/// created twice and keeps SaveState from capturing an empty manager.
		/// </summary>
		private bool contentExits;
		/// <summary>
		/// Set once contents are first created and never cleared. The manager stores configs only
		/// for layouts that have been shown at least once.
		/// </summary>
		private bool isCreated = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="DockLayout"/> class.
		/// </summary>
		/// <param name="name">The name of the <see cref="DockLayout"/> instance.</param>
		/// <param name="text">The localizable text of the <see cref="DockLayout"/> instance.</param>
		/// <param name="dockingManager">The <see cref="DockingManager"/> of this <see cref="DockLayout"/>.</param>
		/// <param name="container">The user control in which this dock layout is used.</param>
		public DockLayout(string name, string text, DockingManager dockingManager, UserControl container)
		{
			this.name = name;
			this.text = text;

			if (dockingManager == null)
				throw new ArgumentNullException("dockingManager");
			this.dockingManager = dockingManager;

			if (container == null)
				throw new ArgumentNullException("container");
			this.container = container;
		}

		/// <summary>
		/// Gets the name of this <see cref="DockLayout"/>.
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// Localizable text of this <see cref="DockLayout"/>.
		/// </summary>
		public string Text
		{
			get { return text; }
		}

		/// <summary>
		/// Contains the unique name of this <see cref="DockLayout"/> (generated using the type name of the
		/// container and the name of instance).
		/// </summary>
		public string UniqueName
		{
			// For a container of type A.B.Editor and the name "Main", this yields
			// "A.B.Editor,Main". It keys stored configs and commands, so renaming the layout or
			// the container type loses its stored config.
			get { return String.Format("{0},{1}", container.GetType().ToString(), name); }
		}

		/// <summary>
		/// Gets a value indicating whether this instance is created.
		/// </summary>
		public bool IsCreated
		{
			get { return isCreated; }
		}

		/// <summary>
		/// Creates the contents (user controls) of this <see cref="DockLayout"/>.
		/// </summary>
		public void CreateContents()
		{
			if (contentExits)
				throw new InvalidOperationException("Content already exists");

			CreateAndSetupContents();
		}

		/// <summary>
		/// Frees the contents (user controls) of this <see cref="DockLayout"/>.
		/// </summary>
		public void FreeContents()
		{
			if (contentExits)
			{
				freeContents();
				contentExits = false;
			}
		}

		/// <summary>
		/// Saves the states (layout and current controls of docking manager) of the dock layout, then
		/// calls the <see cref="FreeContents"/> method.
		/// </summary>
		public void SaveStateAndFreeContents()
		{
			SaveState();
			FreeContents();
		}

		/// <summary>
		/// Adds a <see cref="Content"/> to this <see cref="DockLayout"/>.
		/// </summary>
		/// <param name="content">The content.</param>
		public void AddContent(Content content)
		{
			contents.Add(content);
		}

		/// <summary>
		/// Calls all the freemethods within, and frees the contents of this <see cref="DockLayout"/>.
		/// </summary>
		internal void cleanup()
		{
			// Layout is left suspended here, and set resumes it. cleanup must therefore be
			// followed by set on the next layout.
			container.SuspendLayout();
			SaveStateAndFreeContents();
		}

		/// <summary>
		/// Calls all the create, setup, restore methods within, and creates the contents of this <see cref="DockLayout"/>.
		/// </summary>
		internal void set()
		{
			dockingManager.InnerControl = null;
			dockingManager.InsideFill = true;

			CreateContents();
			// Restored only after creation, because the saved config arranges contents that must
			// already be registered with the docking manager.
			restoreState();

			container.ResumeLayout();

            OnAfterApply();
		}

		/// <summary>
		/// Calls all the cleanup, create, setup, restore methods within, and updates the contents of
		/// this <see cref="DockLayout"/>.
		/// </summary>
		public void Apply()
		{
			container.SuspendLayout();

            OnBeforeApply();

            // Captures the current arrangement before the contents are freed, so re-applying keeps
            // the user's panel positions.
            SaveStateAndFreeContents();

			dockingManager.InnerControl = null;
			dockingManager.InsideFill = true;

			CreateContents();
			restoreState();

			container.ResumeLayout();

            OnAfterApply();
        }

        /// <summary>
        /// Resets the current <see cref="DockLayout"/> (frees contents, creates and sets up then).
        /// </summary>
        public void Reset()
		{
			container.SuspendLayout();

            OnBeforeApply();

            // Freed without SaveState and rebuilt without restoreState, so the default arrangement
            // from setupContents replaces the user's.
            FreeContents();

			dockingManager.InnerControl = null;
			dockingManager.InsideFill = true;

			CreateAndSetupContents();

			container.ResumeLayout();

            OnAfterApply();
        }

        /// <summary>
        /// Saves the state (layout and current controls of docking manager) of the dock layout.
        /// </summary>
        public virtual void SaveState()
		{
			// Without contents the manager holds nothing to keep, so the previous config is left
			// as it is.
			if (contentExits)
				currentLayoutConfigData = dockingManager.SaveConfigToArray();
		}

		private void restoreState()
		{
			if (currentLayoutConfigData != null)
				dockingManager.LoadConfigFromArray(currentLayoutConfigData);
		}

		/// <summary>
		/// Creates the content.
		/// </summary>
		protected abstract void createContents();

		/// <summary>
		/// Sets up the user-defined layout of this instance, after calling 
		/// the <see cref="createContents" /> method.
		/// </summary>
		protected abstract void setupContents();

		/// <summary>
		/// Creates and setups the contents.
		/// </summary>
		protected void CreateAndSetupContents()
		{
			// The flags are set before the subclass methods run, so they are already true if
			// createContents or setupContents throws.
			contentExits = true;
			isCreated = true;

			createContents();
			setupContents();
		}

		/// <summary>
		/// Deletes the references to the contents and controls.
		/// </summary>
		protected virtual void freeContents()
		{
			foreach (Content content in contents)
			{
				// Clears the colours and the control reference on each content so the freed user
				// controls are no longer held through it.
				content.Office2003BackColor = 0;
				content.Office2007BackColor = 0;
				content.Control = null;
			}
			dockingManager.Contents.Clear();
			contents.Clear();
		}

		/// <summary>
		/// Gets the user control, which contains the docking manager.
		/// </summary>
		/// <value>The container.</value>
		protected UserControl Container
		{
			get { return container; }
		}

		/// <summary>
		/// Gets the docking manager, to which all contents and controls are connected.
		/// </summary>
		/// <value>The docking manager.</value>
		protected DockingManager DockingManager
		{
			get { return dockingManager; }
		}

        /// <summary>
        /// This method is called before set/apply the layout, when users change layouts.  Override this method if you need to use it
        /// or you might use DockLayoutManager's method, ApplyingLayout() if you have multiple layouts.
        /// </summary>
        protected internal virtual void OnBeforeApply()
        {
        }

        /// <summary>
        /// This method is called after set/apply the layout, when users change layouts.  Override this method if you need to use it
        /// or you might use DockLayoutManager's method, AppliedLayout() if you have multiple layouts.
        /// </summary>
        protected internal virtual void OnAfterApply()
        {
        }

        /// <summary>
        /// Sets the layout config, which is restored the next time the contents are created.
        /// </summary>
        /// <param name="layoutConfig">The layout config byte data.</param>
        public void SetLayoutConfig(byte[] layoutConfig)
        {
            // Takes effect only at the next restoreState, that is the next set or Apply.
            currentLayoutConfigData = layoutConfig;
        }

        /// <summary>
        /// Gets the current layout config of this <see cref="DockLayout"/>.
        /// </summary>
        /// <returns>Layout config byte data.</returns>
        public byte[] GetLayoutConfig()
        {
            return currentLayoutConfigData;
        }
    }
}
