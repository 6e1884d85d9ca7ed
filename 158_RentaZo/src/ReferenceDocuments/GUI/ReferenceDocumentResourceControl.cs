using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// The project's reference documents (corpora) page of the project window's categories (120's
	/// CategoryPageHandler), beside the TM (136), termbase (209) and Muse (134) pages. Written from its
	/// callers: the heavy-resource list with the project's corpus settings resources. Corpora have no
	/// heavy-resource global/project managers, so the base is built without them (its links keep their
	/// default).
	/// </summary>
	[DesignerCategory("UserControl")]
	public class ReferenceDocumentResourceControl : HeavyResourceControl, ISelectableCategoryTabPage
	{
		/// <summary>Where the page is shown ("LocalProject", "ServerProject", "ResourceCenter"), as CorpusImportForm takes it.</summary>
		public string ShownFrom;

		public ReferenceDocumentResourceControl(bool showLinks)
		{
		}

		/// <summary>The designer's form (134's Muse retrain dialog places the list so).</summary>
		public ReferenceDocumentResourceControl()
			: this(true)
		{
		}

		/// <summary>The corpora checked in the list (the Muse retrain dialog trains from them).</summary>
		public List<ResourceRef> SelectedCorpora
		{
			get { return SelectedRows; }
		}

		/// <summary>Checks the given corpora in the list; returns the ones the list does not hold.</summary>
		public List<ResourceRef> SetSelectedCorpora(List<ResourceRef> corpora)
		{
			return SetSelectedRows(corpora);
		}

		/// <summary>The project's corpus settings resources, from which a corpus's settings are picked.</summary>
		public ProjectResourceRegistry ProjectsCorpusSettingsResourceReg { get; set; }

		/// <summary>Must be followed by AfterSelected, which resumes the layout and the list refresh suspended here.</summary>
		public void BeforeSelected()
		{
			SuspendListRefresh();
			SuspendLayout();
			Dock = DockStyle.Fill;
		}

		public void AfterSelected()
		{
			ResumeLayout();
			CommitListRefresh();
		}

		public void OnUnselected()
		{
			OnDeactivated();
		}
	}
}
