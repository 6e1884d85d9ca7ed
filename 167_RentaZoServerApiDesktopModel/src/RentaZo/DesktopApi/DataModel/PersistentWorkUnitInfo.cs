using System.Security.Permissions;
using System.Security.Principal;
using RentaZo.Common.Services;
using RentaZo.Common.Interfaces;

namespace RentaZo.DesktopApi.DataModel
{
	/// <summary>
	/// Contains all properties of an async work unit.
	/// </summary>
	public sealed class PersistentWorkUnitInfo : AsyncWorkUnitInfo
	{
		#region Public fields

		/// <summary>
		/// Null until set; the wire registration of the server model keeps the name under tag 3.
		/// </summary>
		private string m_projectName = null;
		/// <summary>
		/// The name of the project this unit is working for.
		/// </summary>
		public string ProjectName
		{
			get { return m_projectName; }
			set { m_projectName = value; }
		}

		#endregion
	}
}
