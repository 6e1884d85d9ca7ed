using System;
using System.Collections.Generic;
using Crownwood.DotNetMagic.Docking;

namespace RentaZo.ApplicationFramework
{
	/// <summary>Docking layout of a client application's appearance.</summary>
	public abstract class DockLayout
	{
		/// <summary>Constructor.</summary>
		/// <param name="name">Internal instance name of the layout.</param>
		/// <param name="text">Displayed text of the layout.</param>
		/// <param name="dockingManager">Docking manager.</param>
		/// <param name="container">Dockable pages are hosted in this container.</param>
		public DockLayout(string name, string text,
			DockingManager dockingManager, DocumentControl container)
		{
			// Name and text are stored without a null check. Name becomes the dictionary key in
			// DockLayoutManager and part of UniqueName, so a null name fails later when the layout
			// is registered.
			this.name = name;
			this.text = text;

			if (dockingManager == null)
			{
				throw new ArgumentNullException("dockingManager");
			}

			this.dockingManager = dockingManager;

			if (container == null)
			{
				throw new ArgumentNullException("container");
			}

			this.container = container;
		}

		/// <summary>Creates the dockable content controls for this layout.</summary>
		protected abstract void createContents();

		/// <summary>Sets up dockable content controls.</summary>
		protected abstract void setupContents();		

		/// <summary>Internal instance name of the layout.</summary>
		public string Name
		{
			get { return name; }
		}
		/// <summary>Displayed text of the layout.</summary>
		public string Text
		{
			get { return text; }
		}

		/// <summary>Name with fully qualified container type.</summary>
		public string UniqueName
		{
			get { return String.Format("{0},{1}", container.GetType().ToString(), name); }
		}

		public bool IsCreated
		{
			get { return isCreated; }
		}

		/// <summary>Calls <see cref="createContents"/>, then <see cref="setupContents"/>.</summary>
		protected void CreateAndSetupContents()
		{
			// Both flags are set before createContents runs. If creation throws, the layout still
			// counts as created, and FreeContents will still call freeContents on whatever was
			// added.
			this.contentExits = true;

			// IsCreated is never cleared again. Once a layout has been shown, SaveLayoutConfigs
			// keeps persisting its config even after its contents are freed.
			isCreated = true;

			createContents();
			setupContents();
		}

		/// <summary>Calls <see cref="createContents"/>.</summary>
		public void CreateContents()
		{
			// A second CreateContents without an intervening FreeContents throws. Every switch
			// path must free first: Apply and cleanup do it through SaveStateAndFreeContents.
			if (contentExits)
			{
				throw new InvalidOperationException("Content already exists");
			}

			CreateAndSetupContents();
		}

		/// <summary>Frees dockable content. In the derived class <b>MUST</b> be synchronized with frees of all <see cref="Content"/> references that point to <see cref="DockableControl"/> controls. (<seealso cref="AddContent"/>)</summary>
		protected virtual void freeContents()
		{
			// Detaching each Control and resetting the colours releases the hosted controls so the
			// same control instances can be re-hosted by the next layout.
			foreach (Content c in contents)
			{
				c.Office2003BackColor = Crownwood.DotNetMagic.Controls.OfficeColor.Default;
				c.Office2007BackColor = Crownwood.DotNetMagic.Controls.OfficeColor.Default;
				c.Control = null;
			}

			// This clears every content registered with the docking manager, not only the ones
			// this layout added with AddContent.
			dockingManager.Contents.Clear();
			contents.Clear();
		}

		/// <summary>Saves state and frees contents.</summary>
		public void SaveStateAndFreeContents()
		{
			// State must be captured while contents still exist. SaveState does nothing once
			// contentExits is false, so swapping these two lines would lose the layout.
			SaveState();
			FreeContents();
		}

		/// <summary>Frees dockable content. In derived class this function must call <see cref="freeContents"/></summary>
		/// <remarks>The <see cref="freeContents"/> function must be overriden to free the same contents which was created during <see cref="createContents"/> called.</remarks> 
		public void FreeContents()
		{
			if (contentExits)
			{
				freeContents();

				contentExits = false;
			}
		}

