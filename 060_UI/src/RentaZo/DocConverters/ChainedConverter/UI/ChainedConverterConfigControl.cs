/*
 * Edits a chained converter configuration, one sub-control per chained converter, with a row of
 * clickable names that switches which sub-control fills the panel below. Setting ViewState
 * rebuilds the sub-controls from the configuration and then rebuilds the name row, which selects
 * the first entry; reading ViewState assembles a new configuration from the sub-controls in chain
 * order. Sub-control changes are forwarded as changes of this control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Utils.Gui.CommonControls;
using RentaZo.Utils.Gui;
using RentaZo.DocConverterFramework.Sdk.UI;

namespace RentaZo.DocConverters.ChainedConverter.UI
{
	[Control(typeof(ChainedConverterConfiguration))]
	[NonLocalized]
	public partial class ChainedConverterConfigControl : ParagraphBasedConfigControlBase
	{
		private readonly Lazy<IDocumentConverterControlFactory> controlFactory;
		/// <summary>
		/// Kept parallel to converterNameLabels: index i of either list refers to the same chained
		/// converter, because both are filled in the same order from the configuration.
		/// </summary>
		private List<IConfigurabelFilterObjectControl> controls;
		private List<LinkLabel> converterNameLabels;

		private readonly Color inactiveConfigPageLinkColor = Color.Gray;
		private readonly Color activeConfigPageLinkColor = Color.RoyalBlue;

		public override void AddSampleFiles(string primarySample, string[] additionalSamples, bool configModificationAllowedIfNeeded)
		{
			// With no chained converters there is no control to receive the samples.
			if (controls.Count == 0)
			{
				return;
			}

			// Only the first converter in the chain gets the sample files.
			controls[0].AddSampleFiles(primarySample, additionalSamples, configModificationAllowedIfNeeded);
		}

		public override ParagraphBasedConverterConfigBase ViewState
		{
			get
			{
				ChainedConverterConfiguration retVal = new ChainedConverterConfiguration();

				foreach (IConfigurabelFilterObjectControl member in controls)
				{
					DocumentConverterConfigurationBase memberConfig = (DocumentConverterConfigurationBase) member.ConfigurableObjectState;
					retVal.AddFilterConfiguration(memberConfig.ConverterName, memberConfig);
				}

				return retVal;
			}
			set
			{
				if (!(value is ChainedConverterConfiguration))
				{
					throw new Exception("This should be a chained config.");
				}

				// Unsubscribes from the previous sub-controls before the list is refilled, so they
				// stop raising changes on this control.
				ForgetControls();
				ChainedConverterConfiguration chainedConfig = (ChainedConverterConfiguration) value;
				List<string> names = new List<string>();
				for (int i = 0; i < chainedConfig.ChaninedConfigCount; i++)
				{
					DocumentConverterConfigurationBase subConfig = chainedConfig.GetFilterConfiguration(i);
					// The display name is a resource lookup keyed by "DocConverters." plus the
					// ToString of the converter created for this sub-configuration.
					names.Add(RentaZoResourceManager.Instance.GetString("DocConverters." + DocumentConverterFactoryProvider.Instance.GetConverterForConfiguration(subConfig, DocumentConverterFactoryProvider.Instance.CreateConverterPool()).ToString()));
					IConfigurabelFilterObjectControl newControl = controlFactory.Value.GetControlForConfiguration(subConfig);
					newControl.IsCascadingConfig = true;
					newControl.ConfigChanged += control_ConfigChanged;
					((Control)newControl).Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
					controls.Add(newControl);
				}
				UpdateControls(names);
				// Rebuilding from a configuration should not count as a user edit.
				this.ResetChanged();
			}
		}

		private void UpdateControls(List<string> configLocaNames)
		{
			ForgetConverterLinks();

			// Fonts are collected before disposal because each label gets its own Font in
			// CreateConverterLinks; a font shared with the panel is skipped so the panel's font
			// stays usable.
			List<Font> oldFonts = new List<Font>();
			foreach (Control oldControl in flpFilterNames.Controls)
			{
				if (!ReferenceEquals(oldControl.Font, flpFilterNames.Font))
				{
					oldFonts.Add(oldControl.Font);
				}
			}
			// The controls are copied to an array and the collection cleared first, so disposal
			// does not iterate a collection that is being changed.
			Control[] oldControls = new Control[flpFilterNames.Controls.Count];
			flpFilterNames.Controls.CopyTo(oldControls, 0);
			flpFilterNames.Controls.Clear();
			foreach (Control oldControl in oldControls)
			{
				oldControl.Dispose();
			}
			foreach (Font oldFont in oldFonts)
			{
				oldFont.Dispose();
			}
			this.CreateConverterLinks(configLocaNames);

			if (converterNameLabels.Count > 0)
			{
                // Selects the first converter so the panel is never left empty when the chain has
                // entries; EventArgs is unused, so null is passed.
                link_LinkClicked(converterNameLabels[0], null);
			}
		}

		private void CreateConverterLinks(List<string> configLocaNames)
		{
            for (int i = 0; i < configLocaNames.Count; i++)
			{
				string configName = configLocaNames[i];
                LinkLabelEx newLinkLabel = new LinkLabelEx();
				newLinkLabel.AutoSize = true;
				newLinkLabel.Font = new Font("Verdana", 8.25F);
				newLinkLabel.LinkBehavior = LinkBehavior.NeverUnderline;
				newLinkLabel.LinkColor = this.inactiveConfigPageLinkColor;
				newLinkLabel.TextAlign = ContentAlignment.MiddleLeft;
				newLinkLabel.Text = configName;
				newLinkLabel.Click += this.link_LinkClicked;
				flpFilterNames.Controls.Add(newLinkLabel);
                converterNameLabels.Add(newLinkLabel);

                // Separators go only between names: three converters give link, ">", link, ">",
                // link, five controls in all.
                if (i != configLocaNames.Count - 1)
				{
                    Label label = new Label();
                    label.Text = ">";
                    label.AutoSize = true;
                    label.Font = new Font("Verdana", 8.25F);
                    label.TextAlign = ContentAlignment.MiddleLeft;
                    flpFilterNames.Controls.Add(label);
				}
			}
		}

		private void ForgetConverterLinks()
		{
			foreach (LinkLabel converterNameLabel in this.converterNameLabels)
			{
				converterNameLabel.LinkClicked -= link_LinkClicked;
			}
			this.converterNameLabels.Clear();
		}

		private void link_LinkClicked(object sender, EventArgs e)
		{
			// The label's position gives the matching index into controls, since both lists share
			// ordering.
			int selectedConverterIndex = converterNameLabels.IndexOf((LinkLabel)sender);
			// The previous sub-control is only removed, not disposed, because it stays in controls
			// for later selection and for ViewState.
			this.pActConfigPanel.Controls.Clear();
			((Control)controls[selectedConverterIndex]).Width = pActConfigPanel.Width;
			((Control)controls[selectedConverterIndex]).Height = pActConfigPanel.Height;
			this.pActConfigPanel.Controls.Add((Control)controls[selectedConverterIndex]);

			foreach (LinkLabel label in converterNameLabels)
			{
				label.LinkColor = this.inactiveConfigPageLinkColor;
			}
			converterNameLabels[selectedConverterIndex].LinkColor = this.activeConfigPageLinkColor;
		}

		private void ForgetControls()
		{
			foreach (IConfigurabelFilterObjectControl control in this.controls)
			{
				control.ConfigChanged -= control_ConfigChanged;
			}
			this.controls.Clear();
		}

		private void control_ConfigChanged()
		{
			// Any edit in a chained sub-control marks the whole chained configuration as changed.
			this.OnChanged(null, null);
		}
    }
}
