using System;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using Bridarix.Utils.Application;
using System.Windows.Forms;
using Bridarix.Utils.GUI;
using System.ComponentModel;

namespace RentaZo.Controls
{
	/// <summary>
	/// Base for settings pages: Init loads once, edits raise the changed flag, and Apply saves only
	/// when there is something to save.
	/// </summary>
	public class ConfigPageBase2 : System.Windows.Forms.UserControl, IConfigPage2, IConfigPage
	{
		// the object has been changed
		private bool controlChanged;

		// a valid init has been made?
		private bool initialized;

		private bool askUserToConfirmLeavingPageIfChanged;

		private bool alwaysApplyMode;
		private bool alwaysInitMode;

		public event ControlChangedDelegate ControlChanged;

		private System.ComponentModel.IContainer components = null;

		public ConfigPageBase2()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		public bool IsChanged
		{
			get
			{
				return this.controlChanged;
			}
		}

		public bool ValidateLeavePage()
		{
			return this.validateLeavePage();
		}

		#region IConfigPage2 Members

		public bool AlwaysApplyMode
		{
			get
			{
				return this.alwaysApplyMode;
			}
			set
			{
				this.alwaysApplyMode = value;
			}
		}

		public bool AlwaysInitMode
		{
			get
			{
				return this.alwaysInitMode;
			}
			set
			{
				this.alwaysInitMode = value;
			}
		}

		public virtual void SelectForURIProcessing( string address )
		{
			throw new Exception( "Must be overridden" );
		}

		public virtual void Init()
		{
			// Loads only on the first call unless AlwaysInitMode is on; a false or throwing onInit
			// leaves the page uninitialized, so the next Init tries again.
			if ( !this.initialized || this.alwaysInitMode )
			{
				try
				{
					if ( this.onInit() )
					{
						this.setInitialized();
					}
				}
				catch ( Exception ex )
				{
					// Errors are reported with the page title in the message instead of being
					// thrown to the caller.
					ExceptionHandler.Instance.ProcessException(
						ex,
						string.Format(
							RentaZoResourceManager.Instance.GetString( "Common.ErrorInitConfigPage" ), this.Text ),
						true );
				}
				finally
				{
					// Runs after success and failure alike; the changed flag is cleared only once
					// initialized, and a page that did not load stays disabled.
					this.resetChanged();
					this.Enabled = this.initialized;
				}
			}
		}

		public virtual void Apply()
		{
			// A page that never loaded has nothing to save, unless AlwaysApplyMode forces onApply.
			if ( !this.alwaysApplyMode && !this.initialized )
			{
				return;
			}

			if ( this.alwaysApplyMode || this.controlChanged )
			{
				try
				{
					// The changed flag stays set when onApply returns false or throws, so the
					// edits remain pending.
					if ( this.onApply() )
					{
						this.resetChanged();
					}
				}
				catch ( Exception ex )
				{
					ExceptionHandler.Instance.ProcessException(
						ex,
						string.Format(
							RentaZoResourceManager.Instance.GetString( "Common.ErrorApplyConfigPage" ), this.Text ),
						true );
				}
			}
		}

		public virtual bool Initialized
		{
			get
			{
				return this.initialized;
			}
		}

		public virtual bool IsValid
		{
			get
			{
				return true;
			}
		}

		public bool AskUserToConfirmLeavingPageIfChanged
		{
			get
			{
				return this.askUserToConfirmLeavingPageIfChanged;
			}
			set
			{
				this.askUserToConfirmLeavingPageIfChanged = value;
			}
		}

		public void ResetChangedAndInitialized()
		{
			this.resetChangedAndInitialized();
		}

		#endregion

		/// <summary>
		/// Called on Init, this method should be overwritten to do the init
		/// </summary>
		protected virtual bool onInit()
		{
			throw new ApplicationException( "ConfigPageBase.onInit has to be overridden." );
		}

		/// <summary>
		/// Called on apply, this method should be overwritten to do the apply
		/// </summary>
		protected virtual bool onApply()
		{
			throw new ApplicationException( "ConfigPageBase.onApply has to be overridden." );
		}

		public virtual void OnClose()
		{
		}

