/*
 * Lets the user change the user assigned to one document role and its deadline, behind a checkbox
 * that says whether to change it at all. Init gathers the assigned users and deadlines across the
 * given assignments. It builds a name-sorted list of eligible users after a not-assigned entry,
 * and preselects a user and deadline only when all assignments agree. The checkbox, the user
 * selection and UpdateControlsByDeadlineMode together decide whether the user list and deadline
 * picker are enabled and visible. AssignmentData turns the final state into settings and returns
 * null when the checkbox is cleared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;

using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.Security;
using RentaZo.Common;
using RentaZo.Security.AuthContract;
using RentaZo.Utils.Gui;
using Bridarix.Utils;

namespace RentaZo.Project
{
	[ParentLocalizedObsolete]
	public partial class AssignUserControl : UserControl, IAssignUserControl
	{
		/// <summary>
		/// Set by Init only when the assignments name exactly one user and that user survives the
		/// filtering into the list; otherwise it stays null.
		/// </summary>
		private Guid? oldUserGuid = null;
		/// <summary>
		/// Holds the single deadline Init found, already in local time; it stays MinValue when the
		/// deadlines differ or none were found.
		/// </summary>
		private DateTime oldDeadline = DateTime.MinValue;
		/// <summary>
		/// Remembers the last deadline mode, so that checking the box again does not enable a
		/// picker that UpdateControlsByDeadlineMode turned off.
		/// </summary>
		private bool deadlineModeEnabled = true;

		[Category( "Appearance" )]
		[Description( "Check box text" )]
		[Browsable( true )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
		public string CheckBoxText
		{
			get
			{
				return cbAssingThisRole.Text;
			}
			set
			{
				cbAssingThisRole.Text = value;
			}
		}

		public AssignUserControl()
		{
			InitializeComponent();

			if ( Bridarix.Utils.DesignHelper.IsDesigning() )
			{
				return;
			}

			// Joins the current culture's short date and short time patterns, so the deadline can
			// be set to a time of day rather than only to a date.
			string presetDateTimePattern =
				System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " +
				System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
			dtpDeadline.Format = DateTimePickerFormat.Custom;
			dtpDeadline.CustomFormat = presetDateTimePattern;
		}

		/// <summary>
		/// Loads the users and initalizes the UI
		/// </summary>
		/// <param name="serverUrl">The Url of the rentaZo server</param>
		/// <param name="documentAssignments">The current role assignment</param>
		/// <param name="usersAndGroups">List of the available users and groups</param>
		public void Init( string serverUrl, DocumentAssignmentInfo[] documentAssignments, UserAndGroupBaseInfoCollection usersAndGroups,
			List<Guid> serverProjectUserGuids, HashSet<Guid> icrUserGuids, ushort initializedForRole )
		{
			List<Guid> usersGuids = new List<Guid>();
			List<DateTime> deadlines = new List<DateTime>();
			foreach ( DocumentAssignmentInfo documentAssignment in documentAssignments )
			{
				// Only these two assignment kinds are accepted; any other type throws
				// ArgumentException before the combo box is filled.
				if ( !( documentAssignment is NoUserAssignmentInfo || documentAssignment is SingleUserRoleAssignmentDetailsInfo ) )
				{
					throw new ArgumentException( "documentAssignment" );
				}

				if ( documentAssignment is SingleUserRoleAssignmentDetailsInfo )
				{
					Guid? userGuid = ( documentAssignment as SingleUserRoleAssignmentDetailsInfo ).AssignedUserGuid;
					// A single-user assignment with no user set is ignored and contributes neither
					// a user nor a deadline.
					if ( userGuid.HasValue )
					{
						// Converted to local time before the distinct check, so the value can go
						// straight into the picker later.
						DateTime deadline = documentAssignment.Deadline.ToLocalTime();
						if ( !usersGuids.Contains( userGuid.Value ) )
						{
							usersGuids.Add( userGuid.Value );
						}
						if ( !deadlines.Contains( deadline ) )
						{
							deadlines.Add( deadline );
						}
					}
				}
				else  //NoUserAssignmentInfo
				{
					// Unassigned documents count as Guid.Empty, so one document assigned to user A
					// plus one unassigned document gives two entries, and no user is preselected.
					if ( !usersGuids.Contains( Guid.Empty ) )
					{
						usersGuids.Add( Guid.Empty );
					}
				}
			}

			//combobox items
			List<UserInfoListItem> userList = new List<UserInfoListItem>();
			UserInfoListItem assignedUserInfoListItem = null;
			foreach ( UserAndGroupBaseInfo userInfo in usersAndGroups )
			{
				// Only users reach the list: groups, disabled users, the guest account and users
				// not in serverProjectUserGuids are skipped.
				if ( userInfo.UserOrGroup == UserOrGroup.Group )
				{
					continue;
				}

				if ( userInfo.Status == UserStatus.Disabled || userInfo.Sid == Sid.BuiltInSids.guest )
				{
					continue;
				}

				if ( !serverProjectUserGuids.Contains( userInfo.Sid.Guid ) )
				{
					continue;
				}

				// For the translator role, users in icrUserGuids are also left out.
				if ( initializedForRole == DocumentUserRoles.Translator )
				{
					if ( userInfo.UserOrGroup == UserOrGroup.Group && userInfo.Sid == Sid.BuiltInSids.InCountryReviewers )
					{
						continue;
					}

					if ( userInfo.UserOrGroup == UserOrGroup.User && icrUserGuids.Contains( userInfo.Sid.Guid ) )
					{
						continue;
					}
				}

				UserInfoListItem item = new UserInfoListItem();
				item.UserGuid = userInfo.Sid.Guid;
				item.UserName = userInfo.Name;
				userList.Add( item );

				if ( usersGuids.Count == 1 )
				{
					if ( item.UserGuid.Equals( usersGuids[0] ) )
					{
						assignedUserInfoListItem = item;
						oldUserGuid = item.UserGuid;
					}
				}
			}
			// String.Compare with two arguments is culture-sensitive and case-sensitive; the
			// placeholder is inserted afterwards so that it stays at index 0.
			userList.Sort(
				delegate(UserInfoListItem u1, UserInfoListItem u2) {
					return String.Compare( u1.UserName, u2.UserName );
				} );
			userList.Insert( 0, new UserInfoListItem() { UserGuid = Guid.Empty, UserName = RentaZoResourceManager.Instance.GetString( "Project.AssignUserForm.notAssigned" ) } );

			cbUsers.DataSource = userList;
			cbUsers.DisplayMember = "UserName";
			cbUsers.ValueMember = "UserGuid";

			if ( deadlines.Count == 1 )
			{
				DateTime deadline = deadlines[ 0 ];
				dtpDeadline.Value = deadline;
				oldDeadline = deadline;
			}
			else
			{
				dtpDeadline.Value = DateTime.Now;
			}

			// cbUsers_SelectedIndexChanged hides the deadline label and picker while the
			// placeholder is selected.
			if ( assignedUserInfoListItem == null )
			{
				cbUsers.SelectedIndex = 0;
			}
			else
			{
				cbUsers.SelectedItem = assignedUserInfoListItem;
			}
		}

		/// <summary>
		/// Disables the role (makes the checkbox unchecked)
		/// </summary>
		public void Disable()
		{
			// Unchecking raises CheckedChanged, which disables the user list and the deadline
			// picker.
			cbAssingThisRole.Checked = false;
		}

		private void cbAssingThisRole_CheckedChanged( object sender, EventArgs e )
		{
			// Checking the box enables the picker only if UpdateControlsByDeadlineMode
			// allows it.
			cbUsers.Enabled = cbAssingThisRole.Checked;
			dtpDeadline.Enabled = cbAssingThisRole.Checked && deadlineModeEnabled;
		}

		/// <summary>
		/// Gets the current assign settings
		/// </summary>
		[Browsable( false )]
		[DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
		public AssignmentUISettings AssignmentData
		{
			get
			{
				// A cleared checkbox returns null rather than an unassigned result, so leaving the
				// role unchanged stays distinct from clearing it.
				if ( this.cbAssingThisRole.Checked == false )
				{
					return null;
				}

				// Index 0 is the not-assigned entry; a real user yields a single-user setting with
				// the picker value converted to UTC.
				if ( cbUsers.SelectedIndex > 0 )
				{
					AssignmentUISettings settings = new AssignmentUISettings();
					settings.AssignmentType = AssignmentUISettings.AssignmentTypes.Single;

					settings.Users = new UserHeaderInfo[] {
						new UserHeaderInfo() {
							UserGuid = ( cbUsers.SelectedItem as UserInfoListItem).UserGuid,
							UserName = ( cbUsers.SelectedItem as UserInfoListItem).UserName }
					};

					settings.Deadline = dtpDeadline.Value.ToUniversalTime();
					return settings;
				}
				else
				{
					return AssignmentUISettings.Unassigned;
				}
			}
		}
		
		#region IAssignUserControl Members

		public bool ValidateSettings( bool showWarnings )
		{
			return true;
		}

		#endregion

		private class UserInfoListItem
		{
			public Guid UserGuid { get; set; }
			public string UserName { get; set; }
		}

		private void cbUsers_SelectedIndexChanged( object sender, EventArgs e )
		{
			// The label and picker are both visible only while a real user is selected; for
			// example, index 3 shows them and index 0 hides them.
			dtpDeadline.Visible = lblDeadline.Visible = cbUsers.SelectedIndex > 0;
		}

		/// <summary>
		/// Enables or disables the deadline picker according to the fix deadline mode
		/// </summary>
		/// <param name="fixDeadline">The status of the FixDeadline checkbox</param>
		public void UpdateControlsByDeadlineMode( bool fixDeadline )
		{
			// The mode is applied to the picker at once, whatever the checkbox state, and is
			// stored so that later checkbox changes respect it.
			deadlineModeEnabled = fixDeadline;
			dtpDeadline.Enabled = fixDeadline;
		}
	}
}
