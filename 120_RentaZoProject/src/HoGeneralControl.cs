using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Project.LogicAndData.HandoffDelivery;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Project
{
	/// <summary>
	/// Written from its callers (HandoffWizardForm), no part holds it.
	/// First page of the handoff wizard: the role, the deadline, the target languages and the users
	/// the packages are made for. The languages and users come from HandoffController.GetLanguagesAndUsersOfProject.
	/// </summary>
	public class HoGeneralControl : UserControl
	{
		/// <summary>
		/// Raised whenever a setting on the page changes, so the wizard can re-check ConfigurationOK.
		/// </summary>
		public event EventHandler OptionsChanged;

		Dictionary<ushort, Dictionary<string, List<string>>> usersForRolesAndLanguages = new Dictionary<ushort, Dictionary<string, List<string>>>();
		bool filling;

		#region form object declaration
		private Label lblRole;
		private ComboBox cmbRole;
		private Label lblDeadline;
		private DateTimePicker dtpDeadline;
		private Label lblLanguages;
		private CheckedListBox lstLanguages;
		private Label lblUsers;
		private CheckedListBox lstUsers;
		#endregion

		public HoGeneralControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Fills the page from the project; the current target language starts checked.
		/// </summary>
		public void Initialize(ProjectDocument projectDoc, Language currentTargetLang)
		{
			List<Language> languages;
			HandoffController.GetLanguagesAndUsersOfProject(projectDoc, out languages, out this.usersForRolesAndLanguages);

			this.filling = true;
			try
			{
				this.cmbRole.Items.Clear();
				foreach (ushort role in new ushort[] { HandoffRoles.Translator, HandoffRoles.Reviewer1, HandoffRoles.Reviewer2 })
				{
					if (this.usersForRolesAndLanguages.ContainsKey(role))
						this.cmbRole.Items.Add(new RoleItem(role));
				}
				if (this.cmbRole.Items.Count > 0)
					this.cmbRole.SelectedIndex = 0;

				this.lstLanguages.Items.Clear();
				foreach (Language lang in languages)
				{
					bool isCurrent = currentTargetLang != null && currentTargetLang.LangCode == lang.LangCode;
					this.lstLanguages.Items.Add(lang, isCurrent);
				}

				this.dtpDeadline.Value = DateTime.Now.Date.AddDays(1);
				this.fillUsers();
			}
			finally
			{
				this.filling = false;
			}
			this.onOptionsChanged();
		}

		/// <summary>
		/// True when a role, at least one language and at least one user are chosen.
		/// </summary>
		public bool ConfigurationOK
		{
			get
			{
				return this.cmbRole.SelectedItem != null
					&& this.lstLanguages.CheckedItems.Count > 0
					&& this.lstUsers.CheckedItems.Count > 0;
			}
		}

		/// <summary>
		/// The configuration chosen on the page.
		/// </summary>
		public HandoffPackageConfiguration HandoffPackageConfiguration
		{
			get
			{
				HandoffPackageConfiguration config = new HandoffPackageConfiguration();
				RoleItem roleItem = this.cmbRole.SelectedItem as RoleItem;
				config.Role = roleItem == null ? HandoffRoles.Translator : roleItem.Role;
				config.Deadline = this.dtpDeadline.Value;

				List<Language> languages = new List<Language>();
				foreach (object o in this.lstLanguages.CheckedItems)
					languages.Add((Language)o);
				config.Languages = languages.ToArray();

				List<string> users = new List<string>();
				foreach (object o in this.lstUsers.CheckedItems)
					users.Add((string)o);
				config.Users = users.ToArray();
				return config;
			}
		}

		/// <summary>
		/// Lists the users of the chosen role in the checked languages; users checked before stay checked.
		/// </summary>
		private void fillUsers()
		{
			List<string> wasChecked = new List<string>();
			foreach (object o in this.lstUsers.CheckedItems)
				wasChecked.Add((string)o);

			this.lstUsers.Items.Clear();
			RoleItem roleItem = this.cmbRole.SelectedItem as RoleItem;
			if (roleItem == null || !this.usersForRolesAndLanguages.ContainsKey(roleItem.Role))
				return;

			Dictionary<string, List<string>> usersForLanguages = this.usersForRolesAndLanguages[roleItem.Role];
			List<string> users = new List<string>();
			foreach (object o in this.lstLanguages.CheckedItems)
			{
				List<string> langUsers;
				if (!usersForLanguages.TryGetValue(((Language)o).LangCode, out langUsers))
					continue;
				foreach (string user in langUsers)
				{
					if (!users.Contains(user))
						users.Add(user);
				}
			}
			users.Sort(StringComparer.CurrentCultureIgnoreCase);
			foreach (string user in users)
				this.lstUsers.Items.Add(user, wasChecked.Contains(user));
		}

		private void onOptionsChanged()
		{
			if (this.filling)
				return;
			if (OptionsChanged != null)
				OptionsChanged(this, EventArgs.Empty);
		}

		private void cmbRole_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.filling)
				return;
			this.fillUsers();
			this.onOptionsChanged();
		}

		private void lstLanguages_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// ItemCheck fires before the checked state changes, so the users are refreshed afterwards.
			this.BeginInvokeIfCreated(delegate
			{
				this.fillUsers();
				this.onOptionsChanged();
			});
		}

		private void lstUsers_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			this.BeginInvokeIfCreated(this.onOptionsChanged);
		}

		private void dtpDeadline_ValueChanged(object sender, EventArgs e)
		{
			this.onOptionsChanged();
		}

		private void BeginInvokeIfCreated(MethodInvoker action)
		{
			if (this.IsHandleCreated)
				this.BeginInvoke(action);
			else
				action();
		}

		private class RoleItem
		{
			public readonly ushort Role;

			public RoleItem(ushort role)
			{
				this.Role = role;
			}

			public override string ToString()
			{
				switch (this.Role)
				{
					case HandoffRoles.Translator: return RentaZoResourceManager.Instance.GetTrickyString("Project.Handoff.Role.Translator");
					case HandoffRoles.Reviewer1: return RentaZoResourceManager.Instance.GetTrickyString("Project.Handoff.Role.Reviewer1");
					case HandoffRoles.Reviewer2: return RentaZoResourceManager.Instance.GetTrickyString("Project.Handoff.Role.Reviewer2");
					default: return this.Role.ToString();
				}
			}
		}

		private void InitializeComponent()
		{
			this.lblRole = new Label();
			this.cmbRole = new ComboBox();
			this.lblDeadline = new Label();
			this.dtpDeadline = new DateTimePicker();
			this.lblLanguages = new Label();
			this.lstLanguages = new CheckedListBox();
			this.lblUsers = new Label();
			this.lstUsers = new CheckedListBox();
			this.SuspendLayout();
			// 
			// lblRole
			// 
			this.lblRole.AutoSize = true;
			this.lblRole.Location = new System.Drawing.Point(12, 15);
			this.lblRole.Name = "lblRole";
			this.lblRole.Text = "&Role:";
			// 
			// cmbRole
			// 
			this.cmbRole.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cmbRole.Location = new System.Drawing.Point(100, 12);
			this.cmbRole.Name = "cmbRole";
			this.cmbRole.Size = new System.Drawing.Size(180, 21);
			this.cmbRole.TabIndex = 1;
			this.cmbRole.SelectedIndexChanged += new EventHandler(this.cmbRole_SelectedIndexChanged);
			// 
			// lblDeadline
			// 
			this.lblDeadline.AutoSize = true;
			this.lblDeadline.Location = new System.Drawing.Point(300, 15);
			this.lblDeadline.Name = "lblDeadline";
			this.lblDeadline.Text = "&Deadline:";
			// 
			// dtpDeadline
			// 
			this.dtpDeadline.Format = DateTimePickerFormat.Custom;
			this.dtpDeadline.CustomFormat = "yyyy-MM-dd HH:mm";
			this.dtpDeadline.Location = new System.Drawing.Point(380, 12);
			this.dtpDeadline.Name = "dtpDeadline";
			this.dtpDeadline.Size = new System.Drawing.Size(220, 21);
			this.dtpDeadline.TabIndex = 3;
			this.dtpDeadline.ValueChanged += new EventHandler(this.dtpDeadline_ValueChanged);
			// 
			// lblLanguages
			// 
			this.lblLanguages.AutoSize = true;
			this.lblLanguages.Location = new System.Drawing.Point(12, 48);
			this.lblLanguages.Name = "lblLanguages";
			this.lblLanguages.Text = "Target &languages:";
			// 
			// lstLanguages
			// 
			this.lstLanguages.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
			this.lstLanguages.CheckOnClick = true;
			this.lstLanguages.Location = new System.Drawing.Point(12, 66);
			this.lstLanguages.Name = "lstLanguages";
			this.lstLanguages.Size = new System.Drawing.Size(268, 220);
			this.lstLanguages.TabIndex = 5;
			this.lstLanguages.ItemCheck += new ItemCheckEventHandler(this.lstLanguages_ItemCheck);
			// 
			// lblUsers
			// 
			this.lblUsers.AutoSize = true;
			this.lblUsers.Location = new System.Drawing.Point(300, 48);
			this.lblUsers.Name = "lblUsers";
			this.lblUsers.Text = "&Users:";
			// 
			// lstUsers
			// 
			this.lstUsers.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.lstUsers.CheckOnClick = true;
			this.lstUsers.Location = new System.Drawing.Point(300, 66);
			this.lstUsers.Name = "lstUsers";
			this.lstUsers.Size = new System.Drawing.Size(300, 220);
			this.lstUsers.TabIndex = 7;
			this.lstUsers.ItemCheck += new ItemCheckEventHandler(this.lstUsers_ItemCheck);
			// 
			// HoGeneralControl
			// 
			this.Controls.Add(this.lblRole);
			this.Controls.Add(this.cmbRole);
			this.Controls.Add(this.lblDeadline);
			this.Controls.Add(this.dtpDeadline);
			this.Controls.Add(this.lblLanguages);
			this.Controls.Add(this.lstLanguages);
			this.Controls.Add(this.lblUsers);
			this.Controls.Add(this.lstUsers);
			this.Name = "HoGeneralControl";
			this.Size = new System.Drawing.Size(620, 300);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
