/*
 * Lists keyboard shortcut resources through BasicResourceControl, built with the
 * "KeyboardShortcuts2" argument. Editing opens a context-aware shortcut edit form, and adding goes
 * through the base class's single-selection helper. Removal always returns false, and there is no
 * project assignment object id.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using System.ComponentModel;
using RentaZo.Controls.ResFx;
using RentaZo.Common.ResFx;
using RentaZo.Common.LightResources.KeyboardShortcuts;
using RentaZo.Controls;
using RentaZo.Common.Interfaces;
using RentaZo.ApplicationFramework;
using RentaZo.Controls.Settings;

namespace RentaZo.Project
{
	[DesignerCategory("UserControl")]
	public class KeyboardShortcutsControl : BasicResourceControl
	{
		/// <summary>
		/// Static, so every instance gets the same value as myPreferredGuid; a new value is
		/// generated each time the process starts.
		/// </summary>
		protected static Guid globalPreferredGuid = Guid.NewGuid( );

		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Uses Normal display mode when no mode is given.
		/// </summary>
		public KeyboardShortcutsControl( ) : this( ResourceControlDisplayMode.Normal )
		{
		}

		public KeyboardShortcutsControl( ResourceControlDisplayMode displayMode )
			: base( "KeyboardShortcuts2" )
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent( );
			// Runs after InitializeComponent so the localizer finds the controls.
			ControlLocalizer.Instance.SetAllTexts( System.Reflection.Assembly.GetExecutingAssembly( ), this );
			SetDisplayMode( displayMode );
			myPreferredGuid = globalPreferredGuid;
		}

		#region Resource operations

		protected override RentaZo.Controls.ResFx.IResourceEditForm CreateEditForm( RentaZo.Common.ResFx.ResourceInfo info, object resourceData, RentaZo.Controls.ResFx.ResourceEditSaveDelegate handleEdit )
		{
			// resourceData must be a KeyboardShortcutDataEx; any other type makes the cast throw
			// InvalidCastException.
			return new RentaZo.ApplicationFramework.EditKeyboardShortcutsWithContextForm( info, (KeyboardShortcutDataEx)resourceData, handleEdit );
		}

		protected override string GetProjectAssignmentObjectId( )
		{
			// Null: this control has no project assignment object id.
			return null;
		}

		protected override void AddResourceToProject( ResourceInfoGui resourceInfoGui )
		{
			// Adding goes through the base helper for lists that allow only one selection.
			AddResourceToProjectWhenOnlyOneSelectionIsAllowed( resourceInfoGui );
		}

		protected override bool RemoveResourceFromProject( ResourceInfoGui resourceInfoGui )
		{
			// Always returns false, so a removal is never carried out.
			return false;
		}
		#endregion // Resource operations


		// Clean up any resources being used.
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null ) components.Dispose( );
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent( )
		{
			this.SuspendLayout( );
			// 
			// KeyboardShortcutsControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "KeyboardShortcutsControl";
			this.Size = new System.Drawing.Size( 501, 284 );
			this.ResumeLayout( false );

		}
		#endregion
	}
}
