using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverterConfiguration
{
	/// <summary>
	/// The filter chain line above a filter configuration editor: the filters of the configuration shown (for a chained
	/// configuration each filter of the chain, in order) and, where the dialog allows it, a link that removes the last
	/// filter of the chain. Written from its callers (DocConverterConfigForm, FilterConfigEditForm); no part holds it.
	/// </summary>
	public class CascadeFilterControl : UserControl
	{
		public delegate void ChangeConfigDelegate(IConfigurableFilterObject config);

		/// <summary>Raised with the configuration the dialog should show instead (the chain without its last filter).</summary>
		public event ChangeConfigDelegate ChangeConfig;

		private readonly Label lblChain = new Label { Name = "lblChain", AutoSize = false, AutoEllipsis = true, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
		private readonly LinkLabel llRemoveLast = new LinkLabel { Name = "llRemoveLast", Text = "Remove last filter", AutoSize = true, Dock = DockStyle.Right, Visible = false };
		private IConfigurableFilterObject config;

		public CascadeFilterControl()
		{
			Controls.Add(lblChain);
			Controls.Add(llRemoveLast);
			llRemoveLast.LinkClicked += llRemoveLast_LinkClicked;
			ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
		}

		/// <summary>The dialog hosting the control: whether chained filters may be removed.</summary>
		public IFilterConfigForm FilterConfigForm { get; set; }

		/// <summary>Shows the filter chain of the configuration the dialog now shows (null: none).</summary>
		public void ConfigChanged(IConfigurableFilterObject config)
		{
			this.config = config;
			var chained = config as IChainedConfig;
			if (chained != null)
				lblChain.Text = string.Join(" > ", chained.GetFilterConfigNames());
			else if (config is DocumentConverterConfigurationBase)
				lblChain.Text = ConfigWrapper.GetFilterNameFromCachedList(((DocumentConverterConfigurationBase)config).ConverterName);
			else
				lblChain.Text = string.Empty;
			llRemoveLast.Visible = chained != null && chained.ChaninedConfigCount > 1 && FilterConfigForm != null && FilterConfigForm.ChainedConfigRemovalEnabled;
		}

		private void llRemoveLast_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			var shortened = (config as DocumentConverterConfigurationBase)?.Clone();
			if (!(shortened is IChainedConfig))
				return;
			((IChainedConfig)shortened).RemoveLastFilterConfiguration();
			ChangeConfig?.Invoke(shortened);
		}
	}
}
