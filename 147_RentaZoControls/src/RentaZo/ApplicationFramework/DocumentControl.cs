using System;
using System.ComponentModel;
using System.Windows.Forms;

using Bridarix.Utils;

using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;

namespace RentaZo.ApplicationFramework
{
    [RentaZo.Utils.Gui.NonLocalized]
    public class DocumentControl : MainWindowCommandControl
	{
		protected Document document;
		protected Crownwood.DotNetMagic.Controls.TabPage tabPage;

		public DocumentControl() : base()
		{
            // Each control gets its own binding table.
            commandBindingTable = new CommandBindingTable();
		}

		#region properties
		/// <summary>
		/// Hidden in designer, only used by subclasses, that derive directly from this one.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual Document Document
		{
			get { return document; }
			set
			{
				document = value;
				// Runs on every assignment, including assigning null or the same document again.
				this.OnDocumentAttached();
			}
		}
		#endregion

		#region events
		/// <summary>
		/// Called after initialising the Tabpage (reading mnomonics, setting up late binding etc.).
		/// </summary>
		public event EventHandler CreatedOnTabPage;
		#endregion

		#region methods
		/// <summary>
		/// Fires an event if the control is created on a tabpage.
		/// </summary>
		public void FireCreatedOnTabPage()
		{
			if (CreatedOnTabPage != null)
				CreatedOnTabPage(this, null);
		}

		protected virtual void OnDocumentAttached()
		{
		}

		protected virtual bool OnClose(bool closeApp)
		{
			return true;
		}
		/// <summary>
		/// Returns the subclass's answer; a false result lets a subclass veto the close.
		/// </summary>
		public bool Close(bool closeApp)
		{
			return OnClose(closeApp);
		}

		/// <summary>
		/// Called when a certain tab page is active
		/// </summary>
		public virtual void TabPageChanged()
		{
		}

        public virtual void setXmlInlineTagInfoForTranslationGrid()
        {
        }

		/// <summary>
		/// Updates toolstrip and other status bar items.
		/// </summary>
		public virtual void UpdateStatusBars()
		{
		}

		protected virtual void SetupWindowLayout()
		{
		}
		#endregion
	}
}
