using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RentaZo.ReferenceDocuments.Transport;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// The list of a corpus's documents (written from its caller, CorpusImportForm): in Import mode it lists the reference
	/// documents handed in, each with a check box, and gives back the checked ones.
	/// </summary>
	public class DocumentManipulatorControl : UserControl
	{
		private readonly CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false };
		private readonly List<RefDocInfoWrapper> refDocInfos = new List<RefDocInfoWrapper>();

		/// <summary>
		/// Raised whenever a document is checked or unchecked.
		/// </summary>
		public event EventHandler CheckedItemsCountChanged;

		public DocumentManipulatorControlUIMode Mode { get; set; }

		/// <summary>
		/// Whether links to the documents' projects are shown; the import list shows none.
		/// </summary>
		public bool ShowLinks { get; set; }

		public DocumentManipulatorControl(DocumentManipulatorControlUIMode mode)
		{
			Mode = mode;
			Controls.Add(list);
			// ItemCheck fires before the check state changes: the count is read once the change is in.
			list.ItemCheck += (s, e) => BeginInvokeIfCreated(() => CheckedItemsCountChanged?.Invoke(this, EventArgs.Empty));
		}

		private void BeginInvokeIfCreated(Action action)
		{
			if (IsHandleCreated)
				BeginInvoke(action);
			else
				action();
		}

		/// <summary>
		/// Clears the list; with fetchData the documents would be read from the corpus, which the import list does not do.
		/// </summary>
		public void Initialize(bool fetchData)
		{
			refDocInfos.Clear();
			list.Items.Clear();
		}

		/// <summary>
		/// Shows the documents held now.
		/// </summary>
		public void UpdateBindingSource()
		{
			list.BeginUpdate();
			list.Items.Clear();
			foreach (RefDocInfoWrapper info in refDocInfos)
				list.Items.Add(displayName(info), Mode == DocumentManipulatorControlUIMode.Import);
			list.EndUpdate();
		}

		/// <summary>
		/// Adds the documents to the list; in Import mode they come checked.
		/// </summary>
		public void AddRefDocInfos(List<RefDocInfoWrapper> infos)
		{
			refDocInfos.AddRange(infos);
			UpdateBindingSource();
		}

		public int CheckedItemsCount => list.CheckedIndices.Count;

		public List<RefDocInfoWrapper> GetSelectedRefDocInfos()
		{
			return list.CheckedIndices.Cast<int>().Select(i => refDocInfos[i]).ToList();
		}

		/// <summary>
		/// Called when the hosting form is activated: the list takes the focus.
		/// </summary>
		public void OnActivated()
		{
			list.Focus();
		}

		private static string displayName(RefDocInfoWrapper info)
		{
			return info.RefDocInfo?.Name ?? System.IO.Path.GetFileName(info.FileName);
		}
	}
}
