/*
 * An options page that shows three negation list controls side by side. A change in any of them is
 * routed through SubControlChanged to setChanged. On load, each list is stretched to the page
 * height and anchored to the top, bottom and left edges. As a result the lists grow vertically
 * with the page while keeping their designer widths. onInit reports success without loading
 * anything into the lists.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Localizer = RentaZo.Common.Localizer;
using RentaZo.Common;
using RentaZo.Common.Interfaces;
using RentaZo.TranslationEnvironment.Negation;

namespace RentaZo.TranslationEnvironment
{
	[RentaZoLocalized]
	public class NegationControl : RentaZo.Controls.ConfigPageBase2
	{
		public NegationListControl negationListControl1;
		public NegationListControl negationListControl2;
		public NegationListControl negationListControl3;

		private System.ComponentModel.Container components = null;

		public NegationControl()
		{
			InitializeComponent();
			Localizer.ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
			// One handler serves all three lists, so any list edit flags the whole page as
			// changed.
			negationListControl1.ControlChanged += new ControlChangedDelegate(SubControlChanged);
			negationListControl2.ControlChanged += new ControlChangedDelegate(SubControlChanged);
			negationListControl3.ControlChanged += new ControlChangedDelegate(SubControlChanged);
		}

		protected override void OnLoad(EventArgs e)
		{
			// The base load runs before the lists are resized.
			base.OnLoad (e);
			negationListControl1.InitNastyLayout();
			negationListControl2.InitNastyLayout();
			negationListControl3.InitNastyLayout();

			// Each list sits at y = 0, so giving it the page height makes it fill the page
			// vertically.
			negationListControl1.Height = this.Height;
			negationListControl2.Height = this.Height;
			negationListControl3.Height = this.Height;
			// Right is left out of the anchor, so the three 230-pixel-wide columns keep their
			// widths and positions when the page widens.
			negationListControl1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			negationListControl2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			negationListControl3.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NegationControl));
			this.negationListControl3 = new NegationListControl();
			this.negationListControl2 = new NegationListControl();
			this.negationListControl1 = new NegationListControl();
			this.SuspendLayout();
			// 
			// negationListControl3
			// 
			this.negationListControl3.AutoScroll = true;
			this.negationListControl3.Data = ((System.Collections.ArrayList)(resources.GetObject("negationListControl3.Data")));
			this.negationListControl3.Location = new System.Drawing.Point(466, 0);
			this.negationListControl3.Name = "negationListControl3";
			this.negationListControl3.ShowTitle = true;
			this.negationListControl3.Size = new System.Drawing.Size(230, 343);
			this.negationListControl3.TabIndex = 2;
			// 
			// negationListControl2
			// 
			this.negationListControl2.AutoScroll = true;
			this.negationListControl2.Data = ((System.Collections.ArrayList)(resources.GetObject("negationListControl2.Data")));
			this.negationListControl2.Location = new System.Drawing.Point(234, 0);
			this.negationListControl2.Name = "negationListControl2";
			this.negationListControl2.ShowTitle = true;
			this.negationListControl2.Size = new System.Drawing.Size(230, 343);
			this.negationListControl2.TabIndex = 1;
			this.negationListControl2.Load += new System.EventHandler(this.negationListControl2_Load);
			// 
			// negationListControl1
			// 
			this.negationListControl1.AutoScroll = true;
			this.negationListControl1.Data = ((System.Collections.ArrayList)(resources.GetObject("negationListControl1.Data")));
			this.negationListControl1.Location = new System.Drawing.Point(4, 0);
			this.negationListControl1.Name = "negationListControl1";
			this.negationListControl1.ShowTitle = true;
			this.negationListControl1.Size = new System.Drawing.Size(230, 343);
			this.negationListControl1.TabIndex = 0;
			// 
			// NegationControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.negationListControl3);
			this.Controls.Add(this.negationListControl2);
			this.Controls.Add(this.negationListControl1);
			this.Name = "NegationControl";
			this.Size = new System.Drawing.Size(698, 350);
			this.ResumeLayout(false);
		}
		#endregion
		public void SubControlChanged(object sender)
		{
			base.setChanged();
		}
		protected override bool onInit()
		{
			return true;
		}

		/// <summary>
		/// Subscribed to negationListControl2.Load in InitializeComponent; removing this method
		/// means removing that subscription too.
		/// </summary>
		private void negationListControl2_Load(object sender, EventArgs e)
		{
		
		}
	}
}
