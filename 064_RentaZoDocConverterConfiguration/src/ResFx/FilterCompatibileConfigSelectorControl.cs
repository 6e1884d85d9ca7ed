/*
 * Shows one row pairing a converter's localized file-type label with a drop-down of configurations
 * it can use. The list always starts with a "don't import" entry, then a default entry for
 * embedded documents, then the configurations passed in. SelectedConfiguration returns null for
 * the first entry and otherwise the chosen pairing's configuration data.
 */
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.Utils.Gui;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace RentaZo.DocConverterConfiguration.ResFx
{
	[NonLocalized]
	public class FilterCompatibileConfigSelectorControl : UserControl
	{
		private IContainer components;
		private ComboBox cbConfiguration;
		private Label lbFilterName;

		public FilterCompatibileConfigSelectorControl()
		{
			InitializeComponent();
		}

		internal FilterCompatibileConfigSelectorControl(LocalizedConverter converter, List<ResourceFilterPairing> availableFilters) : this()
		{
			ConverterName = converter.Converter.FilterName;
			lbFilterName.Text = converter.LocalizedFileType + ":";
			cbConfiguration.Items.Add("[" + RentaZoResourceManager.Instance.GetString("CompositeConfiguration.DontImport") + "]");
			// The default entry is inserted into the caller's own list, so that list grows by one.
			// Example: with two filters passed in, the combo holds four items: "don't import" at
			// 0, the default at 1, and the two filters at 2 and 3.
			availableFilters.Insert(0, new ResourceFilterPairing(converter.Converter.GetDefaultConfigurationForEmbeddedDocs(),
																		 "[" + RentaZoResourceManager.Instance.GetString("ImportConfigRepository.Default") + "]"));
			cbConfiguration.Items.AddRange(availableFilters.ToArray());
			cbConfiguration.SelectedIndex = 0;
		}

		internal string ConverterName { get; private set; }

		internal DocumentConverterConfigurationBase SelectedConfiguration
		{
			get
			{
				// Index 0 is the plain "don't import" string, and the constructor selects it
				// first, so the result is null until the user picks another entry.
				if (cbConfiguration.SelectedIndex == 0)
					return null;
				return (cbConfiguration.SelectedItem as ResourceFilterPairing).ConfigData;
			}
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
			this.cbConfiguration = new ComboBox();
			this.lbFilterName = new Label();
			this.SuspendLayout();
			// 
			// cbConfiguration
			// 
			this.cbConfiguration.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.cbConfiguration.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cbConfiguration.FormattingEnabled = true;
			this.cbConfiguration.Location = new Point(299, 6);
			this.cbConfiguration.Name = "cbConfiguration";
			this.cbConfiguration.Size = new Size(265, 21);
			this.cbConfiguration.TabIndex = 1;
			// 
			// lbFilterName
			// 
			this.lbFilterName.Location = new Point(3, 9);
			this.lbFilterName.Name = "lbFilterName";
			this.lbFilterName.Size = new Size(290, 23);
			this.lbFilterName.TabIndex = 0;
			this.lbFilterName.Text = "label1";
			// 
			// FilterCompatibileConfigSelectorControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.lbFilterName);
			this.Controls.Add(this.cbConfiguration);
			this.Name = "FilterCompatibileConfigSelectorControl";
			this.Size = new Size(567, 35);
			this.ResumeLayout(false);
		}
	}
}
