using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterFramework
{
	public class EmptyConverterConfiguratorControl : RentaZo.DocConverterFramework.Sdk.UI.ConverterConfiguratorControlBase
	{	
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public EmptyConverterConfiguratorControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Only stores the configuration; nothing on this control is bound to it or checks it.
		/// </summary>
		public override DocumentConverterConfigurationBase Configuration
		{
			get;set;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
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
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = AutoScaleMode.Font;
		}
		#endregion
	}

}