		protected virtual bool validateLeavePage()
		{
			// With no unsaved edits, or with confirmation off, leaving is always allowed.
			if ( this.IsChanged && this.askUserToConfirmLeavingPageIfChanged )
			{
				if ( this.askUserToCancelChangesIfChanged() )
				{
					// Discarding also clears initialized, so the next Init reloads the stored
					// settings over the abandoned edits.
					this.resetChangedAndInitialized();
					return true;
				}
				else return false;
			}
			else return true;
		}

		/// <summary>
		/// Virtual method, called when somebody calls setChanged manually. (that is 
		/// when the page was changed and we do not know it. UC Calls this method, when
		/// it is setting controlChanged)
		/// </summary>
		protected virtual void onChanged()
		{
		}

		/// <summary>
		/// Resets the changed state of the control. This should be called only internally!
		/// </summary>
		private void resetChanged()
		{
			// Before a successful init this does nothing; resetChangedAndInitialized clears the
			// flag unconditionally.
			if ( !this.initialized )
				return;

			this.controlChanged = false;
		}

		/// <summary>
		/// Sets the object to initialized mode. Called by Init(), or internally.
		/// </summary>
		private void setInitialized()
		{
			this.initialized = true;
		}

		/// <summary>
		/// Sets the changed state of the configuration page. This should be called by the
		/// inboard of the object to signal the changes made.
		/// </summary>
		protected void setChanged()
		{
			// Changes made while onInit fills the controls are ignored, because initialized is set
			// only after onInit returns true.
			if ( !this.initialized )
				return;

			this.controlChanged = true;
			this.signalChanged();
		}

		/// <summary>
		/// Calls onChanged(), and the ControlChanged eventhandlers
		/// </summary>
		protected void signalChanged()
		{
			this.onChanged();

			// Also runs on reset, so listeners see the flag return to false.
			if ( this.ControlChanged != null )
			{
				this.ControlChanged( this );
			}
		}


		/// <summary>
		/// Reset changed and initialized flag. Needed sometimes, but be carefull!
		/// </summary>
		protected void resetChangedAndInitialized()
		{
			this.controlChanged = false;
			this.initialized = false;
			this.signalChanged();
		}

		/// <summary>
		/// Asks the user, if we should cancel the changes made
		/// </summary>
		/// <returns></returns>
		protected bool askUserToCancelChangesIfChanged()
		{
			// With nothing changed this returns false without asking, while
			// askUserToApplyChangesIfChanged returns true.
			if ( !this.IsChanged )
				return false;

			return System.Windows.Forms.MessageBox.Show(
				this.ParentForm,
				RentaZoResourceManager.Instance.GetString( "Common.ConfigPageBase.ConfirmCancelChanges" ),
				AppDefines.AppName,
				System.Windows.Forms.MessageBoxButtons.YesNo ) == DialogResult.Yes;
		}

		/// <summary>
		/// Asks the user, if we should apply the changes made
		/// </summary>
		/// <returns></returns>
		protected bool askUserToApplyChangesIfChanged()
		{
			if ( !this.IsChanged )
				return true;

			return System.Windows.Forms.MessageBox.Show(
				this.ParentForm,
				RentaZoResourceManager.Instance.GetString( "Common.ConfigPageBase.ConfirmApplyChanges" ),
				AppDefines.AppName,
				System.Windows.Forms.MessageBoxButtons.YesNo ) == DialogResult.Yes;
		}

		/// <summary>
		/// If the page is changed, asks the user, wants to save our page etc. Calls apply if neccessary
		/// </summary>
		/// <returns>false if the page was changed, but the user decided not to save the changes.</returns>
		protected bool handleIfChanged()
		{
			if ( !this.IsChanged )
				return true;

			DialogResult dr = System.Windows.Forms.MessageBox.Show(
				this.ParentForm,
				RentaZoResourceManager.Instance.GetString( "Common.ConfigPageBase.ConfirmApplyChanges" ),
				AppDefines.AppName,
				System.Windows.Forms.MessageBoxButtons.YesNo );

			if ( dr == DialogResult.Yes )
			{
				this.Apply();
				// True only if onApply succeeded and cleared the flag.
				return !this.IsChanged;
			}
			else
			{
				// "No" clears the flag but leaves the edited values in the controls.
				this.resetChanged();
				return false;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ConfigPageBase2
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "ConfigPageBase2";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
