using System;
using System.Windows.Forms;

namespace RentaZo.Project.ServerProject.PackageHub
{
	/// <summary>
	/// The choice of how each resource goes into a package; the layout factory picks the version by the server
	/// (PackageResourcesControl with drop-downs, PackageResourcesLegacyControl with radio buttons).
	/// </summary>
	public abstract class PackageResourcesBaseControl : UserControl
	{
		/// <summary>Raised when the user changes any of the choices.</summary>
		public event EventHandler DataChanged;

		public abstract PackageResourceIncludeType TM { get; set; }
		public abstract PackageResourceIncludeType TB { get; set; }
		public abstract PackageResourceIncludeType LiveDocs { get; set; }
		/// <summary>The legacy control has no choice for QTerm: it overrides only the getter.</summary>
		public virtual PackageResourceIncludeType QTerm { get; set; }

		protected void dataChanged()
		{
			DataChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
