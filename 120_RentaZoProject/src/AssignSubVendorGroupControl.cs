/*
 * Lets the user pick one subvendor group and a deadline for a set of documents, and turns that
 * choice into assignment settings. Init scans every document's subvendor assignments to find which
 * groups, deadlines and roles are in use. It then fills the combo box with the enabled groups,
 * sorted by name, behind a not-assigned entry at index 0. A group and a deadline are preselected
 * only when the documents agree on a single one. AssignmentData reads the selection back later,
 * and the two flags report what Init found, so they mean something only after Init has run.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using RentaZo.Networking.Common.ServerProject;
using RentaZo.Networking.Common.Security;
using RentaZo.Security.AuthContract;
using RentaZo.Controls;
using RentaZo.Common;
using Bridarix.Utils;

namespace RentaZo.Project
{
	public partial class AssignSubVendorGroupControl : UserControl, IAssignUserControl
	{
		/// <summary>
		/// Set by Init when all subvendor assignments name one group and that group is in the list.
		/// It stays false when that sole group is disabled, because the group is then left out of
		/// the list and nothing is preselected.
		/// </summary>
		private bool initDataPureSubVendor = false;
		/// <summary>
		/// Set by Init when the single group found holds translator, reviewer 1 and reviewer 2
		/// assignments, for example one document giving all three roles to one group; a group
		/// covering only two of the roles leaves it false.
		/// </summary>
		private bool initDataPureSubVendorAllRole = false;

		/// <summary>
		/// Gets whether the data used to initialize this instance contains pure subvendor roles
		/// </summary>
		public bool InitDataPureSubVendor
		{
			get
			{
				return initDataPureSubVendor;
			}
		}

		/// <summary>
		/// Gets whether the data used to initialize this instance contains pure subvendor roles for all roles
		/// </summary>
		public bool InitDataPureSubVendorAllRole
		{
			get
			{
				return initDataPureSubVendorAllRole;
			}
		}

		public AssignmentUISettings AssignmentData
		{
			get
			{
				// Index 0 is the not-assigned entry, which Init inserts after sorting, so any
				// higher index is a real group.
				if (cbSubVendorGroups.SelectedIndex > 0)
				{
					AssignmentUISettings settings = new AssignmentUISettings();
					settings.AssignmentType = AssignmentUISettings.AssignmentTypes.Single;

					settings.Users = new UserHeaderInfo[] {
						new UserHeaderInfo() {
							UserGuid = ( cbSubVendorGroups.SelectedItem as GroupInfoListItem ).GroupGuid,
							UserName = ( cbSubVendorGroups.SelectedItem as GroupInfoListItem ).GroupName }
					};

					// The picker shows local time, while the settings carry UTC, matching the
					// ToLocalTime conversion in Init.
					settings.Deadline = dtpDeadline.Value.ToUniversalTime();
					settings.AssignToSubvendor = true;
					return settings;
				}
				else
				{
					// Choosing the placeholder yields an unassigned result that is still marked as
					// a subvendor assignment and carries no users or deadline.
					return new AssignmentUISettings() { AssignmentType = AssignmentUISettings.AssignmentTypes.Unassigned, AssignToSubvendor = true };
				}
			}
		}

		public AssignSubVendorGroupControl()
		{
			InitializeComponent();

			// Inside the designer the rest is skipped, so localization and the culture-based
			// format run only at runtime.
			if ( Bridarix.Utils.DesignHelper.IsDesigning() )
			{
				return;
			}

			ControlLocalizer.Instance.SetAllTexts( System.Reflection.Assembly.GetExecutingAssembly(), this );

			// Joins the current culture's short date and short time patterns, replacing the
			// date-only Short format set in InitializeComponent, so the time of day can be edited
			// too.
			string presetDateTimePattern = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " " +
				System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern;
			dtpDeadline.Format = DateTimePickerFormat.Custom;
			dtpDeadline.CustomFormat = presetDateTimePattern;
		}

		public void Init( GroupInfoCollection subvendorGroups, Dictionary<Guid, DocumentAssignmentInfoCollection2> docGroupAssignments )
		{
			//metadata
			List<Guid> groupGuids = new List<Guid>();
			List<DateTime> deadlines = new List<DateTime>();
			List<Guid> vendorGroupGuids = new List<Guid>();
			List<Guid> reviewer1GroupGuids = new List<Guid>();
			List<Guid> reviewer2GroupGuids = new List<Guid>();

			// Each distinct group, deadline and per-role group is recorded once across all
			// documents; the resulting counts decide below whether a single value can be
			// preselected.
			foreach ( DocumentAssignmentInfoCollection2 docSummedAssignmentInfo in docGroupAssignments.Values )
			{
				// add group metadata
				foreach ( SubvendorAssignmentDetailsInfo subvendorInfo in docSummedAssignmentInfo.SubvendorAssignments() )
				{
					if ( !groupGuids.Contains( subvendorInfo.Group.GroupGuid ) )
					{
						groupGuids.Add( subvendorInfo.Group.GroupGuid );
					}
					// Deadlines are compared as stored, before conversion to local time, so two
					// documents whose deadlines differ even by a second give a count of two, and
					// the picker falls back to the current time.
					if ( !deadlines.Contains( subvendorInfo.Deadline ) )
					{
						deadlines.Add( subvendorInfo.Deadline );
					}
					if ( subvendorInfo.RoleId == DocumentUserRoles.Translator && !vendorGroupGuids.Contains( subvendorInfo.Group.GroupGuid ) )
					{
						vendorGroupGuids.Add( subvendorInfo.Group.GroupGuid );
					}
					if ( subvendorInfo.RoleId == DocumentUserRoles.Reviewer1 && !reviewer1GroupGuids.Contains( subvendorInfo.Group.GroupGuid ) )
					{
						reviewer1GroupGuids.Add( subvendorInfo.Group.GroupGuid );
					}
					if ( subvendorInfo.RoleId == DocumentUserRoles.Reviewer2 && !reviewer2GroupGuids.Contains( subvendorInfo.Group.GroupGuid ) )
					{
						reviewer2GroupGuids.Add( subvendorInfo.Group.GroupGuid );
					}
				}
			}

			//ui
			List<GroupInfoListItem> groupList = new List<GroupInfoListItem>();
			GroupInfoListItem notassigned = new GroupInfoListItem();
			notassigned.GroupGuid = Guid.Empty;
			notassigned.GroupName = RentaZoResourceManager.Instance.GetString( "Project.AssignSubVendorForm.NotAssigned" );
			GroupInfoListItem selectedItem = null;

			foreach ( GroupInfo groupInfo in subvendorGroups )
			{
				// Disabled groups are left out of the list, so an existing assignment to one of
				// them cannot be preselected.
				if ( !groupInfo.Disabled )
				{
					GroupInfoListItem item = new GroupInfoListItem();
					item.GroupGuid = groupInfo.Sid.GetGuid();
					item.GroupName = groupInfo.Name;
					groupList.Add( item );

					if ( groupGuids.Count == 1 )
					{
						if ( groupGuids[ 0 ].Equals( item.GroupGuid ) )
						{
							selectedItem = item;
						}
					}

					if ( groupGuids.Count == 1
						&& vendorGroupGuids.Contains( item.GroupGuid )
						&& reviewer1GroupGuids.Contains( item.GroupGuid )
						&& reviewer2GroupGuids.Contains( item.GroupGuid ) )
					{
						initDataPureSubVendorAllRole = true;
					}
				}
			}

			// Sorts by name with invariant, case-insensitive ordering before the placeholder is
			// added, which keeps the placeholder at index 0.
			groupList.Sort(
				delegate( GroupInfoListItem i1, GroupInfoListItem i2 )
				{
					return string.Compare( i1.GroupName, i2.GroupName, StringComparison.InvariantCultureIgnoreCase );
				} );
			groupList.Insert( 0, notassigned );

			cbSubVendorGroups.DataSource = groupList;
			cbSubVendorGroups.DisplayMember = "GroupName";
			cbSubVendorGroups.ValueMember = "GroupGuid";

			// With no unique group, or a unique group that is not in the list, the placeholder is
			// selected.
			if ( selectedItem == null )
			{
				cbSubVendorGroups.SelectedIndex = 0;
			}
			else
			{
				cbSubVendorGroups.SelectedItem = selectedItem;
				initDataPureSubVendor = true;
			}

			if ( deadlines.Count == 1 )
			{
				dtpDeadline.Value = deadlines[ 0 ].ToLocalTime();
			}
			else
			{
				dtpDeadline.Value = DateTime.Now;
			}
		}


		private class GroupInfoListItem
		{
			public Guid GroupGuid { get; set; }
			public string GroupName { get; set; }
		}

		private void cbSubVendorGroups_SelectedIndexChanged( object sender, EventArgs e )
		{

		}

		#region IAssignUserControl Members
		public bool ValidateSettings( bool showWarnings )
		{
			return true;
		}

		#endregion
	}
}
