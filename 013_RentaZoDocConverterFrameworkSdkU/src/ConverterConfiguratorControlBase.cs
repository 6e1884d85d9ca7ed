using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Bridarix.Utils;

namespace RentaZo.DocConverterFramework.Sdk.UI
{
	[DesignerCategory("UserControl")]
	public class ConverterConfiguratorControlBase : UserControl, IConfigurabelFilterObjectControl
	{
		protected Dictionary<string, string> configOptions = new Dictionary<string, string>();
		protected int indexInChain = -1;

		private IContainer components;

		public ConverterConfiguratorControlBase()
		{
			this.InitializeComponent();
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool SupportsAutomaticConfigSelection
		{
			get { return false; }
		}

		/// <summary>
		/// Whether the stored configuration fits the given file(s), so the settings screen (064's ConverterConfigForm)
		/// can pick it by itself; a control that supports automatic selection tells it, the base knows none.
		/// </summary>
		public virtual bool TryAutoConfigure(string fileName, RentaZo.DocConverterFramework.Sdk.ResFx.FilterConfigResourceInfo resourceInfo, string[] fileNames)
		{
			return false;
		}

		#region IConfigurabelFilterObjectControl Members

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual IConfigurableFilterObject ConfigurableObjectState
		{
			get { return this.Configuration.Clone(); }
			set
			{
				// Types are compared by name; the only mismatch allowed is a WorldServerPB
				// configuration given to a WorldServer control.
				if (this.Configuration.GetType().ToString() != value.GetType().ToString())
				{
					if (!(value.GetType().ToString() == "RentaZo.DocConverters.WorldServerPB.WorldServerPBConverterConfiguration" && this.Configuration.GetType().ToString() == "RentaZo.DocConverters.WorldServer.WorldServerConverterConfiguration"))
					{
						throw new Exception("Object and control are not compatibile.");
					}
				}
				// Stores a clone, so later edits in the control do not reach the caller's object.
				this.Configuration = ((DocumentConverterConfigurationBase)value).Clone();
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual DocumentConverterConfigurationBase Configuration
		{
			// At design time the designer gets null instead of an exception; at run time derived
			// controls must override this.
			get { if (DesignHelper.IsDesigning()) return null; throw new NotImplementedException("Derived classes must override."); }
			set { if (DesignHelper.IsDesigning()) return; throw new NotImplementedException("Derived classes must override."); }
		}

		protected RentaZo.DocConverterFramework.Sdk.ResFx.FilterConfigResourceInfo resourceInfo;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual RentaZo.DocConverterFramework.Sdk.ResFx.FilterConfigResourceInfo ResourceInfo
		{
			get { return this.resourceInfo; }
			set { this.resourceInfo = value; }
		}

		protected bool resourceInfoChanged = false;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool ResourceInfoHasChanged
		{
			get { return this.resourceInfoChanged; }
		}

		protected bool changed = false;
		private bool isCascadingConfig;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool HasChanges
		{
			get { return changed; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool Dirty
		{
			get { return this.HasChanges; }
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		protected virtual void OnChanged(object sender, EventArgs e)
		{
			// Any change sets the flag, and it stays set until ResetChanged runs after a save or
			// after creation.
			this.changed = true;
			if (ConfigChanged != null) ConfigChanged();
		}

		public event Action ConfigChanged;

		/// <summary>
		/// This function is called anytime someone asks the configurator to save the configuration user has set up.
		/// </summary>
		public virtual void OnConfigurationSaved()
		{
			this.ResetChanged();
		}

		/// <summary>
		/// Validates content entered by the user. If incorrect showes message and returns false.
		/// </summary>
		public virtual bool ValidateContent()
		{
			return true;
		}

		/// <summary>
		/// Falls after the control's construction.
		/// </summary>
		public virtual void HandleCreateConfigControlFinished()
		{
			this.ResetChanged();
		}

		/// <summary>
		/// Call this from OnConfigurationSaved when it's done.
		/// </summary>
		protected void ResetChanged()
		{
			this.changed = false;
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual int IndexInChain
		{
			get { return this.indexInChain; }
			set { this.indexInChain = value; }
		}

		/// <summary>
		/// Raised on every set of IsCascadingConfig, even when the value is the same.
		/// </summary>
		public event EventHandler CascadingChanged;

		protected virtual void OnCascadingChanged(EventArgs e)
		{
			var handler = this.CascadingChanged;
			if (handler != null) handler(this, e);
		}

		public bool IsCascadingConfig
		{
			get
			{
				return this.isCascadingConfig;
			}
			set
			{
				this.isCascadingConfig = value;
				this.OnCascadingChanged(EventArgs.Empty);
			}
		}
		#endregion

		public string GetConfigOption(string key)
		{
			
			string ret;
			// A missing key gives null rather than an exception.
			if (this.configOptions.TryGetValue(key, out ret)) return ret;

			return null;
		}

		/// <summary>
		/// Some user controls needs some extra works after its initialization
		/// </summary>
		public virtual void DoExtraWorkAfterControlInitialization()
		{
			// By default, extra work after creation only clears the changed flag set while the
			// control was being filled.
			HandleCreateConfigControlFinished();
		}

		public virtual void AddSampleFiles(string primarySample, string[] additionalSamples, bool configModificationAllowedIfNeeded){}

		public void AddConfigOption(string key, string value)
		{
			// An existing key is overwritten; the value is the last one added.
			this.configOptions[key] = value;	
			//Ez azért kell mert a ParagraphBased configurátor a Configuration-on keresztül kapja meg
			//a configban található összes Option key-Value párt. Annyiból nem használjuk ezt a backend-ben,
			//hogy csak mi férünk hozzá.
			this.Configuration = this.Configuration; 
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
	}
}
