namespace RentaZo.Controls.ResFx
{
	using RentaZo.Controls;
	using RentaZo.CommonControls;
	using RentaZo.Utils.Gui;

	/// <summary>
	/// Empty link command control; the designer-generated container is its only state.
	/// </summary>
	[NonLocalized]
	public class ResourceCommandControl : LinkCommandControl
	{
		private System.ComponentModel.IContainer components;

		public ResourceCommandControl() : base(true)
		{
			InitializeComponent();
		}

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
		///  Required method for Designer support - do not modify 
		///  the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
