using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common.Data;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;

namespace RentaZo.TEX.Stopwords
{
	/// <summary>
	/// Written from NewTermExtractionSessionForm's calls (in no part): picks the stop-word list of a term
	/// extraction session among the local, pinned and (when a server is selected) the server's stop-word
	/// lists of the session's source language, through the program's resource listing.
	/// </summary>
	public class StopwordsSelectEditControl : UserControl
	{
		private const string ResourceTypeName = "Stopwords";

		private readonly ComboBox cbStopwords;
		private readonly ResourceListStatusDisplayControl statusControl;
		private readonly SortableBindingList<ResourceInfoGui> resources = new SortableBindingList<ResourceInfoGui>();
		private ResourceListController lister;
		private SimpleResourceRef selectedResource;

		public StopwordsSelectEditControl()
		{
			cbStopwords = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
			statusControl = new ResourceListStatusDisplayControl { Dock = DockStyle.Top };
			Controls.Add(statusControl);
			Controls.Add(cbStopwords);
			cbStopwords.SelectedIndexChanged += (s, e) =>
			{
				var gui = cbStopwords.SelectedItem as ResourceInfoGui;
				selectedResource = gui == null ? null : new SimpleResourceRef(gui.ResourceInfo);
			};
		}

		/// <summary>The chosen list; null when none is chosen. Set before OnActivated, it is picked once listed.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SimpleResourceRef SelectedResource
		{
			get { return selectedResource; }
			set
			{
				selectedResource = value;
				selectListed();
			}
		}

		/// <summary>The server whose stop-word lists are listed too (null or empty: local and pinned ones only).</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SelectedServer { get; set; }

		/// <summary>Only the lists of this language (by its major language) are offered.</summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public RentaZo.Languages.Language SupportedLanguage { get; set; }

		public void OnActivated()
		{
			if (lister == null)
			{
				lister = new ResourceListController(ResourceTypeName, statusControl, this, resources, false);
				lister.InfoListChanged += (s, e) => fillList();
			}
			lister.Execute(SelectedServer);
		}

		/// <summary>Nothing is edited here, so the parent may always close.</summary>
		public void OnBeforeClosingParent(CancelEventArgs e)
		{
		}

		public void OnDeactivated()
		{
			lister?.CancelAndWaitExit();
		}

		private void fillList()
		{
			SimpleResourceRef keep = selectedResource;
			cbStopwords.BeginUpdate();
			cbStopwords.Items.Clear();
			cbStopwords.Items.Add(string.Empty);
			foreach (var gui in resources.Where(isOfLanguage).OrderBy(r => r.Name))
				cbStopwords.Items.Add(gui);
			cbStopwords.DisplayMember = "Name";
			cbStopwords.EndUpdate();
			selectedResource = keep;
			selectListed();
		}

		private bool isOfLanguage(ResourceInfoGui gui)
		{
			if (SupportedLanguage == null || string.IsNullOrEmpty(gui.Language))
				return true;
			return string.Equals(RentaZo.Languages.Language.GetMajorLang(gui.Language), SupportedLanguage.MajorLang, StringComparison.OrdinalIgnoreCase);
		}

		private void selectListed()
		{
			SimpleResourceRef wanted = selectedResource;
			int index = 0;
			if (wanted != null)
			{
				for (int i = 1; i < cbStopwords.Items.Count; i++)
				{
					if (ResourceInfoGui.IsResourceOf((ResourceInfoGui)cbStopwords.Items[i], wanted.Guid, wanted.Url))
					{
						index = i;
						break;
					}
				}
			}
			if (cbStopwords.Items.Count > 0)
				cbStopwords.SelectedIndex = index;
			// A list not (yet) listed stays the choice.
			selectedResource = wanted;
		}
	}
}
