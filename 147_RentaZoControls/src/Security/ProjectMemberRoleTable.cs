/*
 * Builds a lookup, for one language code, of which members hold translator, first-reviewer or
 * second-reviewer roles, and answers role queries against it. The constructor folds each
 * assignment entry that matches the language into a per-member bit mask. Members with an empty
 * Guid are keyed by name and all others by Guid. The Is* methods each test one bit through
 * isMemberInRole, which chooses the key the same way.
 */
using RentaZo.Common;
using System;
using System.Collections.Generic;

namespace RentaZo.Controls.Security
{
	public class ProjectMemberRoleTable
	{
		private Dictionary<Guid, byte> serverMembers = new Dictionary<Guid, byte>();
		private Dictionary<string, byte> localMembers = new Dictionary<string, byte>();

		private const byte TRANLATORFLAG = (byte)0x01;
		private const byte REVIEWER1FLAG = (byte)0x02;
		private const byte REVIEWER2FLAG = (byte)0x04;

		private const int TRANSLATORROLEID = 1000;
		private const int REVIEWER1ROLEID = 2000;
		private const int REVIEWER2ROLEID = 3000;

		public ProjectMemberRoleTable(string langcode, List<ProjectMemberAutoAssignInfoForRoleAndLang> assignInfos)
		{
			// A null list leaves both tables empty, so every later query returns false.
			if (assignInfos == null)
				return; //No members 

			foreach (ProjectMemberAutoAssignInfoForRoleAndLang rolesInfo in assignInfos)
			{
				if (rolesInfo.LanguageCode != langcode)
					continue; 

				// A role id other than 1000, 2000 or 3000 leaves the mask at zero, so its members
				// are still added but match no role.
				byte role = (byte)0x00;

				if (rolesInfo.RoleId == TRANSLATORROLEID)
					role = TRANLATORFLAG;
				else if (rolesInfo.RoleId == REVIEWER1ROLEID)
					role = REVIEWER1FLAG;
				else if (rolesInfo.RoleId == REVIEWER2ROLEID)
					role = REVIEWER2FLAG;

				foreach (ProjectMemberInfo member in rolesInfo.Members)
				{
					if (member.MemberGuid == Guid.Empty) //local user group member
					{
						// The |= merges roles across entries, so a member listed under 1000 and
						// 2000 ends with mask 0x03 and passes both IsTranslator and IsReviewer1.
						if (localMembers.ContainsKey(member.MemberName))
							localMembers[member.MemberName] |= role;
						else
							localMembers.Add(member.MemberName, role);
					
					}
					else 
					{
						if (serverMembers.ContainsKey(member.MemberGuid))
							serverMembers[member.MemberGuid] |= role;
						else
							serverMembers.Add(member.MemberGuid, role);
					}
				}
			}
		}

		public bool IsTranslator(ProjectMemberInfo user)
		{
			return isMemberInRole(user, TRANLATORFLAG);
		}

		public bool IsReviewer1(ProjectMemberInfo user)
		{
			return isMemberInRole(user, REVIEWER1FLAG);
		}

		public bool IsReviewer2(ProjectMemberInfo user)
		{
			return isMemberInRole(user, REVIEWER2FLAG);
		}

		private bool isMemberInRole(ProjectMemberInfo member, byte myflag)
		{
			if (member.MemberGuid == Guid.Empty) //local user (user group)
			{
				if (localMembers.ContainsKey(member.MemberName) == false)
					return false; //Member not found

				return (localMembers[member.MemberName] & myflag) > 0;
			}
			else //server user
			{
				if (serverMembers.ContainsKey(member.MemberGuid) == false)
					return false; //Member not found
				return (serverMembers[member.MemberGuid] & myflag) > 0;
			}
		}
	}
}
