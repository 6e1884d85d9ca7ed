using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using RentaZo.Networking.Common.Security;

namespace RentaZo.Networking.Client.Security
{
    /// <summary>
    /// Lists users and global groups of a server (the BasicDataSource the selection forms load) with a
    /// name filter; the user picks one or, with MultiSelect, several of them. In no part of the first
    /// commit: written from its callers (UserAndGroupSelectionForm in Security and ServerProject).
    /// </summary>
    public class UserAndGroupSelectionControl : UserControl
    {
        private readonly TextBox tbFilter;
        private readonly ListView lvUsersAndGroups;
        private readonly ImageList imageList;

        private UserAndGroupBaseInfoCollection basicDataSource;
        private bool onlyUsers;
        private List<Guid> bannedList = new List<Guid>();

        public UserAndGroupSelectionControl()
        {
            imageList = new ImageList();
            imageList.ColorDepth = ColorDepth.Depth32Bit;
            imageList.ImageSize = new Size(16, 16);
            try
            {
                imageList.Images.Add(SecurityResourceHelper.UserIcon);
                imageList.Images.Add(SecurityResourceHelper.GroupIcon);
            }
            catch (Exception)
            {
                // No icons: the list shows the names only.
            }

            tbFilter = new TextBox();
            tbFilter.Dock = DockStyle.Top;
            tbFilter.TextChanged += delegate { FillList(); };

            lvUsersAndGroups = new ListView();
            lvUsersAndGroups.Dock = DockStyle.Fill;
            lvUsersAndGroups.View = View.Details;
            lvUsersAndGroups.FullRowSelect = true;
            lvUsersAndGroups.HideSelection = false;
            lvUsersAndGroups.MultiSelect = false;
            lvUsersAndGroups.SmallImageList = imageList;
            lvUsersAndGroups.Columns.Add("Name", 180);
            lvUsersAndGroups.Columns.Add("Description", 240);

            Controls.Add(lvUsersAndGroups);
            Controls.Add(tbFilter);
            Name = "UserAndGroupSelectionControl";
            Size = new Size(448, 260);
        }

        /// <summary>
        /// The users and groups to choose from.
        /// </summary>
        public UserAndGroupBaseInfoCollection BasicDataSource
        {
            get { return basicDataSource; }
            set
            {
                basicDataSource = value;
                FillList();
            }
        }

        /// <summary>
        /// Lists only users, no groups.
        /// </summary>
        public bool OnlyUsers
        {
            get { return onlyUsers; }
            set
            {
                onlyUsers = value;
                FillList();
            }
        }

        public bool MultiSelect
        {
            get { return lvUsersAndGroups.MultiSelect; }
            set { lvUsersAndGroups.MultiSelect = value; }
        }

        /// <summary>
        /// Users and groups with these GUIDs are not listed, so they can't be chosen.
        /// </summary>
        public List<Guid> BannedList
        {
            get { return bannedList; }
            set
            {
                bannedList = value ?? new List<Guid>();
                FillList();
            }
        }

        /// <summary>
        /// The users and groups selected in the list.
        /// </summary>
        public UserAndGroupBaseInfoCollection SelectedUserAndGroupBases
        {
            get
            {
                UserAndGroupBaseInfoCollection result = new UserAndGroupBaseInfoCollection();
                foreach (ListViewItem item in lvUsersAndGroups.SelectedItems)
                {
                    result.Add((UserAndGroupBaseInfo)item.Tag);
                }
                return result;
            }
        }

        private void FillList()
        {
            string filter = tbFilter.Text.Trim();
            lvUsersAndGroups.BeginUpdate();
            try
            {
                lvUsersAndGroups.Items.Clear();
                if (basicDataSource == null)
                    return;
                foreach (UserAndGroupBaseInfo info in basicDataSource)
                {
                    if (onlyUsers && info.UserOrGroup == UserOrGroup.Group)
                        continue;
                    if (bannedList.Contains(info.Sid.Guid))
                        continue;
                    if (filter.Length > 0
                        && (info.Name == null || info.Name.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) < 0)
                        && (info.Description == null || info.Description.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) < 0))
                        continue;
                    ListViewItem item = new ListViewItem(info.Name);
                    item.SubItems.Add(info.Description ?? string.Empty);
                    item.ImageIndex = imageList.Images.Count == 2 ? (info.UserOrGroup == UserOrGroup.Group ? 1 : 0) : -1;
                    item.Tag = info;
                    lvUsersAndGroups.Items.Add(item);
                }
            }
            finally
            {
                lvUsersAndGroups.EndUpdate();
            }
        }
    }
}
