/*
 * Edits a composite converter configuration by showing one child editor at a time in a panel:
 * either the top-level element's editor or the editor of an embedded element picked from a combo
 * box. Setting ViewState clones the given configuration, fills the combo box with localized file
 * types sorted by name, and then shows the top-level editor. Every switch first writes the
 * displayed editor's state into the element last shown, then unsubscribes, disposes and replaces
 * that editor. Reading ViewState performs the same save and returns a clone. Change notifications
 * from child editors are forwarded through OnChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.UI;
using RentaZo.Utils.Gui.CommonControls;
using RentaZo.DocConverters.CompositeConverter;

namespace RentaZo.DocConverters.CompositeConverter.UI
{
	[Control(typeof(CompositeConfiguration))]
	[SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Base will Dispose all controls.")]
	[SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Base will Dispose all controls.")]
	public class CompositeConfigurationControl : ParagraphBasedConfigControlBase
	{
		/// <summary>
		/// Created on the first switch of editors, not in the constructor.
		/// </summary>
		private readonly Lazy<IDocumentConverterControlFactory> controlFactory;
		/// <summary>
		/// Working copy owned by this control; edits are saved into its elements, and callers only
		/// receive clones of it.
		/// </summary>
		private CompositeConfiguration currentlyEditedConfig;
		/// <summary>
		/// Root element of the working copy; its ImportedObjects feed the combo box.
		/// </summary>
		private CompositeElement firstComposite;
		/// <summary>
		/// Element whose editor is in the panel; saves go to it, and an equal comparison skips
		/// rebuilding that editor.
		/// </summary>
		private CompositeElement lastVisualizedComposite;

		[SuppressMessage("Microsoft.Maintainability", "CA1507:UseNamedArgumentsWhenCallingMethodsThatDontUseParamsArgument", Justification = "Designer file.")]
		public CompositeConfigurationControl()
		{
			controlFactory = new Lazy<IDocumentConverterControlFactory>(() =>
				new DocumentConverterControlFactoryWrapper());
			InitializeComponent();
		}

		/// <summary>
		/// Gets or sets the view state.
		/// </summary>
		public override ParagraphBasedConverterConfigBase ViewState
		{
			get
			{
				// Saving first puts edits still held by the displayed editor into the working copy
				// before it is cloned.
				SaveCurrentlyDisplayedConfig();
				return (CompositeConfiguration)currentlyEditedConfig.Clone();
			}

			set
			{
				var converterConfig = value as CompositeConfiguration;
				if (converterConfig == null)
				{
					// Thrown for null and for any configuration that is not a
					// CompositeConfiguration.
					throw new ArgumentException();
				}
				currentlyEditedConfig = (CompositeConfiguration)converterConfig.Clone();
				firstComposite = currentlyEditedConfig.FirstCompositeElement;
				// Selecting the first combo item here can show that embedded element's editor, so
				// the next call then saves it and switches to the top level.
				UpdateConfigListView();
				lTopLevelConfig_LinkClicked(null, null);
			}
		}

		/// <summary>
		/// Combo box item: it displays and sorts by the localized file name and keeps the converter
		/// name to find its element again.
		/// </summary>
		private class LocalizedFileType : IComparable
		{
			public string ConverterName;
			public string LocalizedFileName;

			public override string ToString()
			{
				return LocalizedFileName;
			}

			public int CompareTo(object obj)
			{
				// Compares the display texts with culture-sensitive string ordering.
				return ToString().CompareTo(obj.ToString());
			}
		}

		private void UpdateConfigListView()
		{
			ClearConfigPanel();
			cbEmbeddedObjects.Items.Clear();
			var localized = new LocalizedConverter(DocumentConverterFactoryProvider.Instance.GetConverterByFilterName(firstComposite.ConverterName, null));
			lTopLevelConfig.Text = localized.LocalizedName;

			var embeddedFileTypes = new List<LocalizedFileType>();
			foreach (var compositeConf in firstComposite.ImportedObjects)
			{
				localized = new LocalizedConverter(DocumentConverterFactoryProvider.Instance.GetConverterByFilterName(compositeConf.ConverterName, null));
				embeddedFileTypes.Add(new LocalizedFileType { ConverterName = compositeConf.ConverterName, LocalizedFileName = localized.LocalizedFileType });
			}
			embeddedFileTypes.Sort();
			cbEmbeddedObjects.Items.AddRange(embeddedFileTypes.ToArray());

			if (cbEmbeddedObjects.Items.Count > 0)
			{
				// Moving the selection from -1 to 0 raises SelectedIndexChanged, which shows that
				// element's editor.
				cbEmbeddedObjects.SelectedIndex = 0;
			}
		}

		private void ConfigurationChanged(object sender, EventArgs e)
		{
			this.OnChanged(sender, e);
		}
		private void lTopLevelConfig_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			ChangeToTopLevelControl();
		}

		private void ChangeToTopLevelControl()
		{
			// Rebuilding the same element's editor would only save it and recreate it, so the call
			// returns early.
			if (lastVisualizedComposite == firstComposite)
			{
				return;
			}
			// Saving must come before clearing, because it reads the editor at panel index 0.
			SaveCurrentlyDisplayedConfig();
			ClearConfigPanel();

			var newConfigControl = controlFactory.Value.GetControlForConfiguration(firstComposite.Configuration);
			newConfigControl.ConfigChanged += this.newConfigControl_ConfigChanged;
			pActConfigControl.Controls.Add(newConfigControl as UserControl);
			(newConfigControl as UserControl).Dock = DockStyle.Fill;
			lastVisualizedComposite = firstComposite;
		}

		private void ClearConfigPanel()
		{
			// Unsubscribing stops removed editors from raising OnChanged.
			foreach (var control in pActConfigControl.Controls)
			{
				if (control is IConfigurabelFilterObjectControl)
				{
					(control as IConfigurabelFilterObjectControl).ConfigChanged -= this.newConfigControl_ConfigChanged;
				}
			}
			// The list is copied because Clear empties the collection, and Clear does not dispose
			// the controls itself.
			var removedControls = pActConfigControl.Controls.Cast<Control>().ToList();
			pActConfigControl.Controls.Clear();
			removedControls.ForEach(c => c.Dispose());
		}

		private void newConfigControl_ConfigChanged()
		{
			this.OnChanged(null, null);
		}

		private void ChangeToSelectedSecondLevelControl()
		{
			if (cbEmbeddedObjects.Items.Count == 0)
			{
				return;
			}
			// Matching is by converter name, so with duplicate names the first element in
			// ImportedObjects wins.
			string converterName = ((LocalizedFileType)cbEmbeddedObjects.SelectedItem).ConverterName;
			CompositeElement selectedComposite = null;
			foreach (var compositeElement in firstComposite.ImportedObjects)
			{
				if (compositeElement.ConverterName == converterName)
				{
					selectedComposite = compositeElement;
					break;
				}
			}
			if (selectedComposite == null)
			{
				// Reached when no imported element carries the selected item's converter name.
				throw new Exception("There should be a selection.");
			}
			// Re-selecting the element already shown keeps its editor and its unsaved edits.
			if (lastVisualizedComposite == selectedComposite)
			{
				return;
			}
			SaveCurrentlyDisplayedConfig();
			ClearConfigPanel();

			IConfigurabelFilterObjectControl newConfigControl = controlFactory.Value.GetControlForConfiguration(selectedComposite.Configuration);
			newConfigControl.ConfigChanged += this.newConfigControl_ConfigChanged;
			pActConfigControl.Controls.Add(newConfigControl as UserControl);
			(newConfigControl as UserControl).Dock = DockStyle.Fill;
			lastVisualizedComposite = selectedComposite;
		}


		private void SaveCurrentlyDisplayedConfig()
		{
			if (pActConfigControl.Controls.Count == 0)
			{
				return;
			}
			// The panel holds at most the one editor added by a switch, and
			// lastVisualizedComposite is set whenever it holds one.
			var currentlyDisplayed = (IConfigurabelFilterObjectControl)pActConfigControl.Controls[0];
			lastVisualizedComposite.UpdateConfiguration(currentlyDisplayed.ConfigurableObjectState as DocumentConverterConfigurationBase);
			return;
		}

		private void lSecondLevelConfig_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Clicking the label shows the editor of the selected embedded element again after the
			// top level has been shown.
			ChangeToSelectedSecondLevelControl();
		}

		private void cbEmbeddedObjects_SelectedIndexChanged(object sender, EventArgs e)
		{
			ChangeToSelectedSecondLevelControl();
		}

		#region Component Designer generated code
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel pActConfigControl;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lTopLevelConfig;
		private RentaZo.Utils.Gui.CommonControls.LinkLabelEx lSecondLevelConfig;
		private System.Windows.Forms.ComboBox cbEmbeddedObjects;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// InitializeComponent never assigns components, so only the base disposal runs.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.pActConfigControl = new System.Windows.Forms.Panel();
			this.lTopLevelConfig = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.lSecondLevelConfig = new RentaZo.Utils.Gui.CommonControls.LinkLabelEx();
			this.cbEmbeddedObjects = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// pActConfigControl
			// 
			this.pActConfigControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.pActConfigControl.Location = new System.Drawing.Point(0, 40);
			this.pActConfigControl.Margin = new System.Windows.Forms.Padding(0);
			this.pActConfigControl.Name = "pActConfigControl";
			this.pActConfigControl.Size = new System.Drawing.Size(504, 574);
			this.pActConfigControl.TabIndex = 3;
			// 
			// lTopLevelConfig
			// 
			this.lTopLevelConfig.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.lTopLevelConfig.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lTopLevelConfig.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lTopLevelConfig.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lTopLevelConfig.Location = new System.Drawing.Point(0, 0);
			this.lTopLevelConfig.Margin = new System.Windows.Forms.Padding(0);
			this.lTopLevelConfig.Name = "lTopLevelConfig";
			this.lTopLevelConfig.Size = new System.Drawing.Size(504, 20);
			this.lTopLevelConfig.TabIndex = 0;
			this.lTopLevelConfig.TabStop = true;
			this.lTopLevelConfig.Text = "Top level filter name, no need to localize, set from code.";
			this.lTopLevelConfig.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lTopLevelConfig_LinkClicked);
			// 
			// lSecondLevelConfig
			// 
			this.lSecondLevelConfig.Font = new System.Drawing.Font("Verdana", 8.25F);
			this.lSecondLevelConfig.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lSecondLevelConfig.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
			this.lSecondLevelConfig.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(192)))));
			this.lSecondLevelConfig.Location = new System.Drawing.Point(0, 20);
			this.lSecondLevelConfig.Margin = new System.Windows.Forms.Padding(0);
			this.lSecondLevelConfig.Name = "lSecondLevelConfig";
			this.lSecondLevelConfig.Size = new System.Drawing.Size(168, 20);
			this.lSecondLevelConfig.TabIndex = 1;
			this.lSecondLevelConfig.TabStop = true;
			this.lSecondLevelConfig.Text = "Embedded objects:";
			this.lSecondLevelConfig.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lSecondLevelConfig_LinkClicked);
			// 
			// cbEmbeddedObjects
			// 
			this.cbEmbeddedObjects.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.cbEmbeddedObjects.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbEmbeddedObjects.FormattingEnabled = true;
			this.cbEmbeddedObjects.Location = new System.Drawing.Point(168, 17);
			this.cbEmbeddedObjects.Margin = new System.Windows.Forms.Padding(0);
			this.cbEmbeddedObjects.Name = "cbEmbeddedObjects";
			this.cbEmbeddedObjects.Size = new System.Drawing.Size(336, 21);
			this.cbEmbeddedObjects.TabIndex = 2;
			this.cbEmbeddedObjects.SelectedIndexChanged += new System.EventHandler(this.cbEmbeddedObjects_SelectedIndexChanged);
			// 
			// CompositeConfigurationControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.cbEmbeddedObjects);
			this.Controls.Add(this.lSecondLevelConfig);
			this.Controls.Add(this.pActConfigControl);
			this.Controls.Add(this.lTopLevelConfig);
			this.Name = "CompositeConfigurationControl";
			this.Size = new System.Drawing.Size(504, 614);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
