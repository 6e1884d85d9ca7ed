using System.ComponentModel;
using System.Resources;

using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.TranslationMemory;
using RentaZo.TranslationMemory.Common;
using RentaZo.TMEngineWrapper;

namespace RentaZo.TranslationMemory
{
	[RentaZoLocalized()]
	public class TMGlbSettingsControl : RentaZo.TranslationMemory.TMSettingsControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public TMGlbSettingsControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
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
			// 
			// TMGlbSettingsControl
			// 
			this.Name = "TMGlbSettingsControl";

		}
		#endregion

        /// <summary>
        /// Loads the stored settings, falling back to defaults when nothing can be loaded, so
        /// TMSettings is never left null.
        /// </summary>
        protected override bool onInit()
        {
            TMSettings settings = ConfigManager.LoadObjectFromXMLFile("TMSettings", typeof(TMSettings)) as TMSettings;

            if (settings == null)
                settings = TMSettings.CreateNewWithDefaults();

            this.TMSettings = settings;
            return true;
        }

        /// <summary>
        /// The base apply runs first so the saved file holds the values it has taken from the
        /// controls.
        /// </summary>
        protected override bool onApply()
        {
            base.onApply();

            ConfigManager.SaveObjectToXMLFile("TMSettings", this.TMSettings);
            return true;
        }

    }
}
