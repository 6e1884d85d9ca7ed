/*
 * Serializable record of one user's permission on a project, with a non-nullable expiry stored in
 * UTC and a Local property that converts it on read and write.
 */
using System;

namespace RentaZo.Networking.Common.ELMAdmin
{
	[Serializable]
	public class ProjectPermissionAssignmentInfo
	{
		private Guid projectGuid;
		
		private string projectName;
		
		private string userName;
		
		private Guid userGuid;
		
		private DateTime expiry;		

		/// <summary>
		/// Leaves the Guids empty, the names null and expiry at DateTime.MinValue.
		/// </summary>
		public ProjectPermissionAssignmentInfo()
		{
		}
		
		public ProjectPermissionAssignmentInfo( Guid projectGuid, string projectName, Guid userGuid, string userName, 
			DateTime expiryUTC )
		{
			this.projectGuid = projectGuid;
			this.projectName = projectName;
			this.userGuid = userGuid;
			this.userName = userName;
			this.expiry = expiryUTC;
		}

		public Guid ProjectGuid
		{
			get
			{
				return projectGuid;
			}
			set
			{
				projectGuid = value;
			}
		}

		public string ProjectName
		{
			get
			{
				return projectName;
			}
			set
			{
				projectName = value;
			}
		}

		public Guid UserGuid
		{
			get
			{
				return userGuid;
			}
			set
			{
				userGuid = value;
			}
		}
		
		public string UserName
		{
			get
			{
				return userName;
			}
			set
			{
				userName = value;
			}
		}

		public DateTime Expiry
		{
			get
			{
				return expiry;
			}
			set
			{
				expiry = value;
			}
		}
		
		public DateTime ExpiryLocal
		{
			get
			{
				// An expiry of Unspecified kind, as after the default constructor, is treated as
				// UTC here.
				return expiry.ToLocalTime();
			}
			set
			{
				expiry = value.ToUniversalTime();
			}
		}
	}
}