		/// <summary>Saves current state.</summary>
		public virtual void SaveState()
		{
			if (contentExits)
			{
				// The snapshot is kept only in memory. It is written to disk only through
				// GetLayoutConfig in DockLayoutManager.SaveLayoutConfigs.
				currentLayoutConfigData = dockingManager.SaveConfigToArray();
			}
		}

		/// <summary>Adds a content to the content collection of the layout. Content references must be added to the layout after they are created.</summary>
		/// <param name="content">Content reference.</param>
		/// <remarks>Newly added content references in <see cref="createContents"/> are <b>MUST</b> be freed in <see cref="freeContents"/>.</remarks>
		public void AddContent(Content content)
		{
			contents.Add(content);
		}

		/// <summary>Dockable pages are hosted in this container.</summary>
		protected DocumentControl Container
		{
			get { return container; }
		}

		/// <summary>Docking manager provides docking features.</summary>
		protected DockingManager DockingManager
		{
			get { return dockingManager; }
		}

		/// <summary>Cleanup before switching away from this layout. Makes sure docked windows do not flicker.</summary>
		internal void cleanup()
		{
			// Layout is suspended here and resumed only in set(), so cleanup must always be
			// followed by set on the next layout. Otherwise the container stays suspended.
			Container.SuspendLayout();

			SaveStateAndFreeContents();
		}

		/// <summary>Sets layout. Creates windows.</summary>
		internal void @set()
		{
			// NOTE: The DockingManager keeps one of the tabs always open in its
			// InnerControl, and removes all the others. Therefore, by setting
			// InnerControl to null first, we remove all existing tabs so we
			// can add new stuff.
			dockingManager.InnerControl = null;
			// set() skips OnBeforeApply and sends no SuspendLayout of its own. It relies on
			// cleanup having run; on the first switch, when there is no previous layout, the
			// suspend is missing.
			dockingManager.InsideFill = true;

			CreateContents();
			// The saved config is loaded after the contents exist, because LoadConfigFromArray can
			// only place contents the docking manager already holds. setupContents is not called
			// here, so a layout with no saved config keeps whatever createContents alone produced.
			restoreState();

			Container.ResumeLayout();

			OnAfterApply();
		}

		/// <summary>Sets layout, restores state. Creates windows.</summary>
		public void Apply()
		{
			Container.SuspendLayout();

			OnBeforeApply();

			// Unlike set(), Apply frees its own state first, so it can reapply the layout that is
			// already current, for example from the DockLayoutManager constructor.
			SaveStateAndFreeContents();
			DockingManager.InnerControl = null;
			DockingManager.InsideFill = true;

			CreateContents();
			restoreState();

			Container.ResumeLayout();

			OnAfterApply();
		}

		/// <summary>Resets state. Recreates windows.</summary>
		public void Reset()
		{
			Container.SuspendLayout();

			OnBeforeApply();

			// The state is deliberately not saved before freeing. CreateAndSetupContents then
			// rebuilds the default arrangement, and restoreState is not called.
			FreeContents();
			DockingManager.InnerControl = null;
			DockingManager.InsideFill = true;

			// currentLayoutConfigData still holds the old snapshot. It is replaced only on the
			// next SaveState, so a later switch back before saving would restore the pre-reset
			// layout.
			CreateAndSetupContents();

			Container.ResumeLayout();

			OnAfterApply();
		}

		protected internal virtual void OnBeforeApply()
		{
		}

		protected internal virtual void OnAfterApply()
		{
		}

		/// <summary>Restores state.</summary>
		private void restoreState()
		{
			// A null config, as on first run, leaves the arrangement made by createContents as it
			// is.
			if (currentLayoutConfigData != null)
			{
				dockingManager.LoadConfigFromArray(currentLayoutConfigData);
			}
		}


		/// <summary>Sets layout config (persisted dockable pages).</summary>
		/// <param name="layoutConfig">Layout configuration to set.</param>
		public void SetLayoutConfig(byte[] layoutConfig)
		{
			currentLayoutConfigData = layoutConfig;
		}
		/// <summary>Gets current layout configuration (persisted dockable pages).</summary>
		public byte[] GetLayoutConfig()
		{
			return currentLayoutConfigData;
		}

		private string name;
		private string text;
		private byte[] currentLayoutConfigData;
		private List<Content> contents = new List<Content>();

		private DockingManager dockingManager;
		private DocumentControl container;
		private bool contentExits;
		private bool isCreated;
	}
}
