using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using RentaZo.Common.Remoting;
using RentaZo.Licensing.Common;
using RentaZo.Networking.Common.CAL;
using RentaZo.Networking.Common.Security;

namespace RentaZo.Controls.CAL
{
  // The four list tabs of 160's CAL configuration page (CALConfigPage): the licences in use, the licences granted to
  // computers and to users or groups, and the refused licence requests. In no part of the first commit: written from
  // that page's calls and the CAL manager's members they show and change. Each Initialize (called on every switch to
  // the tab) reads the server's current data.

  /// <summary>A list of rows with buttons under it, the layout the four CAL list tabs share.</summary>
  public abstract class CALListControlBase : UserControl
  {
    protected readonly ListView list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };
    protected readonly FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32 };

    protected CALListControlBase(params string[] columns)
    {
      foreach (string column in columns)
        list.Columns.Add(column, 140);
      Controls.Add(list);
      Controls.Add(buttons);
      Size = new Size(500, 300);
    }

    protected Button AddButton(string name, string text, EventHandler click)
    {
      var button = new Button { Name = name, Text = text, AutoSize = true };
      button.Click += click;
      buttons.Controls.Add(button);
      return button;
    }

    protected void SetRows(IEnumerable<ListViewItem> rows)
    {
      list.BeginUpdate();
      list.Items.Clear();
      list.Items.AddRange(rows.ToArray());
      list.EndUpdate();
    }

    /// <summary>The tags of the selected rows.</summary>
    protected T[] SelectedTags<T>()
    {
      return list.SelectedItems.Cast<ListViewItem>().Select(item => (T)item.Tag).ToArray();
    }

    protected static ListViewItem Row(object tag, params string[] cells)
    {
      return new ListViewItem(cells) { Tag = tag };
    }

    protected static string LocalTime(DateTime? utc)
    {
      return utc.HasValue ? utc.Value.ToLocalTime().ToString("g") : string.Empty;
    }
  }

  /// <summary>
  /// The licences in use: the free licences of each kind, and a row per licence in use (kind, computer, user, project,
  /// since when). With kick-out enabled, the selected licences can be taken back.
  /// </summary>
  public class CALLicensesInUseControl : CALListControlBase
  {
    private readonly Label lblAvailable = new Label { Dock = DockStyle.Top, Height = 36, Name = "lblAvailable" };
    private readonly Button btnKickOut;
    private IServerCALManager calManager;

    public CALLicensesInUseControl()
      : base("Licence", "Computer", "User", "Project", "In use since")
    {
      Controls.Add(lblAvailable);
      btnKickOut = AddButton("btnKickOut", "&Kick out", btnKickOut_Click);
      AddButton("btnRefresh", "&Refresh", (sender, e) => reload());
    }

    public void Initialize(IServerCALManager calManager, bool kickOutEnabled, bool projectColumnVisible)
    {
      this.calManager = calManager;
      btnKickOut.Visible = kickOutEnabled;
      list.Columns[3].Width = projectColumnVisible ? 140 : 0;
      reload();
    }

    private void reload()
    {
      if (calManager == null)
        return;
      LicensesInUseResponse response = calManager.GetLicensesInUseData();
      lblAvailable.Text = string.Join(Environment.NewLine, (response.AvailableLicenses ?? new LicenseAvailablity[0])
        .Select(a => string.Format("{0}: {1} free of {2}", a.LicenseType, a.Free, a.PoolSize)));
      SetRows((response.LicensesInUse ?? new LicenseInUseInfo[0]).Select(l =>
        Row(l.LicenseId, l.LicenseType.ToString(), l.ComputerName, l.Username, l.ProjectName, LocalTime(l.InUseSince))));
    }

    private void btnKickOut_Click(object sender, EventArgs e)
    {
      Guid[] licenseIds = SelectedTags<Guid>();
      if (licenseIds.Length == 0)
        return;
      calManager.KickOut(licenseIds);
      reload();
    }
  }

  /// <summary>
  /// The licences granted to computers (computer, kind, expiry): grant one to a named computer, revoke the selected
  /// ones.
  /// </summary>
  public class CALGrantToComputersControl : CALListControlBase
  {
    private readonly Button btnGrant;
    private readonly Button btnRevoke;
    private IServerCALManager calManager;

    public CALGrantToComputersControl()
      : base("Computer", "Licence", "Expires")
    {
      btnGrant = AddButton("btnGrant", "&Grant...", btnGrant_Click);
      btnRevoke = AddButton("btnRevoke", "Re&voke", btnRevoke_Click);
    }

    public void Initialize(IServerCALManager calManager, bool editable)
    {
      this.calManager = calManager;
      btnGrant.Enabled = btnRevoke.Enabled = editable;
      reload();
    }

    private void reload()
    {
      if (calManager == null)
        return;
      ComputerPermission[] permissions = calManager.ListGrantedComputerPermissions()?.Permissions ?? new ComputerPermission[0];
      SetRows(permissions.Select(p => Row(p.Id, p.ComputerName, p.LicenseType.ToString(), LocalTime(p.ExpirationDate))));
    }

    private void btnGrant_Click(object sender, EventArgs e)
    {
      using (var dialog = new CALGrantDialog(null))
      {
        if (dialog.ShowDialog(this) != DialogResult.OK || dialog.ComputerName.Length == 0)
          return;
        calManager.GrantToComputer(new GrantToComputerRequest(dialog.ComputerName, dialog.LicenseType, dialog.Expiration ?? DateTime.MaxValue));
      }
      reload();
    }

    private void btnRevoke_Click(object sender, EventArgs e)
    {
      int[] permissionIds = SelectedTags<int>();
      if (permissionIds.Length == 0)
        return;
      calManager.RevokeComputerPermissions(permissionIds);
      reload();
    }
  }

  /// <summary>
  /// The licences granted to the server's users and groups (user or group, kind, multiple copies allowed, expiry):
  /// grant one to users and groups picked from the server's lists, revoke the selected ones.
  /// </summary>
  public class CALGrantToUsersControl : CALListControlBase
  {
    private IRentaZoServerCALManager calManager;
    private string serverUrl;

    public CALGrantToUsersControl()
      : base("User or group", "Licence", "Multiple copies", "Expires")
    {
      AddButton("btnGrant", "&Grant...", btnGrant_Click);
      AddButton("btnRevoke", "Re&voke", btnRevoke_Click);
    }

    public void Initialize(IRentaZoServerCALManager calManager, string serverUrl)
    {
      this.calManager = calManager;
      this.serverUrl = serverUrl;
      reload();
    }

    private void reload()
    {
      if (calManager == null)
        return;
      List<UserGroupPermission> permissions = calManager.ListGrantedUserGroupPermissions()?.Permissions ?? new List<UserGroupPermission>();
      SetRows(permissions.Select(p => Row(p.Id, p.UserGroupName, ((LicenseTypes)p.LicenseType).ToString(),
        p.AllowMultipleCopies ? "Yes" : "No", LocalTime(p.ExpirationDate))));
    }

    private void btnGrant_Click(object sender, EventArgs e)
    {
      ISecurityManager securityManager = RemotingObjectFactory.GetSecurityManager(serverUrl, RemotingGuiBehavior.Default);
      var accounts = new List<KeyValuePair<Guid, string>>();
      foreach (UserInfo user in securityManager.ListUsers(false))
        accounts.Add(new KeyValuePair<Guid, string>(user.Sid.Guid, user.UserName));
      foreach (GroupInfo group in securityManager.ListGroups(null, false, false))
        accounts.Add(new KeyValuePair<Guid, string>(group.Sid.Guid, group.Name));

      using (var dialog = new CALGrantDialog(accounts))
      {
        if (dialog.ShowDialog(this) != DialogResult.OK || dialog.SelectedAccounts.Length == 0)
          return;
        calManager.GrantToUsersOrGroups(new GrantToUserOrGroupRequest
        {
          UsersGroupsSid = dialog.SelectedAccounts,
          LicenseType = (int)dialog.LicenseType,
          ExpirationDate = dialog.Expiration,
          AllowMultipleCopies = dialog.AllowMultipleCopies,
        });
      }
      reload();
    }

    private void btnRevoke_Click(object sender, EventArgs e)
    {
      int[] permissionIds = SelectedTags<int>();
      if (permissionIds.Length == 0)
        return;
      calManager.RevokeUserGroupPermissions(permissionIds);
      reload();
    }
  }

  /// <summary>
  /// The refused licence requests: the CAL log's refusals (no free licence, no permission, multiple copies, newer
  /// client), newest first, with the time, computer, user, project and reason.
  /// </summary>
  public class CALRefusedRequestsControl : CALListControlBase
  {
    private static readonly CALLogEvents[] refusals =
      { CALLogEvents.Denied_PoolEmpty, CALLogEvents.Denied_NoPermission, CALLogEvents.Denied_MultipleCopies, CALLogEvents.Denied_NewerClient };

    private IServerCALManager calManager;

    public CALRefusedRequestsControl()
      : base("Time", "Computer", "User", "Project", "Reason")
    {
      AddButton("btnRefresh", "&Refresh", (sender, e) => reload());
    }

    /// <summary>The server whose CAL log is shown.</summary>
    public string ServerUrl { get; private set; }

    public void Initialize(IServerCALManager calManager, string serverUrl, bool projectColumnVisible)
    {
      this.calManager = calManager;
      ServerUrl = serverUrl;
      list.Columns[3].Width = projectColumnVisible ? 140 : 0;
      reload();
    }

    private void reload()
    {
      if (calManager == null)
        return;
      CALLogEntry[] entries = calManager.GetLog(new GetLogRequest { FilterEvents = refusals }) ?? new CALLogEntry[0];
      SetRows(entries.Where(entry => refusals.Contains(entry.Event)).OrderByDescending(entry => entry.Time).Select(entry =>
        Row(entry, LocalTime(entry.Time), entry.ComputerName, entry.Username, entry.Project, entry.Event.ToString())));
    }
  }

  /// <summary>
  /// Asks for what a licence is granted: a computer's name (no accounts given) or the accounts to tick, the kind (a
  /// full or a project manager licence), whether multiple copies are allowed (accounts only) and the expiry (none when
  /// unticked).
  /// </summary>
  internal class CALGrantDialog : Form
  {
    private readonly TextBox tbComputer = new TextBox { Dock = DockStyle.Top, Name = "tbComputer" };
    private readonly CheckedListBox clbAccounts = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, Name = "clbAccounts" };
    private readonly ComboBox cbLicenseType = new ComboBox { Dock = DockStyle.Bottom, DropDownStyle = ComboBoxStyle.DropDownList, Name = "cbLicenseType" };
    private readonly CheckBox cbMultipleCopies = new CheckBox { Dock = DockStyle.Bottom, Text = "Allow &multiple copies", Name = "cbMultipleCopies" };
    private readonly DateTimePicker dtpExpiration = new DateTimePicker { Dock = DockStyle.Bottom, ShowCheckBox = true, Checked = false, Name = "dtpExpiration" };
    private readonly List<KeyValuePair<Guid, string>> accounts;

    public CALGrantDialog(List<KeyValuePair<Guid, string>> accounts)
    {
      this.accounts = accounts;
      Text = "Grant licence";
      ClientSize = new Size(360, accounts == null ? 170 : 380);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      MaximizeBox = MinimizeBox = ShowInTaskbar = false;
      StartPosition = FormStartPosition.CenterParent;
      var buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 35 };
      var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
      var btnOK = new Button { Text = "OK", DialogResult = DialogResult.OK };
      buttonPanel.Controls.AddRange(new Control[] { btnCancel, btnOK });
      AcceptButton = btnOK;
      CancelButton = btnCancel;
      cbLicenseType.Items.AddRange(new object[] { LicenseTypes.TPro, LicenseTypes.PM });
      cbLicenseType.SelectedIndex = 0;
      if (accounts == null)
      {
        Controls.Add(tbComputer);
        Controls.Add(new Label { Dock = DockStyle.Top, Text = "Computer name:" });
      }
      else
      {
        foreach (var account in accounts)
          clbAccounts.Items.Add(account.Value);
        Controls.Add(clbAccounts);
        Controls.Add(cbMultipleCopies);
      }
      Controls.Add(cbLicenseType);
      Controls.Add(new Label { Dock = DockStyle.Bottom, Text = "Licence:" });
      Controls.Add(dtpExpiration);
      Controls.Add(new Label { Dock = DockStyle.Bottom, Text = "Expires:" });
      Controls.Add(buttonPanel);
    }

    public string ComputerName
    {
      get { return tbComputer.Text.Trim(); }
    }

    public Guid[] SelectedAccounts
    {
      get { return clbAccounts.CheckedIndices.Cast<int>().Select(index => accounts[index].Key).ToArray(); }
    }

    public LicenseTypes LicenseType
    {
      get { return (LicenseTypes)cbLicenseType.SelectedItem; }
    }

    public bool AllowMultipleCopies
    {
      get { return cbMultipleCopies.Checked; }
    }

    /// <summary>The end of the chosen day (UTC), or none.</summary>
    public DateTime? Expiration
    {
      get { return dtpExpiration.Checked ? dtpExpiration.Value.Date.AddDays(1).AddTicks(-1).ToUniversalTime() : (DateTime?)null; }
    }
  }
}
