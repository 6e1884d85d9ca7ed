/*
 * Base Windows Forms control for editing a converter's filter configuration. Subclasses must
 * override Configuration; the base property throws outside the designer and does nothing inside
 * it. ConfigurableObjectState passes configurations out and in through Clone, and refuses a
 * configuration of another type except for one listed pair. Edits are tracked by the changed flag:
 * OnChanged sets it and raises ConfigChanged, while OnConfigurationSaved and
 * HandleCreateConfigControlFinished clear it. String options kept in configOptions can be added
 * and read back by key.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk.ResFx;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterFramework.Legacy
{
	[DesignerCategory("UserControl")] 
	public class ConverterConfiguratorControlBase : System.Windows.Forms.UserControl, IConfigurabelFilterObjectControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ConverterConfiguratorControlBase()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		[BrowsableAttribute(false)]
	    [DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public virtual bool SupportsAutomaticConfigSelection { get { return false; } }

		[BrowsableAttribute(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual IConfigurableFilterObject ConfigurableObjectState
		{
			get
			{
				return Configuration.Clone();
			}
			set
			{
				// Types are compared by full name. A mismatch throws unless the value is the one
				// listed configuration type and the control currently holds the other listed type.
				// The accepted value is then stored through Configuration.
				if (Configuration.GetType().ToString() != value.GetType().ToString()) 
				{
                    if (value.GetType().ToString() != "RentaZo.DocConverters.WorldServerPB.WorldServerPBConverterConfiguration" ||
                        Configuration.GetType().ToString() != "RentaZo.DocConverters.WorldServer.WorldServerConverterConfiguration")
                    {
                        throw new System.Exception("Object and control are not compatibile.");
                    }
				}
				Configuration = ((DocumentConverterConfigurationBase)value).Clone();
			}

		}

        public virtual void AddSampleFiles(string primarySample, string[] additionalSamples, bool configModificationAllowedIfNeeded) { }

        public void AddConfigOption(string key, string value)
        {
            configOptions[key] = value;
            // Reading and reassigning Configuration runs an overriding setter again with the new
            // option already in configOptions; the base property throws here outside the designer.
            Configuration = Configuration;
        }

        /// <summary>
        /// Keyed string options. A repeated key overwrites the earlier value, and GetConfigOption
        /// gives null for a missing key.
        /// </summary>
        protected Dictionary<string, string> configOptions = new Dictionary<string, string>();

        public event EventHandler CascadingChanged;
        protected virtual void OnCascadingChanged(EventArgs e)
        {
            EventHandler handler = CascadingChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private bool isCascadingConfig = false;
        public bool IsCascadingConfig
        {
            get
            {
                return isCascadingConfig;
            }
            // Raises CascadingChanged on every set, even when the value does not change.
            set
            {
                isCascadingConfig = value;
                OnCascadingChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Stays -1 until IndexInChain is set.
        /// </summary>
        protected int indexInChain = -1;

        [BrowsableAttribute(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual DocumentConverterConfigurationBase Configuration
        {
            get
            {
                // In the designer the getter returns null and the setter does nothing, so the base
                // control can be designed; at run time both throw.
                if (DesignHelper.IsDesigning()) return null;
                throw new NotImplementedException("Derived classes must override.");
            }
            set
            {
                if (DesignHelper.IsDesigning()) return;
                throw new NotImplementedException("Derived classes must override.");
            }
        }

        protected FilterConfigResourceInfo resourceInfo;
		[BrowsableAttribute(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual FilterConfigResourceInfo ResourceInfo { get { return resourceInfo; } set { resourceInfo = value; } }

        protected bool resourceInfoChanged;
		[BrowsableAttribute(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ResourceInfoHasChanged { get { return resourceInfoChanged; } }


		/// <summary>
		/// This boolean lets the code be aware if the control has been changed or not. The factory 
		/// listens to this value in order to save the config values on configuration exit.
		/// </summary>
		[BrowsableAttribute(false), DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		public virtual bool HasChanges { get { return changed; } }

		/// <summary>
		/// Mirrors HasChanges unless overridden.
		/// </summary>
		[BrowsableAttribute(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool Dirty { get { return HasChanges; } }

		/// <summary>
		/// Event handling triggered by controls that have changed their values or settings.
		/// </summary>
		[BrowsableAttribute(false), DesignerSerializationVisibility (DesignerSerializationVisibility.Hidden)]
		protected virtual void OnChanged(object sender, EventArgs e)
		{
			// Sets the flag before raising ConfigChanged, so handlers already see HasChanges as
			// true.
			changed=true;
            if (ConfigChanged != null) ConfigChanged();
		}

        public event Action ConfigChanged;
       
        public virtual void OnConfigurationSaved()
        {
            ResetChanged();
        }

		public virtual bool ValidateContent()
		{
			return true;
		}
        /// <summary>
        /// Clears the changed flag after creation, so changes raised while the control was being
        /// set up are forgotten.
        /// </summary>
        public virtual void HandleCreateConfigControlFinished()
        {
            ResetChanged();
        }
        protected void ResetChanged()
        {
            changed = false;
        }
        [BrowsableAttribute(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual int IndexInChain { get { return indexInChain; } set { indexInChain = value; } }

        public string GetConfigOption(string key)
        {
            string configVal;
            if (configOptions.TryGetValue(key, out configVal))
            {
                return configVal;
            }
            else
            {
                return null;
            }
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

        protected bool changed = false;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposes the designer container only on an explicit Dispose, then runs the
			// UserControl cleanup.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
	}
}
