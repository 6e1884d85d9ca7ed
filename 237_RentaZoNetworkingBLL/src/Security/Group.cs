/*
 * Group is a thin layer over SecurityDAL for server security groups: it lists, creates, reads,
 * updates and deletes groups and manages their user membership. Deleting refuses built-in groups.
 * Replacing membership first checks the new member set, then clears the group and re-adds each
 * user inside one transaction scope.
 */
using System;
using System.Collections.Generic;
using RentaZo.Networking.DAL;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.BLL.Security
{
	internal class Group
	{
		#region List

		public GroupInfoCollection List( Guid? serverProjectGuid )
		{
			return SecurityDAL.ListGroups( serverProjectGuid );
		}

		#endregion

		#region New

		public void New( GroupInfo groupInfo )
		{	
			SecurityDAL.NewGroup( groupInfo );
		}

		#endregion

		#region Delete

		/// <summary>
		/// Built-in groups are rejected with an ApplicationException before any database call is
		/// made.
		/// </summary>
		public void Delete( Sid sid )
		{
			if( Sid.BuiltInSids.IsBuiltIn(sid) )
				throw new ApplicationException( "The group can not be deleted." );

			SecurityDAL.DeleteGroup( sid );
		}

		#endregion

		#region Update

		public void Update( GroupInfo groupInfo )
		{
			SecurityDAL.UpdateGroup( groupInfo );						
		}

		#endregion
		
		#region SetGroupUsers
		
		public void SetGroupUsers( Sid groupSid, Sid[] userSids )
		{
			if( !GroupInfo.ValidateUserMembers( groupSid, userSids ) )
				throw new ApplicationException( "The admin user can not be removed from this group." );

			// Clearing and re-adding share one scope, and CompleteTran is reached only if every
			// AddUserToGroup call succeeds.
			using( TransactionAndConnectionScope scope = new TransactionAndConnectionScope() )
			{
				SecurityDAL.RemoveAllUsersFromGroup( groupSid );

				foreach( Sid sid in userSids )
					SecurityDAL.AddUserToGroup( sid, groupSid );

				scope.CompleteTran();
			}
		}

		#endregion
		
		#region ListUsersOfGroup

		public UserInfoCollection ListUsersOfGroup( Sid groupSid )
		{
			return SecurityDAL.ListUsersOfGroup( groupSid );
		}
		#endregion

		#region GetGroup

		public GroupInfo GetGroup( Sid groupSid )
		{
			return SecurityDAL.GetGroup( groupSid );
		}

		#endregion

		#region ListUsersOfGroups

		/// <summary>
		/// Each group's users are appended in input order, and an empty array yields an empty
		/// collection.
		/// </summary>
		public UserInfoCollection ListUsersOfGroups( Sid[] groupSIDs )
		{
			UserInfoCollection userInfoCollection = new UserInfoCollection();

			foreach ( Sid currSid in groupSIDs )
				userInfoCollection.Append( SecurityDAL.ListUsersOfGroup( currSid ) );

			return userInfoCollection;
		}

		#endregion
	}
}
