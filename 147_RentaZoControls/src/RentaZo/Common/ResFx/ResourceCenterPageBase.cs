/*
 * A base command-control page that holds a server URL and a target language code and exposes empty
 * virtual hooks for derived pages to override. Any non-null ServerURL assignment stores the value
 * and calls OnServerUrlChanged, even when it is unchanged, while CurrentTargetLanguageCode calls
 * OnCurrentTargetLanguageChanged only when the value differs.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Controls;
using Microsoft.Win32;
using RentaZo.CommonControls;
using RentaZo.ApplicationFramework.Docking;
using RentaZo.Utils.Gui;

namespace RentaZo.Common.ResFx
{
	[NonLocalized]
	[DesignerCategory("UserControl")]
	public class ResourceCenterPageBase : CommandControl
	{
		/// <summary>
		/// Created in InitializeComponent and disposed in Dispose.
		/// </summary>
		private IContainer components;

		public ResourceCenterPageBase()
		{
			InitializeComponent();
		}

		private string serverURL;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string ServerURL
		{
			get
			{
				return serverURL;
			}
			set
			{
				// A null assignment keeps the previous URL and calls no hook.
				if (value == null) return;
				serverURL = value;
				OnServerUrlChanged();
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsLocalClientInURL
		{
			get
			{
				// Computed from the stored URL on every read, so it follows each ServerURL change.
				return Defines.IsMyComputerUrl(serverURL);
			}
		}

		protected string currentTargetLanguageCode;
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string CurrentTargetLanguageCode
		{
			get
			{
				return currentTargetLanguageCode;
			}
			set
			{
				// Assigning the current code again is a no-op.
				if (value == currentTargetLanguageCode) return;
				currentTargetLanguageCode = value;
				OnCurrentTargetLanguageChanged();
			}
		}

		public virtual void OnInvalidServerSelected()
		{

		}

		public virtual void OnServerUrlChanging()
		{

		}

		protected virtual void OnServerUrlChanged()
		{
		}

		protected virtual void OnCurrentTargetLanguageChanged()
		{
		}

		public virtual void OnActivated()
		{
		}

		public virtual void OnDeactivated()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
	}
}
