/*
 * Builds the dashboard's per-user tree: each user entry holds a role collection, and each role
 * holds a language collection. The collections either add new entries or merge into existing ones,
 * keyed by role id or language code. Lookups by key use SingleOrDefault, so they return null when
 * the key is missing and throw if a key appears twice. The add-or-update methods keep keys unique
 * as long as entries are only added through them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RentaZo.CoreStructures;
using RentaZo.Security;
using RentaZo.Networking.Common.Security;
using RentaZo.Common;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
	[Serializable]
	public class DashboardProjectUserInfo
	{
		public UserHeaderInfo User;
		public OriginType UserType;
		public UserPackageWorkflowType PackageWorkflowType;
		public bool ProjectManager;
		public DashboardProjectUserRoleInfoCollection RoleInfo;
	} // DashboardProjectUserInfo

	[Serializable]
	public class DashboardProjectUserInfoCollection : List<DashboardProjectUserInfo>
	{
		public DashboardProjectUserInfo this[Guid userGuid]
		{
			get
			{
				// Every entry needs a non-null User, since each one is dereferenced during the
				// search.
				return this.SingleOrDefault( u => u.User.UserGuid.Equals( userGuid ) );
			}
		}
	} // DashboardProjectUserInfoCollection

	[Serializable]
	public class DashboardProjectUserRoleInfo
	{
		public ushort RoleId;
		public DashboardProjectUserLanguageInfoCollection Languages;
		public SegmentCounts SegmentStatistics;
	} // DashboardProjectUserRoleInfo

	[Serializable]
	public class DashboardProjectUserRoleInfoCollection : List<DashboardProjectUserRoleInfo>
	{
		/// <summary>
		/// A new role id adds an entry with a fresh language collection and the given counts. A
		/// known id merges the new counts into the stored ones through SegmentCounts.Add.
		/// </summary>
		public void AddOrUpdateRoleInformation( ushort roleId, SegmentCounts segmentStatistics )
		{
			if ( !this.Any( r => r.RoleId.Equals( roleId ) ))
			{
				Add( new DashboardProjectUserRoleInfo() 
				{ 
					RoleId = roleId, 
					Languages = new DashboardProjectUserLanguageInfoCollection(), 
					SegmentStatistics = segmentStatistics 
				} );
			}
			else
			{
				var role = this.Single( r => r.RoleId.Equals( roleId ) );
				role.SegmentStatistics.Add( segmentStatistics );
			}
		}
		
		public DashboardProjectUserRoleInfo this[ushort roleId]
		{
			get
			{
				return this.SingleOrDefault( item => item.RoleId.Equals( roleId ) );
			}
		}
	} // DashboardProjectUserRoleInfoCollection

	[Serializable]
	public class DashboardProjectUserLanguageInfo
	{
		public string LanguageCode;
		public ProjectDocumentGroupSizeInfo SizeInfo;
		public List<AssignmentType> AssignmentTypes;
	} // DashboardProjectUserLanguageInfo

	[Serializable]
	public class DashboardProjectUserLanguageInfoCollection : List<DashboardProjectUserLanguageInfo>
	{
		/// <summary>
		/// A new code stores sizeInfo itself, and a known code adds its totals into the stored
		/// object, for example 10 words plus 5 gives 15. The first object passed for a language is
		/// therefore changed by later calls.
		/// </summary>
		public void AddOrUpdateLanguageInformation( string languageCode, ProjectDocumentGroupSizeInfo sizeInfo )
		{
			// Matching is ordinal and case-sensitive, so codes that differ only in case become
			// separate entries.
			if ( !this.Any( l => l.LanguageCode.Equals( languageCode ) ) )
			{
				Add( new DashboardProjectUserLanguageInfo() { LanguageCode = languageCode, SizeInfo = sizeInfo, AssignmentTypes = new List<AssignmentType>() } );
			}
			else
			{
				var language = this.Single( l => l.LanguageCode.Equals( languageCode ) );
				language.SizeInfo.Add( sizeInfo );
			}
		}

		/// <summary>
		/// Records an assignment type without size data. A new code starts with an empty size and a
		/// one-item list, and a known code gets the type appended only if it is absent, so each
		/// type appears at most once per language.
		/// </summary>
		public void AddOrUpdateLanguageInformation( string languageCode, AssignmentType assignmentType )
		{
			if ( !this.Any( l => l.LanguageCode.Equals( languageCode ) ) )
			{
				Add( new DashboardProjectUserLanguageInfo() { LanguageCode = languageCode, SizeInfo = new ProjectDocumentGroupSizeInfo(), AssignmentTypes = new List<AssignmentType> { assignmentType } } );
			}
			else
			{
				var language = this.Single( l => l.LanguageCode.Equals( languageCode ) );
				if ( !language.AssignmentTypes.Contains( assignmentType ) )
					language.AssignmentTypes.Add( assignmentType );
			}
		}

		public DashboardProjectUserLanguageInfo this[string languageCode]
		{
			get
			{
				return this.SingleOrDefault( item => item.LanguageCode.Equals( languageCode ) );
			}
		}
	} // DashboardProjectUserLanguageInfoCollection
}
