using RentaZo.Termbase.Common;

namespace RentaZo.Termbase
{
	/// <summary>
	/// The client's termbase manager, written from its callers (TBRegisterRemoteForm; 044's older TBExporter and 120's older
	/// LocalCopyHelper name it too): only the members they call.
	/// </summary>
	public partial class TermbaseManager
	{
		/// <summary>
		/// The older name of the termbase manager (209's TBHitHtmlControl): 209's ProjectTBManager.
		/// </summary>
		public static ProjectTBManager Instance
		{
			get { return ProjectTBManager.Instance; }
		}

		/// <summary>
		/// Makes a termbase's global info, as a server lists it, the info of a remote termbase registered on this client: a
		/// remote termbase at the given server address.
		/// </summary>
		public static void UpdateRemoteGlobalInfoForLocalRegistration(TBGlobalInfo info, string serverUrl)
		{
			info.TBType = TBType.Remote;
			info.Url = serverUrl;
		}
	}
}
