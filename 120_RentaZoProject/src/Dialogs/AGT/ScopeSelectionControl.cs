using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace RentaZo.Project.Dialogs.AGT
{
	/// <summary>
	/// The scope choice of the WPF AGT dialog: the program's scope selection control, hosted in WPF (written from its
	/// caller, AGTWindow; no part holds it).
	/// </summary>
	public class ScopeSelectionControl : UserControl
	{
		private readonly RentaZo.Project.ScopeSelectionControl scopeSelectionControl;

		public ScopeSelectionControl()
		{
			this.scopeSelectionControl = new RentaZo.Project.ScopeSelectionControl();
			this.Content = new WindowsFormsHost { Child = this.scopeSelectionControl };
		}

		/// <summary>
		/// Two columns of radio buttons instead of one.
		/// </summary>
		public bool TwoColumnsMode
		{
			get { return this.scopeSelectionControl.TwoColumnsMode; }
			set { this.scopeSelectionControl.TwoColumnsMode = value; }
		}

		/// <summary>
		/// The scope chosen.
		/// </summary>
		public Scope Scope
		{
			get { return this.scopeSelectionControl.Scope; }
		}

		/// <summary>
		/// Enables the scopes that are available now and keeps a valid choice.
		/// </summary>
		public void UpdateEnabledStates()
		{
			this.scopeSelectionControl.UpdateEnabledStates();
		}
	}
}
