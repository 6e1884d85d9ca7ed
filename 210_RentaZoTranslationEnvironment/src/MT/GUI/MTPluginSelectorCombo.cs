/*
 * A Windows Forms drop-down for picking one machine-translation plugin, tracked by plugin id.
 * AddPlugin and RemovePlugin keep a private plugin list and mirror it as MTComboItem entries.
 * Placeholder items without an id stand for no service, off and, when AdaptiveOnly is set, no
 * adaptive service. A user's pick flows from SelectedIndexChanged into the SelectedPluginId
 * setter, which raises SelectedPluginIdChanged. When the setter moves the visible selection
 * itself, it detaches that handler so it is not entered again.
 */
using RentaZo.Common;
using RentaZo.TranslationEnvironment.MT.DTO;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace RentaZo.TranslationEnvironment.MT.GUI
{
	public class MTPluginSelectorCombo : ComboBox
	{
		private string? noMTServiceText;
		private MTComboItem? noMTServiceItem;
		private string? offText;
		private MTComboItem? offItem;

		private string? noAdaptiveMTServiceText;
		private MTComboItem? noAdaptiveMTServiceItem;

		private IContainer components = null;

		private string? selectedPluginId;
		private List<SimplePluginData> plugins = new();

		/// <summary>
		/// Yields null while no id is selected, because Equals(null) is false for every plugin; ids
		/// are unique because AddPlugin rejects duplicates.
		/// </summary>
		public SimplePluginData? SelectedPlugin => plugins.SingleOrDefault(p => p.PluginId.Equals(SelectedPluginId));

		public string? SelectedPluginId
		{
			get { return selectedPluginId; }
			set
			{
				// Null comes from choosing an id-less placeholder or from Clear, and the event
				// fires even if the id was already null.
				if (value == null)
				{
					selectedPluginId = null;
					SelectedPluginIdChanged?.Invoke(this, null);

                    SelectedIndexChanged -= MTPluginSelectorCombo_SelectedIndexChanged;
                    SelectedItem = offItem;
                    SelectedIndexChanged += MTPluginSelectorCombo_SelectedIndexChanged;

                    return;
				}

				// Unknown ids are ignored silently: the old selection stays and no event fires.
				if (plugins.Any(p => p.PluginId.Equals(value)) == false)
					return;

				selectedPluginId = value;
				SelectedPluginIdChanged?.Invoke(this, null);

				MTComboItem? item = Items.Cast<MTComboItem>().SingleOrDefault(ci => ci.PluginId?.Equals(selectedPluginId) ?? false);
				// The item can be missing when AdaptiveOnly kept the plugin out of the list; the
				// id is then stored and announced, but the visible selection does not change.
				if (item == null)
					return;

				SelectedIndexChanged -= MTPluginSelectorCombo_SelectedIndexChanged;
				SelectedItem = item;
				SelectedIndexChanged += MTPluginSelectorCombo_SelectedIndexChanged;
			}
		}

		public event EventHandler? SelectedPluginIdChanged;

		public bool AdaptiveOnly { get; set; }

		public MTPluginSelectorCombo()
		{
			InitializeComponent();

			DropDownStyle = ComboBoxStyle.DropDownList;

			// At design time the resource strings and placeholder items stay null.
			if (Bridarix.Utils.DesignHelper.IsDesigning())
				return;

			noMTServiceText = RentaZoResourceManager.Instance.GetString("MTPluginSelectorCombo.NoMTService");
			noMTServiceItem = new MTComboItem(noMTServiceText, null);

			offText = RentaZoResourceManager.Instance.GetString("MTPluginSelectorCombo.Off");
			offItem = new MTComboItem(offText, null);

			noAdaptiveMTServiceText = RentaZoResourceManager.Instance.GetString("MTPluginSelectorCombo.NoAdaptiveMTService");
			noAdaptiveMTServiceItem = new MTComboItem(noAdaptiveMTServiceText, null);

			SelectedIndexChanged += MTPluginSelectorCombo_SelectedIndexChanged;

			Items.Add(noMTServiceItem);
			// Setting the index fires the handler, which sets the id to null.
			SelectedIndex = 0;

			Disposed += (s, e) =>
			{
				SelectedIndexChanged -= MTPluginSelectorCombo_SelectedIndexChanged;
			};
		}

		private void MTPluginSelectorCombo_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Ignores a change to no selection, where SelectedItem is null.
			if (SelectedItem is not MTComboItem mtItem)
				return;
			SelectedPluginId = mtItem.PluginId;
		}

		public void Clear()
		{
			plugins.Clear();
			Items.Clear();
			// Every placeholder is gone after this, and none returns until AddPlugin or
			// RemovePlugin adds one.
			SelectedPluginId = null;
		}

		public void AddPlugin(SimplePluginData plugin, bool setIfThereIsNoneSelected = true)
		{
			if (plugins.Any(ci => ci.PluginId?.Equals(plugin.PluginId) ?? false))
				return;

			plugins.Add(plugin);
			Items.Remove(noMTServiceItem);

			// In AdaptiveOnly mode a plugin that cannot store translations is recorded but gets no
			// item; if the list is empty, the no-adaptive placeholder is shown instead.
			if(plugin.SupportsStoringTranslation == false && AdaptiveOnly)
			{ 
				if(Items.Count == 0)
				{
					if (isAdaptiveItemAdded() == false)
						Items.Add(noAdaptiveMTServiceItem);

					SelectedItem = noAdaptiveMTServiceItem;
				}
				return;
			}
			Items.Remove(noAdaptiveMTServiceItem);

			// The off item is added before the first plugin item, so it sits above the plugins.
			if (isOffItemAdded() == false)
				Items.Add(offItem);

			MTComboItem item = new MTComboItem(plugin.FriendlyName, plugin.PluginId);
			Items.Add(item);

			// Example: adding A and then B with the default argument selects A, and B leaves it
			// alone; passing false selects off instead.
			if (SelectedPluginId == null)
			{
				if (setIfThereIsNoneSelected)
					SelectedItem = item;
				else
					SelectedItem = offItem;
			}
		}

		private bool isOffItemAdded()
		{
			// Matches by display text, so a plugin whose friendly name equals the off text also
			// counts.
			return Items.Cast<MTComboItem>().Any(i => i.FriendlyName.Equals(offText));
		}

		private bool isAdaptiveItemAdded()
		{
			return Items.Cast<MTComboItem>().Any(i => i.FriendlyName.Equals(noAdaptiveMTServiceText));
		}

		private bool isAdaptivePluginAdded()
		{
			return plugins.Any(p => p.SupportsStoringTranslation);
		}

		public void RemovePlugin(string pluginId)
		{
			SimplePluginData plugin = plugins.SingleOrDefault(p => p.PluginId.Equals(pluginId));
			if (plugin == null)
				return;

			plugins.Remove(plugin);

			MTComboItem? itemToRemove = Items.Cast<MTComboItem>().SingleOrDefault(ci => ci.PluginId?.Equals(pluginId) ?? false);
			if(itemToRemove != null)
				Items.Remove(itemToRemove);

			// Off stays only while some eligible plugin has an item.
			if (actualPlugins().Count() == 0)
				Items.Remove(offItem);

			if (AdaptiveOnly)
			{
				if (actualPlugins().Count() == 0)
				{
					// Both counts being zero means no plugins at all remain; otherwise only
					// plugins that cannot store translations remain.
					if(plugins.Count == actualPlugins().Count())
					{
						Items.Add(noMTServiceItem);
						Items.Remove(noAdaptiveMTServiceItem);
						SelectedItem = noMTServiceItem;
					}
					else
					{ 
						if (isAdaptiveItemAdded() == false)
							Items.Add(noAdaptiveMTServiceItem);

						SelectedItem = noAdaptiveMTServiceItem;
					}
				}
			}
			else
			{ 
				if (plugins.Count == 0)
				{
					Items.Add(noMTServiceItem);
					SelectedItem = noMTServiceItem;
				}
			}

			// If the removed plugin was selected, the selection falls back, and the handler then
			// sets the id to null.
			if (itemToRemove?.PluginId.Equals(SelectedPluginId) == true)
			{
				if (isOffItemAdded())
                    SelectedItem = offItem;
                else
					selectCorrectNoServiceItem();
            }
		}

		private void selectCorrectNoServiceItem()
		{
			if (AdaptiveOnly)
				SelectedItem = noAdaptiveMTServiceItem;
			else
				SelectedItem = noMTServiceItem;
        }

		private IEnumerable<SimplePluginData> actualPlugins()
		{
			// Eligible plugins: in AdaptiveOnly mode only those that support storing translations.
			if (AdaptiveOnly)
				return plugins.Where(p => p.SupportsStoringTranslation);

            return plugins;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			SuspendLayout();

			Name = "MTPluginSelectorCombo";
			Size = new System.Drawing.Size(159, 146);

			ResumeLayout(false);
		}
	}

	/// <summary>
	/// A null PluginId marks a placeholder, and ToString supplies the text the combo box displays.
	/// </summary>
	public class MTComboItem
	{
		public string FriendlyName { get; set; }
		public string? PluginId { get; set; }

		public MTComboItem(string friendlyName, string? pluginId = null)
		{
			FriendlyName = friendlyName;
			PluginId = pluginId;
		}

		public override string ToString()
		{
			return FriendlyName;
		}
	}
}
