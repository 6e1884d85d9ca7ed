using Bridarix.Utils;
using RentaZo.Controls.ResFx;
using RentaZo.Common.ResFx;

namespace RentaZo.Controls.FontSubstitution
{
	/// <summary>
	/// Resource control for font substitution resources.
	/// </summary>
	[System.ComponentModel.DesignerCategory("UserControl")]
	public class FontSubstitutionResourceControl : BasicResourceControl
	{
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Constructs a resource control in "Global" display mode.
		/// </summary>
		public FontSubstitutionResourceControl() : this(RentaZo.Controls.ResFx.ResourceControlDisplayMode.Global)
		{
			if (!DesignHelper.IsDesigning())
			{
				ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			}
		}


		/// <summary>
		/// Constructs a resource control in the specified display mode.
		/// </summary>
		public FontSubstitutionResourceControl(ResourceControlDisplayMode displayMode)
			: base("FontSubstitution")
        {
            // Texts are applied only after InitializeComponent, so the component container and
            // scaling mode exist before localization runs.
            InitializeComponent();

			if (!DesignHelper.IsDesigning())
			{
				ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			}

			// Must set up the default types before SetDisplayMode is called.
			SetDisplayMode(displayMode);

			// Set our preferred guid to the static one that sits at application
			// level, so Resource Manager UI state will be shared across all files where
			// resource control instances are present.
			myPreferredGuid = globalPreferredGuid;
        }

        /// <summary>
        /// Opens the editor for the selected resource; resourceData must be font substitution data
        /// or the cast throws InvalidCastException, while a null passes through unchanged.
        /// </summary>
        protected override RentaZo.Controls.ResFx.IResourceEditForm CreateEditForm(RentaZo.Common.ResFx.ResourceInfo info, object resourceData, RentaZo.Controls.ResFx.ResourceEditSaveDelegate handleEdit)
		{
            return new FontSubstitutionEditForm(info, (RentaZo.DocConverterFramework.Sdk.FontSubstitution.FontSubstitutionData)resourceData, handleEdit);
		}


		protected override void AddResourceToProject(ResourceInfoGui resourceInfoGui)
		{
			// A project may hold only one font substitution resource, so adding uses the
			// single-selection path.
			AddResourceToProjectWhenOnlyOneSelectionIsAllowed(resourceInfoGui);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, never from a finalizer;
			// base.Dispose always runs.
			if( disposing )
			{
				if (components != null)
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
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion

        /// <summary>
        /// An arbitrary Guid, common for all instances in the application.
        /// </summary>
        protected static System.Guid globalPreferredGuid = System.Guid.NewGuid();
    }
}
