/*
 * Base window control that is bound to one Document and placed on a docking tab page. Assigning
 * Document stores the value and then calls the OnDocumentAttached hook, so derived controls react
 * to a new document there. Close likewise routes to the OnClose hook. The remaining virtual
 * members are empty or fixed defaults that derived controls override for layout, status bars, tab
 * changes and ribbon page visibility. A reflection helper fills in the text and icons of
 * context-menu items that are declared as fields.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Crownwood.DotNetMagic.Docking;
using System.Collections.Generic;
using System.ComponentModel;
using Bridarix.Utils;
using Bridarix.Utils.GUI;
using RentaZo.Controls;
using RentaZo.Common;
using RentaZo.ApplicationFramework.Images;

namespace RentaZo.ApplicationFramework.Legacy
{
	/// <summary>
    /// Base class that allows to bind a Document with a window.
	/// </summary>
    public class DocumentControl : CommandControl
	{
		/// <summary>
		/// Attached document
		/// </summary>
		protected Document	document;
		/// <summary>
		/// TabPage (Crownwood)
		/// </summary>
		protected Crownwood.DotNetMagic.Controls.TabPage tabPage;

		public DocumentControl() : base()
		{
            // Each control gets its own command binding table, and it is created before any
            // derived constructor body runs.
            commandBindingTable = new CommandBindingTable();
		}

		#region Properties
		/// <summary>
		/// Document associated.
		/// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		virtual public Document Document
		{					
			get { return document; }

			set
			{
				// The field is set before the hook runs so that OnDocumentAttached sees the new
				// document, and null is stored like any other value.
				document = value; 				
                OnDocumentAttached();
			}			
		}

        /// <summary>
        /// Override this to force making Ribbon pages visible in that id belongs to this control
        /// </summary>
        virtual public String SelectedRibbonPageName
        {
            get { return String.Empty; }
        }

        virtual public System.Collections.Generic.List<String> ForceHiddenRibbonPageName
        {
            // A new list is built on each read, so a caller can change the returned list without
            // affecting later reads.
            get { return new System.Collections.Generic.List<string>() { "rpTranslation", "rpReview", "rpTB", "rpTM", "rpMuses", "rpLiveDocs" }; }
        }

        /// <summary>
        /// Scans every public and non-public instance field of the runtime type for menu items
        /// whose names start with "m_", and derives a resource key from the rest of the name. For
        /// example, a field named m_Copy_ gives the key "Commands.Copy" and the image "Copy_s.png".
        /// Line breaks in the text become spaces, and the image is taken from the first folder in
        /// folders that holds it; if no folder holds it, the image is left unchanged.
        /// </summary>
        protected void localizeAndGetIconsContextMenu(string[] folders)
        {
            //resources
            System.Reflection.FieldInfo[] fields = GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            for (int i = 0; i < fields.Length; i++)
            {
                object o = fields[i].GetValue(this);

                string name = fields[i].Name;
                // Names of two characters or fewer are skipped, so a field named just "m_" never
                // produces an empty key.
                if (name.Length > 2)
                {
                    if (o is System.Windows.Forms.ToolStripMenuItem)
                    {
                        System.Windows.Forms.ToolStripMenuItem item = o as System.Windows.Forms.ToolStripMenuItem;
                        if (name.StartsWith("m_"))
                        {
                            string itemname = name.Remove(0, 2);
                            itemname = itemname.TrimEnd('_');

                            string s = RentaZoResourceManager.Instance.GetTrickyString("Commands." + itemname, null);
                            item.Text = s.Replace(Environment.NewLine, " ");
                            foreach (string f in folders)
                            {
                                var foldername = string.Format("Commands.{0}", f);
                                var imagename = string.Format("{0}_s.png", itemname);
                                if (ImageProvider.IsImageExist(foldername, imagename))
                                {
                                    item.Image = ImageProvider.GetImageFromFile(foldername, imagename);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

		#endregion

        /// <summary>
        /// set inlinetags into rentaZo translationGrid
        /// </summary>
        virtual public void setXmlInlineTagInfoForTranslationGrid() { }
        

		#region Events
		/// <summary>
		/// Callbacks
		/// </summary>
        public event System.EventHandler CreatedOnTabPage;
        public void FireCreatedOnTabPage()
        {
            // Handlers receive this control as the sender and null as the event arguments.
            if (CreatedOnTabPage != null)
                CreatedOnTabPage(this, null);
        }
        /// <summary>
        /// Called when the TabPage changes
        /// </summary>
        virtual public void TabPageChanged()
        {
        }
		#endregion
        virtual public void UpdateStatusBars()
        {			
        }

        virtual protected void SetupWindowLayout()
        {
        }

        virtual protected void OnDocumentAttached()
        {
        	
        }

        virtual protected void OnClose()
        {
        	
        }
        /// <summary>
        /// Being internal, this entry point lets only this assembly trigger the OnClose hook.
        /// </summary>
        internal void Close()
        {
            OnClose();
        }
	}
}
