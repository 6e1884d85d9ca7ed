using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RentaZo.Common.Interfaces;

namespace RentaZo.Controls
{
	/// <summary>
	/// Common page used in config dialogs. It is a composite component which contains configuration pages.
	/// </summary>
	public class CompositeConfigPage : UserControl, IConfigPage2, IConfigPage
	{
		#region Constructors

		/// <summary>
		/// Default constructor. design-time needs this, don't remove.
		/// </summary>
		public CompositeConfigPage()
		{
			InitializeComponent();
		}

		#endregion

		#region Implementer methods

		/// <summary>
		/// Initializes all controls when the page loads first time.
		/// </summary>
		public void Init()
		{
			// Sub-pages run in registration order. An exception in one stops the rest.
			foreach(IConfigPage cp in configPages)
			{
				cp.Init();
			}
		}

		/// <summary>
		/// Stores the settings when user clicks OK.
		/// </summary>
		public void Apply()
		{
			foreach(IConfigPage cp in configPages)
			{
				cp.Apply();
			}
		}

		/// <summary>
		/// Called when the page is closed without saving changes.
		/// </summary>
		public void OnClose()
		{
			foreach(IConfigPage cp in configPages)
			{
				cp.OnClose();
			}
		}

		#endregion

		#region IConfigPage Members

		/// <summary>
		/// <see cref="RentaZo.Common.Interfaces.IConfigPage.ControlChanged">ControlChanged</see>
		/// </summary>
		public event ControlChangedDelegate ControlChanged;

		/// <summary>
		/// <see cref="RentaZo.Common.Interfaces.IConfigPage.Initialized">Initialized</see>
		/// </summary>
		public bool Initialized
		{
			// True as soon as any sub-page is initialized. False when no page is registered.
			get
			{
				foreach(IConfigPage cp in configPages)
				{
					if(cp.Initialized)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// <see cref="RentaZo.Common.Interfaces.IConfigPage.IsValid">IsValid</see>
		/// </summary>
		public bool IsValid
		{
			get
			{
				foreach(IConfigPage cp in configPages)
				{
					if(!cp.IsValid)
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// <see cref="RentaZo.Common.Interfaces.IConfigPage2.IsChanged">IsChanged</see>
		/// </summary>
		public bool IsChanged
		{
			get
			{
				// True if any sub-page has changes. False with no pages.
				foreach(IConfigPage2 cp in configPages)
				{
					if(cp.IsChanged)
						return true;
				}
				return false;
			}
		}

		/// <summary>
		/// <see cref="RentaZo.Common.Interfaces.IConfigPage.AlwaysInitMode">AlwaysInitMode</see>
		/// </summary>
		public bool AlwaysInitMode
		{
			// The getter is true if any sub-page has the mode set. The setter pushes the value to
			// every page registered so far, but pages added afterwards don't get it.
			get
			{
				foreach(IConfigPage2 cp in configPages)
				{
					if(cp.AlwaysInitMode)
						return true;
				}
				return false;
			}
			set
			{
				foreach(IConfigPage2 cp in configPages)
				{
					cp.AlwaysInitMode = value;
				}
			}
		}

		/// <summary>
		/// <see cref="RentaZo.Common.Interfaces.IConfigPage.SelectForURIProcessing">SelectForURIProcessing</see>
		/// </summary>
		public virtual void SelectForURIProcessing(string address)
		{
		}

		/// <summary>
		/// Called when the controlled page is leaved.
		/// </summary>
		/// <returns>Always returns true, the page can always be left.</returns>
		public bool ValidateLeavePage()
		{
			// No sub-page is asked, so leaving is never blocked here.
			return true;
		}

		/// <summary>
		/// <see cref="RentaZo.Common.Interfaces.IConfigPage2.ResetChangedAndInitialized">ResetChangedAndInitialized</see>
		/// </summary>
		public void ResetChangedAndInitialized()
		{
			// Resets every sub-page, not only the changed ones.
			foreach(IConfigPage2 cp in configPages)
			{
				cp.ResetChangedAndInitialized();
			}
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Registers a page in the composite page.
		/// </summary>
		/// <param name="page">The page which is to be registered.</param>
		protected void addPage(IConfigPage2 page)
		{
			// Adding the same page twice registers it twice. It then runs every call twice and
			// forwards each change twice.
			configPages.Add(page);
			page.ControlChanged += page_ControlChanged;
		}

		#endregion

		#region Privates

		/// <summary>
		/// A list of all sub-pages registered in the composite page.
		/// </summary>
		List<IConfigPage2> configPages = new List<IConfigPage2>();

		/// <summary>
		/// Event handler for control of the controlled page are changed.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		private void page_ControlChanged(object sender)
		{
			// Passes on the sub-page's own sender, not this composite.
			if(ControlChanged != null)
				ControlChanged(sender);
		}

		#endregion

		#region Code generated

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) 
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion
		private System.ComponentModel.IContainer components;

		#endregion
	}
}
