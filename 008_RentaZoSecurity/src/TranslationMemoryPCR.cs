using RentaZo.Common;

namespace RentaZo.Security
{
	public class TranslationMemoryPCR : PCRBase
	{
		/// <summary>
		/// The indexer of PermissionWithStringList looks up these numbers, so they must stay
		/// distinct. Admin uses the shared Perm.Common.Admin text.
		/// </summary>
		public enum Permissions
		{
			Lookup = 1,
			Update = 2,
			Admin = 1000,
			// Other names callers use: 120's controllers (Read, View), 136's NGTM migration (Translate),
			// 120's PreTranslateAndStatisticsController (Import), 147's HeavyResourceControl/PermissionForm.
			Read = Lookup,
			View = Lookup,
			Translate = Lookup,
			view_tm = Lookup,
			Import = Update,
			ADMIN_ACCESS = Admin,
			// 136's RemoteNGTMConverter and 120's LocalCopyHelper; no text for them in the list below.
			ConvertTMToNGTM = 3,
			OpenForReadingFullData = 4,
			// 120's local copy synchronization: taking a TM's full data for offline work.
			DownloadForOfflineTranslation = OpenForReadingFullData,
			// 209's ClientTermbaseManager.RepairTB (server repair).
			Manage = Admin,
			// 136's TMResourceControl and ClientTranslationMemoryManager (and 120's SPPreTranslateController): changing a TM.
			Write = Update,
			PCRWrite = Update
		}

		protected override PermissionWithStringList getPermissionWithStringList()
		{
			PermissionWithStringList permissionList = new PermissionWithStringList();
			permissionList.Add(new PermissionWithString((int)Permissions.Lookup,
				RentaZoResourceManager.Instance.GetString("Perm.TM.Lookup")));
			permissionList.Add(new PermissionWithString((int)Permissions.Update,
				RentaZoResourceManager.Instance.GetString("Perm.TM.Update")));
			permissionList.Add(new PermissionWithString((int)Permissions.Admin,
				RentaZoResourceManager.Instance.GetString("Perm.Common.Admin")));
		    
			return permissionList;
		}
	}
	
}
