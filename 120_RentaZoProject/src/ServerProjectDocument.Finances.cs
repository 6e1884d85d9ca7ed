using RentaZo.Networking.Common.ServerProject;
using RentaZo.Project.LogicAndData.LanguageTerminal.DataConversion;

namespace RentaZo.Project
{
	public partial class ServerProjectDocument
	{
		// The server project finances pane (ServerProject/Finances/FinancesViewModel) is rebuilt only
		// when this is set; a new document starts with it set. Written from its callers (no part holds
		// the members below).
		private bool isFinancesPaneDirty = true;

		/// <summary>
		/// Whether the finances pane must be rebuilt from the project's data on its next refresh.
		/// </summary>
		public bool IsFinancesPaneDirty
		{
			get { return isFinancesPaneDirty; }
			set { isFinancesPaneDirty = value; }
		}

		/// <summary>
		/// Marks the finances pane for a rebuild on its next refresh.
		/// </summary>
		public void InvalidateFinancesPane()
		{
			isFinancesPaneDirty = true;
		}

		/// <summary>
		/// Fetches the project's Language Terminal data from the server once (the finances pane reads it;
		/// the project's detailed info does not bring it).
		/// </summary>
		public void EnsureLTProjectInfoIsSet()
		{
			if (ServerProjectDetailedInfo.LTProjectInfo == null)
			{
				ServerProjectDetailedInfo.LTProjectInfo = ProjectManager.GetLTServerProjectInfo(serverProjectGuid).ToDao();
			}
		}

		/// <summary>
		/// Fetches the project's users with their prices from the server once.
		/// </summary>
		public void EnsurePeopleAndPricesAreSet()
		{
			if (ServerProjectDetailedInfo.UsersWithPricingStrategies == null)
			{
				ServerProjectDetailedInfo.UsersWithPricingStrategies = ProjectManager.ListUsersWithPrices(serverProjectGuid);
			}
		}

		/// <summary>
		/// Drops the fetched users with their prices, so the next refresh of the finances pane fetches
		/// them again.
		/// </summary>
		public void InvalidatePeopleAndPrices()
		{
			ServerProjectDetailedInfo.UsersWithPricingStrategies = null;
			InvalidateFinancesPane();
		}

		/// <summary>
		/// Has the server calculate the sizes and prices of the project's assignments again and keeps
		/// the result in the detailed info.
		/// </summary>
		public void UpdateCostCalculation()
		{
			ServerProjectDetailedInfo.CostCalculationInfo = ProjectManager.CalculateAssignmentCosts(serverProjectGuid);
		}
	}
}
