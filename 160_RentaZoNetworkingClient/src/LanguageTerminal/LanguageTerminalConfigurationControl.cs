/*
 * Provides the server-administration page that links a server to a Language Terminal account and
 * shows that link's state. onInit creates the server proxy, reads the config and state, and starts
 * a state monitor whose StateChanged event redraws the page through updateUISafe. The connect,
 * disconnect, retry and update-account handlers call the proxy, then write the expected connection
 * state into the monitor's CurrentState and redraw at once. Each password is encrypted with the
 * server's public key before it is sent. The default-unit settings load in the background, and
 * OnClose disposes the monitor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Bridarix.Utils;
using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Job;
using RentaZo.Common.LanguageTerminal;
using RentaZo.Common.WCFCommunication;
using RentaZo.Controls;
using RentaZo.Controls.GUIChangeTracking;
using RentaZo.Controls.Job;
using RentaZo.Controls.LanguageTerminal;
using RentaZo.Controls.WPF.Common.Status;
using RentaZo.Networking.Common.LanguageTerminal;
using RentaZo.Networking.Common.LanguageTerminal.Data;
using static RentaZo.Networking.Common.LanguageTerminal.Exceptions;
using RentaZo.Security;
using RentaZo.Utils.Gui;
using RentaZo.Utils.Gui.CommonControls;

namespace RentaZo.Networking.Client.LanguageTerminal
{
  /// <summary>
  /// A config page whose entry point is onInit. Every control it creates comes from
  /// InitializeComponent, called in the constructor.
  /// </summary>
  public class LanguageTerminalConfigurationControl : SAConfigPageBase
  {
    /// <summary>
    /// Localized texts are read once, when the type is first used, and all instances share them.
    /// </summary>
    private static readonly string connStatusBrokenText = RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.LanguageTerminal.LTConfigPage.ConnStatus.Broken");
    private static readonly string connStatusRegisteredText = RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.LanguageTerminal.LTConfigPage.ConnStatus.Registered");
    private static readonly string connStatusNotRegisteredText = RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.LanguageTerminal.LTConfigPage.ConnStatus.NotRegistered");
        
    private static readonly string connStatusBrokenMessage = RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.LanguageTerminal.LTConfigPage.ConnStatus.Broken.Message");
    private static readonly string connStatusRegisteredMessage = RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.LanguageTerminal.LTConfigPage.ConnStatus.Registered.Message");
        
    private static readonly string labelForLastError = RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.LanguageTerminal.LTConfigPage.LastErrorLabel");
    private static readonly string labelForLastSyncError = RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.LanguageTerminal.LTConfigPage.LastSyncErrorLabel");

    private static readonly string btnTextForUserSyncOn = RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.LanguageTerminal.LTConfigPage.Synchronization.Button.TurnedOn");
    private static readonly string btnTextForUserSyncOff = RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.LanguageTerminal.LTConfigPage.Synchronization.Button.TurnedOff");

    private static readonly string labelForUserSyncTurnedOn = RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.LanguageTerminal.LTConfigPage.Synchronization.Label.TurnedOn");
    private static readonly string labelForUserSyncTurnedOff = RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.LanguageTerminal.LTConfigPage.Synchronization.Label.TurnedOff");

    /// <summary>
    /// Set from the connect or update-account dialog just before use; getEncryptedLTPassword reads
    /// password, so both must be assigned before any register or update call.
    /// </summary>
    private string userName;
    private string password;
    /// <summary>
    /// Mirrors the server's user-synchronization flag; set in onInit and changed only after
    /// SetLTUserSynchronization returns.
    /// </summary>
    private bool userSync;
    private IServerLTManager serverLTManagerClient;
    /// <summary>
    /// Replaced on each onInit. Its CurrentState is the state every handler reads, and the action
    /// handlers overwrite its ConnectionState right after a server call succeeds.
    /// </summary>
    private ServerLTStateClientMonitor stateMonitor;
    /// <summary>
    /// Lets updateUISafe raise the global change event only on transitions; it starts at the enum's
    /// default value, so the first redraw raises the event unless the state equals that default.
    /// </summary>
    private LTConnectionState lastLTConnectionState;

    private IContainer components;
    private TableLayoutPanel tlpMain;
    private GroupBox groupBoxUsers;
    private Button btnResync;
    private LinkLabelEx lnkLastSynchFailed;
    private Label labLastSynchSuccessful;
    private Label label4;
    private GroupBox groupBoxConnection;
    private TableLayoutPanel tlpConnection;
    private LinkLabelEx lnkOpenProfileInLT;
    private LinkLabelEx lnkNewAccount;
    private Label lblConnectedHelp;
    private Label lblBrokenHelp;
    private Panel panel1;
    private Label labRegStatus;
    private Label label1;
    private Panel pnAccount;
    private FlowLayoutPanel flowLayoutPanel1;
    private Button btnConnect;
    private Button btnRetry;
    private Button btnUpdateAccount;
    private Button btnDisconnect;
    private TextBox txtLTUserName;
    private Label lbLTUserName;
    private GroupBox gbSettings;
    private Label lblDefaultUnit;
    private Button btnMerge;
    private Button btnToggleSync;
    private Label lblSynchLTStatus;
    private Label lblThroughPut;
    private Label lblWeights;
    private LinkLabelEx lnkWeightsDetails;
    private ElementHost elementHost1;
    private LinkLabelEx lnkEditInLT;
    private FlowLayoutPanel weightsRow;
    private RentaZo.Controls.WPF.Common.Status.StatusBar statusBar;
    private Label lblWebAddressUpdateStatus;

    public LanguageTerminalConfigurationControl()
    {
      // Localization must follow InitializeComponent, because the controls exist only after it.
      this.InitializeComponent();
      ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), (Control) this);

      // Kept hidden until updateWebAddress shows it after a successful registration.
      this.lblWebAddressUpdateStatus.Visible = false;
    }

    private void LanguageTerminalConfigurationControl_Load(object sender, EventArgs e)
    {
      lblBrokenHelp.Text = connStatusBrokenMessage;
      lblConnectedHelp.Text = connStatusRegisteredMessage;

      // The status bar shows the progress of updateDefaultUnitSettings: black and busy while
      // refreshing, green on success, red with the Failed icon on failure.
      this.statusBar.Configurations = new ConfigurationBundle
      {
        InProgress = new Configuration
        {
          Message = RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.Tabs.WeightedCounts.Status.InProgress"),
          ColorCode = "#FF000000",
          IsBusy = true
        },
        Succeeded = new Configuration
        {
          Message = RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.Tabs.WeightedCounts.Status.Succeeded"),
          ColorCode = "#FF008000",
          IsBusy = false
        },
        Failed = new Configuration
        {
          Message = RentaZoResourceManager.Instance.GetString("Server.ServerAdmin.Tabs.WeightedCounts.Status.Failed"),
          ColorCode = "#FFFF0000",
          IconKey = "Failed",
          IsBusy = false
        }
      };
    }

    protected override bool onInit()
    {
      // The proxy is created before anything else, because every later step here and in the
      // handlers goes through it.
      this.serverLTManagerClient = RemotingObjectFactory.GetServerLTManager(ServerURL);

      LTConfigAndState ltConfigAndState = this.serverLTManagerClient.GetConfigAndState();

      // A second onInit would otherwise leave the old monitor running and raising events into this
      // page.
      if (this.stateMonitor != null)
        this.stateMonitor.Dispose();

      this.stateMonitor = new ServerLTStateClientMonitor(ltConfigAndState.State, this.ServerURL);
      // Subscribing before Start means no change reported by the monitor is missed.
      this.stateMonitor.StateChanged += serverLTStateChanged;
      this.stateMonitor.Start();

      this.txtLTUserName.Text = ltConfigAndState.Config.UserName;
      this.userSync = ltConfigAndState.Config.UserSynchronizationTurnedOn;
      this.btnToggleSync.Text = this.userSync ? btnTextForUserSyncOn : btnTextForUserSyncOff;
      this.lblSynchLTStatus.Text = this.userSync ? labelForUserSyncTurnedOn : labelForUserSyncTurnedOff;
      // Merging is enabled only when the session holds the Admin role on this server.
      this.btnMerge.Enabled = ClientSessionManager.Instance.ValidateRoleUI(this.ServerURL, false, Role.Admin);

      // Async void: it returns at its first await, so onInit continues while the refresh runs.
      this.updateDefaultUnitSettings(this.stateMonitor.CurrentState.ConnectionState);

      this.updateUISafe(this.stateMonitor.CurrentState);
      return true;
    }

    /// <summary>
    /// First shows the cached settings from GetDefaultUnitSettings, then fetches fresh ones on a
    /// worker task and shows them. Because the await resumes on the calling UI context, the labels
    /// and status bar can be set directly.
    /// </summary>
    private async void updateDefaultUnitSettings(LTConnectionState ltState)
    {
      // This uses the same rule as gbSettings' visibility in updateUISafe: nothing is loaded when
      // unlinked or when the server is older than RentaZo80.
      if(ltState == LTConnectionState.NotRegistered || !ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.RentaZo80, this.ServerURL))
      {
        return;
      }

      this.setDefaultUnitSettingsLabels(this.serverLTManagerClient.GetDefaultUnitSettings());

      this.statusBar.Current = Statuses.InProgress;
      try
      {
        // A failed refresh only sets the Failed status; the cached values shown above stay on
        // screen.
        this.setDefaultUnitSettingsLabels(await Task.Factory.StartNew(() => this.serverLTManagerClient.RefreshAndGetDefaultUnitSettings()));
        this.statusBar.Current = Statuses.Succeeded;
      }
      catch (Exception)
      {
        this.statusBar.Current = Statuses.Failed;
      }
    }

    /// <summary>
    /// The unit name is computed once and reused in the throughput text. The weights row is shown
    /// only for the two weighted units, so for TotalWordCount it is hidden and lblWeights keeps its
    /// old text.
    /// </summary>
    private void setDefaultUnitSettingsLabels(LTDefaultUnitSettings settings)
    {
      string defaultUnitString = this.getDefaultUnitLocalizedString(settings.DefaultUnit);
      this.lblDefaultUnit.Text = string.Format(RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.ProjectSettings.DefaultUnit"), defaultUnitString);
      if (settings.DefaultUnit == Networking.Common.LanguageTerminal.UC3.UC3DefaultUnit.WeightedCharacterCount ||
          settings.DefaultUnit == Networking.Common.LanguageTerminal.UC3.UC3DefaultUnit.WeightedWordCount)
      {
        this.weightsRow.Visible = true;
        this.lblWeights.Text = this.getWeightedCountsLocalizedString(settings.WeightConfig);
      }
      else
      {
        this.weightsRow.Visible = false;
      }
      this.lblThroughPut.Text = this.getLinguistThroughputLocalizedString(settings.LinguistThroughput, defaultUnitString);
    }

    /// <summary>
    /// An unknown unit throws ArgumentException, which leaves the labels unchanged.
    /// </summary>
    private string getDefaultUnitLocalizedString(Networking.Common.LanguageTerminal.UC3.UC3DefaultUnit defaultUnit)
    {
      switch (defaultUnit)
      {
        case Networking.Common.LanguageTerminal.UC3.UC3DefaultUnit.TotalCharacterCount:
          return RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.ProjectSettings.Units.TotalCharacters");
        case Networking.Common.LanguageTerminal.UC3.UC3DefaultUnit.TotalWordCount:
          return RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.ProjectSettings.Units.TotalWords");
        case Networking.Common.LanguageTerminal.UC3.UC3DefaultUnit.WeightedCharacterCount:
          return RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.ProjectSettings.Units.WeightedCharacters");
        case Networking.Common.LanguageTerminal.UC3.UC3DefaultUnit.WeightedWordCount:
          return RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.ProjectSettings.Units.WeightedWords");
        default:
          throw new ArgumentException("Unknown UC3DefaultUnit");
      }
    }

    private string getWeightedCountsLocalizedString(WeightConfig weights)
    {
      // Joins the nine weights in this fixed order, each with a percent sign; for example 25, 0,
      // 10, 20, 60, 70, 80, 90, 100 gives "25% 0% 10% 20% 60% 70% 80% 90% 100%". The result fills
      // slot {0} of the resource format.
      string completeWeightList = string.Join(" ", new byte[]
      {
        weights.XTranslated,
        weights.TMHits101,
        weights.TMRepetition,
        weights.TMHits100,
        weights.TMHits95_99,
        weights.TMHits85_94,
        weights.TMHits75_84,
        weights.TMHits50_74,
        weights.TMNoHits
      }.Select(num => string.Format("{0}%", num)));
      return string.Format(RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.ProjectSettings.Weights"), completeWeightList);
    }

    private string getLinguistThroughputLocalizedString(LTDailyThroughput[] linguistThroughput, string defaultUnitLocalizedString)
    {
      // Single needs exactly one entry per activity, so a missing or repeated Translator,
      // Reviewer1 or Reviewer2 entry throws. Activities are matched by int value. The amounts fill
      // slots {0} to {2} and the unit name fills {3}.
      return string.Format(RentaZoResourceManager.Instance.GetString("Project.LanguageTerminal.ProjectSettings.LinguistThroughput"),
        linguistThroughput.Single(throughput => (int)throughput.Activity == (int)RentaZo.Networking.Common.LanguageTerminal.UC3.UC3ProjectActivities.Translator).Amount,
        linguistThroughput.Single(throughput => (int)throughput.Activity == (int)RentaZo.Networking.Common.LanguageTerminal.UC3.UC3ProjectActivities.Reviewer1).Amount,
        linguistThroughput.Single(throughput => (int)throughput.Activity == (int)RentaZo.Networking.Common.LanguageTerminal.UC3.UC3ProjectActivities.Reviewer2).Amount,
        defaultUnitLocalizedString);
    }

    private void updateUISafe(LTState ltState)
    {
      // Off the UI thread, the helper runs this method again on the UI thread, waits for it and
      // returns true, so the rest of the body only runs on the UI thread.
      if (InvokeHelper.SyncInvokeIfRequiredAndReturnTrueIfDone(this, (Action)(() => this.updateUISafe(ltState))))
        return;
      // The settings group appears only on servers at RentaZo80 or later and only while the
      // server is linked, whether Registered or Broken.
      this.gbSettings.Visible = ClientSessionManager.Instance.IsServerVersionMinimum(ServerMinVersions.RentaZo80, ServerURL) && ltState.ConnectionState != LTConnectionState.NotRegistered;
      // Each state sets the visibility of every state-dependent control, so a redraw fully
      // replaces the previous state's layout. An unknown state throws before the change event is
      // raised.
      switch (ltState.ConnectionState)
      {
        case LTConnectionState.NotRegistered:
          this.labRegStatus.Text = connStatusNotRegisteredText;
          this.labRegStatus.ForeColor = SystemColors.ControlText;
          this.pnAccount.Visible = false;
          // Unlinked: the user name is cleared, and only Connect and the new-account link remain
          // as actions.
          this.txtLTUserName.Clear();
          this.btnConnect.Visible = true;
          this.btnRetry.Visible = false;
          this.btnUpdateAccount.Visible = false;
          this.btnDisconnect.Visible = false;
          this.groupBoxUsers.Visible = false;
          this.lnkNewAccount.Visible = true;
          this.lnkOpenProfileInLT.Visible = false;
          this.lblBrokenHelp.Visible = false;
          this.lblConnectedHelp.Visible = false;
          break;
        case LTConnectionState.Connected:
          this.labRegStatus.Text = connStatusRegisteredText;
          this.labRegStatus.ForeColor = SystemColors.ControlText;
          this.pnAccount.Visible = true;
          this.btnConnect.Visible = false;
          // While connected, Retry and Update account stay visible but are disabled; only
          // Disconnect can be used.
          this.btnRetry.Enabled = false;
          this.btnRetry.Visible = true;
          this.btnUpdateAccount.Enabled = false;
          this.btnUpdateAccount.Visible = true;
          this.btnDisconnect.Enabled = true;
          this.btnDisconnect.Visible = true;
          this.groupBoxUsers.Visible = true;
          this.lnkNewAccount.Visible = false;
          this.lnkOpenProfileInLT.Visible = true;
          this.lblBrokenHelp.Visible = false;
          this.lblConnectedHelp.Visible = true;
          // Never hides both the success label and the failure link; Success and Failed each show
          // exactly one of them.
          switch (ltState.LastSynchUsersResult)
          {
            case SynchLTUsersResult.Never:
              this.labLastSynchSuccessful.Visible = this.lnkLastSynchFailed.Visible = false;
              break;
            case SynchLTUsersResult.Success:
              this.labLastSynchSuccessful.Visible = true;
              this.lnkLastSynchFailed.Visible = false;
              break;
            case SynchLTUsersResult.Failed:
              this.labLastSynchSuccessful.Visible = false;
              this.lnkLastSynchFailed.Visible = true;
              break;
            default:
              throw new ArgumentOutOfRangeException("LastSynchUsersResult");
          }
          break;
        case LTConnectionState.BrokenLost:
          this.labRegStatus.Text = connStatusBrokenText;
          // The red status marks the broken link. Retry and Update account are enabled here as the
          // ways to recover.
          this.labRegStatus.ForeColor = Color.Red;
          this.pnAccount.Visible = true;
          this.btnConnect.Visible = false;
          this.btnRetry.Enabled = true;
          this.btnRetry.Visible = true;
          this.btnUpdateAccount.Enabled = true;
          this.btnUpdateAccount.Visible = true;
          this.btnDisconnect.Enabled = true;
          this.btnDisconnect.Visible = true;
          this.groupBoxUsers.Visible = true;
          this.lnkNewAccount.Visible = false;
          this.lnkOpenProfileInLT.Visible = false;
          this.lblConnectedHelp.Visible = false;
          this.lblBrokenHelp.Visible = true;
          switch (ltState.LastSynchUsersResult)
          {
            case SynchLTUsersResult.Never:
              this.labLastSynchSuccessful.Visible = this.lnkLastSynchFailed.Visible = false;
              break;
            case SynchLTUsersResult.Success:
              this.labLastSynchSuccessful.Visible = true;
              this.lnkLastSynchFailed.Visible = false;
              break;
            case SynchLTUsersResult.Failed:
              this.labLastSynchSuccessful.Visible = false;
              this.lnkLastSynchFailed.Visible = true;
              break;
            default:
              throw new ArgumentOutOfRangeException("LastSynchUsersResult");
          }
          break;
        default:
          throw new ArgumentOutOfRangeException("ConnectionState");
      }

      // Only a change of state raises the event, and its flag is true only for Connected; for
      // example Connected to BrokenLost raises it with false, and a repeated BrokenLost raises
      // nothing.
      if (this.lastLTConnectionState != ltState.ConnectionState)
      {
        GuiEventSources.ServerLTConnectionStateChanged.Raise(new LTConnectionStateChangeEventArgs(ltState.ConnectionState == LTConnectionState.Connected, this.ServerURL));
      }
      this.lastLTConnectionState = ltState.ConnectionState;
    }

    /// <summary>
    /// It may be raised on any thread; updateUISafe marshals to the UI thread itself.
    /// </summary>
    private void serverLTStateChanged(object sender, EventArgs e)
    {
      this.updateUISafe(this.stateMonitor.CurrentState);
    }

    /// <summary>
    /// Nothing is pending to apply, because every action on this page calls the server as soon as
    /// it is made.
    /// </summary>
    protected override bool onApply()
    {
      return true;
    }

    public override void OnClose()
    {
      // Requires onInit to have run, because stateMonitor is null before that.
      this.stateMonitor.Dispose();
    }

    private void lnkLastSynchFailed_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // A missing error message is shown as an empty text rather than passing null to the form.
      using (LastErrorMessageForm lastErrorMessageForm = new LastErrorMessageForm(labelForLastSyncError, this.stateMonitor.CurrentState.LastSynchUsersErrorMessage ?? ""))
        lastErrorMessageForm.ShowDialog((IWin32Window) this);
    }

    private void lnkOpenProfileInLT_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      this.openLTPage(AuthenticatedLink.Profile);
    }

    /// <summary>
    /// Opens a signed-in page of the server's Language Terminal account in the browser; the server gives its link.
    /// </summary>
    private void openLTPage(AuthenticatedLink link)
    {
      // Process.Start on a URL opens it in the default browser.
      System.Diagnostics.Process.Start(this.serverLTManagerClient.GetAuthenticatedLink(new GetAuthenticatedLinkRequest(link)).Url);
    }

    private void lnkNewAccount_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // The wizard only creates an account; on OK its user name is shown, but the server is not
      // linked until Connect is used.
      LanguageTerminalAccountWizardForm wizardForm = new LanguageTerminalAccountWizardForm();
      using (wizardForm)
      {
        wizardForm.InitializeForSANewUserRegistration();
        if (wizardForm.ShowDialog() != DialogResult.OK)
          return;
        this.txtLTUserName.Text = wizardForm.NewUserName;
      }
    }

    private void btnConnect_Click(object sender, EventArgs e)
    {
      using (ConnectToLanguageTerminalForm terminalForm = new ConnectToLanguageTerminalForm())
      {
        // Any result but OK closes the dialog without storing credentials or contacting the
        // server.
        DialogResult dialogResult = terminalForm.ShowDialog();
        switch (dialogResult)
        {
          case DialogResult.OK:
            this.userName = terminalForm.UserName;
            this.password = terminalForm.Password;
            this.connect();
            break;
        }
      }
    }

    private void btnDisconnect_Click(object sender, EventArgs e)
    {
      // Disconnecting needs an explicit OK; Cancel or closing the box leaves the link as is.
      if (MessageBox.Show((IWin32Window) this, RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.LanguageTerminal.LTConfigPage.DisconnectFromLT.Message"), RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.LanguageTerminal.LTConfigPage.DisconnectFromLT.Header"), MessageBoxButtons.OKCancel) != DialogResult.OK)
        return;
      this.disconnect();
    }

    private void btnRetry_Click(object sender, EventArgs e)
    {
      // A fresh proxy for the same URL is used here. If RestoreConnection throws, the lines below
      // do not run and the local state stays as it was.
      RemotingObjectFactory.GetServerLTManager(this.ServerURL).RestoreConnection();
      // Writes the state locally instead of waiting for the monitor, so the page shows Connected
      // and reloads the settings at once.
      this.stateMonitor.CurrentState.ConnectionState = LTConnectionState.Connected;
      this.updateDefaultUnitSettings(this.stateMonitor.CurrentState.ConnectionState);
      this.updateUISafe(this.stateMonitor.CurrentState);
    }

    private void btnResync_Click(object sender, EventArgs e)
    {
      // Blocks until the progress form is closed, so the page is not used during the user sync.
      ClientJobExecuter.ExecuteWithProgressForm_WaitForProgressFormClose((JobBaseWithExecutionContext<IGuiContextProgressForm>) new SyncLTUsersClientJob(this.ServerURL, true), this.ParentForm);
    }

    private void connect()
    {
      // Registration only happens from NotRegistered; in any other state this method does nothing.
      if (this.stateMonitor.CurrentState.ConnectionState == LTConnectionState.NotRegistered)
      {
        try
        {
          RegisterQuaroRexResponse response = this.serverLTManagerClient.RegisterQuaroRex(new RegisterQuaroRexRequest(this.userName, this.getEncryptedLTPassword()));
          switch (response.Result)
          {
            case RegisterQuaroRexResult.Success:
              this.txtLTUserName.Text = this.userName;
              // After a successful registration the local state is set first, so the settings load
              // and the redraw both see Connected.
              this.stateMonitor.CurrentState.ConnectionState = LTConnectionState.Connected;
              this.updateDefaultUnitSettings(this.stateMonitor.CurrentState.ConnectionState);
              this.updateUISafe(this.stateMonitor.CurrentState);
              if (response.AreDifferentWeightsConfiguredInLT)
              {
                string msg = RentaZoResourceManager.Instance.GetString("Server.ServerAdministratorForm.RegisterToLT.DifferentWCCSettingsInLT");
                // Shown through SyncInvoke so the warning box is created on the UI thread.
                InvokeHelper.SyncInvoke(this, () => MessageBox.Show(ParentForm, msg, AppDefines.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning));
              }

              break;
            case RegisterQuaroRexResult.InvalidCredential:
              MessageBox.Show((IWin32Window) this, RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.LanguageTerminal.LTConfigPage.RegisterServerLoginFailed.Message"), RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.LanguageTerminal.LTConfigPage.RegisterServerLoginFailed.Header"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
              break;
            case RegisterQuaroRexResult.QuaroRexAlreadyRegistered:
              MessageBox.Show((IWin32Window) this, RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.LanguageTerminal.LTConfigPage.RegisterServerQuaroRexAlreadyRegistered.Message"), RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.LanguageTerminal.LTConfigPage.RegisterServerQuaroRexAlreadyRegistered.Header"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
              break;
            case RegisterQuaroRexResult.UserAlreadyRegisteredAnOtherQuaroRex:
              MessageBox.Show((IWin32Window) this, RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.LanguageTerminal.LTConfigPage.RegisterServerUserAlreadyRegistered.Message"), RentaZoResourceManager.Instance.GetString("RentaZo.Networking.Client.LanguageTerminal.LTConfigPage.RegisterServerUserAlreadyRegistered.Header"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
              break;
            default:
              // An unknown result throws into the catch below, which refreshes the state and
              // rethrows.
              throw new ArgumentOutOfRangeException();
          }
        }
        catch (Exception)
        {
          // After any failure the real state is reread from the server so the page does not show a
          // guess, and the exception is then rethrown to the caller.
          this.stateMonitor.ForceUpdateState();
          this.updateUISafe(this.stateMonitor.CurrentState);
          throw;
        }

        // Reached for every result that does not throw, but updateWebAddress returns unless the
        // state is Connected, so only Success saves the web address.
        this.updateWebAddress();
      }
    }

    /// <summary>
    /// A normal unregister is tried first. A ConnectToLTException offers a forced disconnect
    /// instead, and any other exception refreshes the real state and rethrows. An exception thrown
    /// inside the first catch block is not handled by the second one.
    /// </summary>
    private void disconnect()
    {
      try
      {
        this.serverLTManagerClient.UnregisterQuaroRex();
        this.stateMonitor.CurrentState.ConnectionState = LTConnectionState.NotRegistered;
        this.updateUISafe(this.stateMonitor.CurrentState);
      }
      catch (ConnectToLTException)
      {
        using (ForceDisconnectFromLTForm form = new ForceDisconnectFromLTForm())
        {
          DialogResult dialogResult = form.ShowDialog(this.ParentForm);

          // Because of short-circuiting, the version check and its message box appear only after
          // the user chose OK.
          if (dialogResult == DialogResult.OK && this.isServerSupported(ServerMinVersions.RentaZo78100))
          {
            this.serverLTManagerClient.ForceUnregister();
            this.stateMonitor.CurrentState.ConnectionState = LTConnectionState.NotRegistered;
            this.updateUISafe(this.stateMonitor.CurrentState);
          }
        }
      }
      catch (Exception)
      {
        this.stateMonitor.ForceUpdateState();
        this.updateUISafe(this.stateMonitor.CurrentState);
        throw;
      }
    }

    private void btnUpdateAccount_Click(object sender, EventArgs e)
    {
      // Updating the account needs a server at RentaZo78100 or later; otherwise an error box is
      // shown and nothing changes.
      if (!this.isServerSupported(ServerMinVersions.RentaZo78100))
      {
        return;
      }

      using (ConnectToLanguageTerminalForm terminalForm = new ConnectToLanguageTerminalForm())
      {
        DialogResult dialogResult = terminalForm.ShowDialog();
        switch (dialogResult)
        {
          case DialogResult.OK:
            this.userName = terminalForm.UserName;
            this.password = terminalForm.Password;
            this.txtLTUserName.Text = this.userName;
            // Sends the new user name and encrypted password, then marks the state Connected
            // locally and reloads the settings and layout.
            this.serverLTManagerClient.TryUpdateAccount(new RegisterQuaroRexRequest(this.userName, this.getEncryptedLTPassword()));
            this.stateMonitor.CurrentState.ConnectionState = LTConnectionState.Connected;
            this.updateDefaultUnitSettings(this.stateMonitor.CurrentState.ConnectionState);
            this.updateUISafe(this.stateMonitor.CurrentState);
            break;
        }
      }
    }

    private byte[] getEncryptedLTPassword()
    {
      // The server's public key is fetched on every call, so the encryption always uses the key
      // the server reports at that moment.
      var serverPublicKey = RemotingObjectFactory.GetSecurityManager(this.ServerURL).GetServerPublicKey();
      byte[] cipherBytes = ParameterEncryptor.Encrypt(serverPublicKey.Key, this.password);
      return cipherBytes;
    }

    private bool isServerSupported(RentaZoVersion minimumVersion)
    {
      // On an older server it shows an error box naming the needed version and returns false;
      // every caller returns at once in that case.
      if (ClientSessionManager.Instance.IsServerVersionMinimum(minimumVersion, this.ServerURL))
      {
        return true;
      }

      MessageBox.Show(
        string.Format(RentaZoResourceManager.Instance.GetString("NotSupportedVersion.Server.HigherNeeded.Text"), minimumVersion.ToString()),
        RentaZoResourceManager.Instance.GetString("NotSupportedVersion.Server.Caption"),
        MessageBoxButtons.OK, MessageBoxIcon.Error);
      return false;
    }

    private void btnMerge_Click(object sender, EventArgs e)
    {
      if (!this.isServerSupported(ServerMinVersions.UserMergeSync))
      {
        return;
      }

      // Merging requires a server that supports UserMergeSync, checked above.
      using (var userMergeForm = new UserMerge.UserMergeDialog(this.ServerURL))
        userMergeForm.ShowDialog();
    }

    private void btnToggleSync_Click(object sender, EventArgs e)
    {
      if (!this.isServerSupported(ServerMinVersions.UserMergeSync))
      {
        return;
      }

      // The field and the button and label texts change only after
      // SetLTUserSynchronization returns.
      bool newUserSync = !this.userSync;
      this.serverLTManagerClient.SetLTUserSynchronization(new LTUserSynchronization(newUserSync));
      this.userSync = newUserSync;
      this.btnToggleSync.Text = this.userSync ? btnTextForUserSyncOn : btnTextForUserSyncOff;
      this.lblSynchLTStatus.Text = this.userSync ? labelForUserSyncTurnedOn : labelForUserSyncTurnedOff;
    }

    private void lnkWeightsDetails_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      (saForm as ServerAdministratorForm)?.SelectPage("WeightedCounts");
    }

    private void lnkEditInLT_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // Opens the signed-in project page, through the same server-supplied link path as the
      // profile link.
      this.openLTPage(AuthenticatedLink.Project);
    }

    private async void updateWebAddress()
    {
      // Runs only when Connected, so a failed or skipped registration never starts a web-address
      // update.
      if (this.stateMonitor.CurrentState.ConnectionState != LTConnectionState.Connected)
      {
        return;
      }

      this.lblWebAddressUpdateStatus.Visible = true;
      this.lblWebAddressUpdateStatus.Text = RentaZoResourceManager.Instance.GetString("LanguageTerminal.UpdatingWebAddress");

      try
      {
        // The update runs on a worker task. The await resumes on the UI context, and the label
        // then stays visible showing the outcome.
        await Task.Factory.StartNew(() => this.serverLTManagerClient.UpdateWebAddress());
        this.lblWebAddressUpdateStatus.Text = RentaZoResourceManager.Instance.GetString("LanguageTerminal.WebAddressSavedSuccessfully");
      }
      catch (Exception ex)
      {
        // The exception's message is appended to the localized failure text so the cause appears
        // in the label.
        this.lblWebAddressUpdateStatus.Text = RentaZoResourceManager.Instance.GetString("LanguageTerminal.FailedToSaveWebAddress") + " " + ex.Message;
      }
    }

    protected override void Dispose(bool disposing)
    {
      // Only the designer components are disposed here; the state monitor is disposed in OnClose.
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the three rows of tlpMain: connection in row 0, users in row 1, settings in row 2. It
    /// also wires the click handlers and the Load handler that configures the help texts and status
    /// bar.
    /// </summary>
    private void InitializeComponent()
    {
      this.tlpMain = new TableLayoutPanel();
      this.groupBoxUsers = new GroupBox();
      this.btnMerge = new Button();
      this.btnToggleSync = new Button();
      this.lblSynchLTStatus = new Label();
      this.btnResync = new Button();
      this.lnkLastSynchFailed = new LinkLabelEx();
      this.labLastSynchSuccessful = new Label();
      this.label4 = new Label();
      this.groupBoxConnection = new GroupBox();
      this.tlpConnection = new TableLayoutPanel();
      this.flowLayoutPanel1 = new FlowLayoutPanel();
      this.btnConnect = new Button();
      this.btnRetry = new Button();
      this.btnUpdateAccount = new Button();
      this.btnDisconnect = new Button();
      this.lnkOpenProfileInLT = new LinkLabelEx();
      this.lnkNewAccount = new LinkLabelEx();
      this.lblConnectedHelp = new Label();
      this.lblBrokenHelp = new Label();
      this.panel1 = new Panel();
      this.labRegStatus = new Label();
      this.label1 = new Label();
      this.pnAccount = new Panel();
      this.txtLTUserName = new TextBox();
      this.lbLTUserName = new Label();
      this.lblWebAddressUpdateStatus = new Label();
      this.gbSettings = new GroupBox();
      this.weightsRow = new FlowLayoutPanel();
      this.lblWeights = new Label();
      this.lnkWeightsDetails = new LinkLabelEx();
      this.lnkEditInLT = new LinkLabelEx();
      this.elementHost1 = new ElementHost();
      this.statusBar = new RentaZo.Controls.WPF.Common.Status.StatusBar();
      this.lblThroughPut = new Label();
      this.lblDefaultUnit = new Label();
      this.tlpMain.SuspendLayout();
      this.groupBoxUsers.SuspendLayout();
      this.groupBoxConnection.SuspendLayout();
      this.tlpConnection.SuspendLayout();
      this.flowLayoutPanel1.SuspendLayout();
      this.panel1.SuspendLayout();
      this.pnAccount.SuspendLayout();
      this.gbSettings.SuspendLayout();
      this.weightsRow.SuspendLayout();
      this.SuspendLayout();
      // 
      // tlpMain
      // 
      this.tlpMain.ColumnCount = 1;
      this.tlpMain.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      this.tlpMain.Controls.Add(this.groupBoxUsers, 0, 1);
      this.tlpMain.Controls.Add(this.groupBoxConnection, 0, 0);
      this.tlpMain.Controls.Add(this.gbSettings, 0, 2);
      this.tlpMain.Dock = DockStyle.Fill;
      this.tlpMain.Location = new Point(0, 0);
      this.tlpMain.Name = "tlpMain";
      this.tlpMain.RowCount = 3;
      this.tlpMain.RowStyles.Add(new RowStyle());
      this.tlpMain.RowStyles.Add(new RowStyle());
      this.tlpMain.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
      this.tlpMain.Size = new Size(799, 520);
      this.tlpMain.TabIndex = 0;
      // 
      // groupBoxUsers
      // 
      this.groupBoxUsers.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.groupBoxUsers.Controls.Add(this.btnMerge);
      this.groupBoxUsers.Controls.Add(this.btnToggleSync);
      this.groupBoxUsers.Controls.Add(this.lblSynchLTStatus);
      this.groupBoxUsers.Controls.Add(this.btnResync);
      this.groupBoxUsers.Controls.Add(this.lnkLastSynchFailed);
      this.groupBoxUsers.Controls.Add(this.labLastSynchSuccessful);
      this.groupBoxUsers.Controls.Add(this.label4);
      this.groupBoxUsers.Location = new Point(3, 251);
      this.groupBoxUsers.Margin = new Padding(3, 13, 3, 3);
      this.groupBoxUsers.Name = "groupBoxUsers";
      this.groupBoxUsers.Size = new Size(793, 110);
      this.groupBoxUsers.TabIndex = 1;
      this.groupBoxUsers.TabStop = false;
      this.groupBoxUsers.Text = "Internal users and vendors";
      // 
      // btnMerge
      // 
      this.btnMerge.Location = new Point(8, 80);
      this.btnMerge.Name = "btnMerge";
      this.btnMerge.Size = new Size(424, 23);
      this.btnMerge.TabIndex = 6;
      this.btnMerge.Text = "Merge rentaZo TMS users with Language Terminal users and vendors";
      this.btnMerge.UseVisualStyleBackColor = true;
      this.btnMerge.Click += new EventHandler(this.btnMerge_Click);
      // 
      // btnToggleSync
      // 
      this.btnToggleSync.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.btnToggleSync.Location = new Point(640, 48);
      this.btnToggleSync.Name = "btnToggleSync";
      this.btnToggleSync.Size = new Size(140, 23);
      this.btnToggleSync.TabIndex = 5;
      this.btnToggleSync.Text = "Turn synchronization OFF";
      this.btnToggleSync.UseVisualStyleBackColor = true;
      this.btnToggleSync.Click += new EventHandler(this.btnToggleSync_Click);
      // 
      // lblSynchLTStatus
      // 
      this.lblSynchLTStatus.Location = new Point(7, 53);
      this.lblSynchLTStatus.Name = "lblSynchLTStatus";
      this.lblSynchLTStatus.Size = new Size(480, 13);
      this.lblSynchLTStatus.TabIndex = 4;
      this.lblSynchLTStatus.Text = "Synchronizing full name and e-mail with Language Terminal ON";
      // 
      // btnResync
      // 
      this.btnResync.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.btnResync.Location = new Point(668, 20);
      this.btnResync.Name = "btnResync";
      this.btnResync.Size = new Size(112, 23);
      this.btnResync.TabIndex = 2;
      this.btnResync.Text = "Re-synchronize";
      this.btnResync.UseVisualStyleBackColor = true;
      this.btnResync.Click += new EventHandler(this.btnResync_Click);
      // 
      // lnkLastSynchFailed
      // 
      this.lnkLastSynchFailed.ActiveLinkColor = Color.FromArgb(0, 0, 192);
      this.lnkLastSynchFailed.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
      this.lnkLastSynchFailed.ForeColor = Color.FromArgb(0, 0, 192);
      this.lnkLastSynchFailed.LinkArea = new LinkArea(0, 7);
      this.lnkLastSynchFailed.LinkBehavior = LinkBehavior.NeverUnderline;
      this.lnkLastSynchFailed.LinkColor = Color.FromArgb(0, 0, 192);
      this.lnkLastSynchFailed.Location = new Point(180, 25);
      this.lnkLastSynchFailed.Name = "lnkLastSynchFailed";
      this.lnkLastSynchFailed.Size = new Size(168, 13);
      this.lnkLastSynchFailed.TabIndex = 1;
      this.lnkLastSynchFailed.TabStop = true;
      this.lnkLastSynchFailed.Text = "Failed";
      this.lnkLastSynchFailed.UseCompatibleTextRendering = true;
      this.lnkLastSynchFailed.Visible = false;
      this.lnkLastSynchFailed.VisitedLinkColor = Color.FromArgb(0, 0, 192);
      this.lnkLastSynchFailed.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkLastSynchFailed_LinkClicked);
      // 
      // labLastSynchSuccessful
      // 
      this.labLastSynchSuccessful.Location = new Point(180, 24);
      this.labLastSynchSuccessful.Name = "labLastSynchSuccessful";
      this.labLastSynchSuccessful.Size = new Size(168, 13);
      this.labLastSynchSuccessful.TabIndex = 3;
      this.labLastSynchSuccessful.Text = "Successful";
      // 
      // label4
      // 
      this.label4.Location = new Point(7, 25);
      this.label4.Name = "label4";
      this.label4.Size = new Size(168, 13);
      this.label4.TabIndex = 0;
      this.label4.Text = "Last synchronization";
      // 
      // groupBoxConnection
      // 
      this.groupBoxConnection.AutoSize = true;
      this.groupBoxConnection.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      this.groupBoxConnection.Controls.Add(this.tlpConnection);
      this.groupBoxConnection.Dock = DockStyle.Fill;
      this.groupBoxConnection.Location = new Point(3, 3);
      this.groupBoxConnection.Margin = new Padding(3, 3, 3, 0);
      this.groupBoxConnection.Name = "groupBoxConnection";
      this.groupBoxConnection.Padding = new Padding(3, 3, 3, 0);
      this.groupBoxConnection.Size = new Size(793, 235);
      this.groupBoxConnection.TabIndex = 0;
      this.groupBoxConnection.TabStop = false;
      this.groupBoxConnection.Text = "Connection";
      // 
      // tlpConnection
      // 
      this.tlpConnection.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.tlpConnection.AutoSize = true;
      this.tlpConnection.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      this.tlpConnection.ColumnCount = 1;
      this.tlpConnection.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      this.tlpConnection.Controls.Add(this.flowLayoutPanel1, 0, 2);
      this.tlpConnection.Controls.Add(this.lnkOpenProfileInLT, 0, 5);
      this.tlpConnection.Controls.Add(this.lnkNewAccount, 0, 6);
      this.tlpConnection.Controls.Add(this.lblConnectedHelp, 0, 3);
      this.tlpConnection.Controls.Add(this.lblBrokenHelp, 0, 4);
      this.tlpConnection.Controls.Add(this.panel1, 0, 0);
      this.tlpConnection.Controls.Add(this.pnAccount, 0, 1);
      this.tlpConnection.Controls.Add(this.lblWebAddressUpdateStatus, 0, 7);
      this.tlpConnection.Location = new Point(4, 16);
      this.tlpConnection.Margin = new Padding(0);
      this.tlpConnection.Name = "tlpConnection";
      this.tlpConnection.RowCount = 8;
      this.tlpConnection.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
      this.tlpConnection.RowStyles.Add(new RowStyle());
      this.tlpConnection.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
      this.tlpConnection.RowStyles.Add(new RowStyle());
      this.tlpConnection.RowStyles.Add(new RowStyle());
      this.tlpConnection.RowStyles.Add(new RowStyle());
      this.tlpConnection.RowStyles.Add(new RowStyle());
      this.tlpConnection.RowStyles.Add(new RowStyle());
      this.tlpConnection.Size = new Size(781, 206);
      this.tlpConnection.TabIndex = 0;
      // 
      // flowLayoutPanel1
      // 
      this.flowLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.flowLayoutPanel1.Controls.Add(this.btnConnect);
      this.flowLayoutPanel1.Controls.Add(this.btnRetry);
      this.flowLayoutPanel1.Controls.Add(this.btnUpdateAccount);
      this.flowLayoutPanel1.Controls.Add(this.btnDisconnect);
      this.flowLayoutPanel1.Location = new Point(0, 73);
      this.flowLayoutPanel1.Margin = new Padding(0, 3, 0, 3);
      this.flowLayoutPanel1.Name = "flowLayoutPanel1";
      this.flowLayoutPanel1.Size = new Size(781, 30);
      this.flowLayoutPanel1.TabIndex = 2;
      // 
      // btnConnect
      // 
      this.btnConnect.Location = new Point(3, 3);
      this.btnConnect.Name = "btnConnect";
      this.btnConnect.Size = new Size(112, 23);
      this.btnConnect.TabIndex = 0;
      this.btnConnect.Text = "Connect server";
      this.btnConnect.UseVisualStyleBackColor = true;
      this.btnConnect.Click += new EventHandler(this.btnConnect_Click);
      // 
      // btnRetry
      // 
      this.btnRetry.Location = new Point(121, 3);
      this.btnRetry.Name = "btnRetry";
      this.btnRetry.Size = new Size(112, 23);
      this.btnRetry.TabIndex = 1;
      this.btnRetry.Text = "Retry";
      this.btnRetry.UseVisualStyleBackColor = true;
      this.btnRetry.Click += new EventHandler(this.btnRetry_Click);
      // 
      // btnUpdateAccount
      // 
      this.btnUpdateAccount.Location = new Point(239, 3);
      this.btnUpdateAccount.Name = "btnUpdateAccount";
      this.btnUpdateAccount.Size = new Size(112, 23);
      this.btnUpdateAccount.TabIndex = 2;
      this.btnUpdateAccount.Text = "Update account";
      this.btnUpdateAccount.UseVisualStyleBackColor = true;
      this.btnUpdateAccount.Click += new EventHandler(this.btnUpdateAccount_Click);
      // 
      // btnDisconnect
      // 
      this.btnDisconnect.Location = new Point(357, 3);
      this.btnDisconnect.Name = "btnDisconnect";
      this.btnDisconnect.Size = new Size(112, 23);
      this.btnDisconnect.TabIndex = 3;
      this.btnDisconnect.Text = "Disconnect";
      this.btnDisconnect.UseVisualStyleBackColor = true;
      this.btnDisconnect.Click += new EventHandler(this.btnDisconnect_Click);
      // 
      // lnkOpenProfileInLT
      // 
      this.lnkOpenProfileInLT.ActiveLinkColor = Color.FromArgb(0, 0, 192);
      this.lnkOpenProfileInLT.Dock = DockStyle.Fill;
      this.lnkOpenProfileInLT.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
      this.lnkOpenProfileInLT.ForeColor = Color.FromArgb(0, 0, 192);
      this.lnkOpenProfileInLT.LinkArea = new LinkArea(0, 42);
      this.lnkOpenProfileInLT.LinkBehavior = LinkBehavior.NeverUnderline;
      this.lnkOpenProfileInLT.LinkColor = Color.FromArgb(0, 0, 192);
      this.lnkOpenProfileInLT.Location = new Point(3, 153);
      this.lnkOpenProfileInLT.Name = "lnkOpenProfileInLT";
      this.lnkOpenProfileInLT.Size = new Size(775, 20);
      this.lnkOpenProfileInLT.TabIndex = 5;
      this.lnkOpenProfileInLT.TabStop = true;
      this.lnkOpenProfileInLT.Text = "Open Language Terminal profile in browser";
      this.lnkOpenProfileInLT.UseCompatibleTextRendering = true;
      this.lnkOpenProfileInLT.VisitedLinkColor = Color.FromArgb(0, 0, 192);
      this.lnkOpenProfileInLT.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkOpenProfileInLT_LinkClicked);
      // 
      // lnkNewAccount
      // 
      this.lnkNewAccount.ActiveLinkColor = Color.FromArgb(0, 0, 192);
      this.lnkNewAccount.Dock = DockStyle.Fill;
      this.lnkNewAccount.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(238)));
      this.lnkNewAccount.ForeColor = Color.FromArgb(0, 0, 192);
      this.lnkNewAccount.LinkArea = new LinkArea(0, 37);
      this.lnkNewAccount.LinkBehavior = LinkBehavior.NeverUnderline;
      this.lnkNewAccount.LinkColor = Color.FromArgb(0, 0, 192);
      this.lnkNewAccount.Location = new Point(3, 173);
      this.lnkNewAccount.Name = "lnkNewAccount";
      this.lnkNewAccount.Size = new Size(775, 20);
      this.lnkNewAccount.TabIndex = 6;
      this.lnkNewAccount.TabStop = true;
      this.lnkNewAccount.Text = "Create new Language Terminal profile";
      this.lnkNewAccount.UseCompatibleTextRendering = true;
      this.lnkNewAccount.VisitedLinkColor = Color.FromArgb(0, 0, 192);
      this.lnkNewAccount.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkNewAccount_LinkClicked);
      // 
      // lblConnectedHelp
      // 
      this.lblConnectedHelp.Dock = DockStyle.Fill;
      this.lblConnectedHelp.Location = new Point(3, 110);
      this.lblConnectedHelp.Name = "lblConnectedHelp";
      this.lblConnectedHelp.Size = new Size(775, 30);
      this.lblConnectedHelp.TabIndex = 3;
      // 
      // lblBrokenHelp
      // 
      this.lblBrokenHelp.AutoSize = true;
      this.lblBrokenHelp.Dock = DockStyle.Fill;
      this.lblBrokenHelp.Location = new Point(3, 140);
      this.lblBrokenHelp.Name = "lblBrokenHelp";
      this.lblBrokenHelp.Size = new Size(775, 13);
      this.lblBrokenHelp.TabIndex = 4;
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.labRegStatus);
      this.panel1.Controls.Add(this.label1);
      this.panel1.Dock = DockStyle.Fill;
      this.panel1.Location = new Point(3, 3);
      this.panel1.Name = "panel1";
      this.panel1.Size = new Size(775, 34);
      this.panel1.TabIndex = 0;
      // 
      // labRegStatus
      // 
      this.labRegStatus.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.labRegStatus.Location = new Point(237, 0);
      this.labRegStatus.Name = "labRegStatus";
      this.labRegStatus.Size = new Size(536, 30);
      this.labRegStatus.TabIndex = 1;
      this.labRegStatus.Text = "Connected";
      this.labRegStatus.TextAlign = ContentAlignment.MiddleLeft;
      // 
      // label1
      // 
      this.label1.Location = new Point(4, 8);
      this.label1.Name = "label1";
      this.label1.Size = new Size(230, 20);
      this.label1.TabIndex = 0;
      this.label1.Text = "Connection status";
      // 
      // pnAccount
      // 
      this.pnAccount.Controls.Add(this.txtLTUserName);
      this.pnAccount.Controls.Add(this.lbLTUserName);
      this.pnAccount.Dock = DockStyle.Fill;
      this.pnAccount.Location = new Point(3, 40);
      this.pnAccount.Margin = new Padding(3, 0, 3, 0);
      this.pnAccount.Name = "pnAccount";
      this.pnAccount.Size = new Size(775, 30);
      this.pnAccount.TabIndex = 1;
      // 
      // txtLTUserName
      // 
      this.txtLTUserName.Enabled = false;
      this.txtLTUserName.Location = new Point(237, 2);
      this.txtLTUserName.Name = "txtLTUserName";
      this.txtLTUserName.Size = new Size(332, 20);
      this.txtLTUserName.TabIndex = 1;
      // 
      // lbLTUserName
      // 
      this.lbLTUserName.Location = new Point(4, 4);
      this.lbLTUserName.Name = "lbLTUserName";
      this.lbLTUserName.Size = new Size(230, 20);
      this.lbLTUserName.TabIndex = 0;
      this.lbLTUserName.Text = "Language Terminal user name or e-mail";
      // 
      // lblWebAddressUpdateStatus
      // 
      this.lblWebAddressUpdateStatus.AutoSize = true;
      this.lblWebAddressUpdateStatus.Location = new Point(3, 193);
      this.lblWebAddressUpdateStatus.Name = "lblWebAddressUpdateStatus";
      this.lblWebAddressUpdateStatus.Size = new Size(113, 13);
      this.lblWebAddressUpdateStatus.TabIndex = 7;
      this.lblWebAddressUpdateStatus.Text = "Updating web address";
      // 
      // gbSettings
      // 
      this.gbSettings.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.gbSettings.Controls.Add(this.weightsRow);
      this.gbSettings.Controls.Add(this.lnkEditInLT);
      this.gbSettings.Controls.Add(this.elementHost1);
      this.gbSettings.Controls.Add(this.lblThroughPut);
      this.gbSettings.Controls.Add(this.lblDefaultUnit);
      this.gbSettings.Location = new Point(3, 377);
      this.gbSettings.Margin = new Padding(3, 13, 3, 3);
      this.gbSettings.Name = "gbSettings";
      this.gbSettings.Size = new Size(793, 116);
      this.gbSettings.TabIndex = 2;
      this.gbSettings.TabStop = false;
      this.gbSettings.Text = "Settings";
      // 
      // weightsRow
      // 
      this.weightsRow.AutoSize = true;
      this.weightsRow.Controls.Add(this.lblWeights);
      this.weightsRow.Controls.Add(this.lnkWeightsDetails);
      this.weightsRow.Location = new Point(8, 48);
      this.weightsRow.Name = "weightsRow";
      this.weightsRow.Size = new Size(335, 18);
      this.weightsRow.TabIndex = 8;
      // 
      // lblWeights
      // 
      this.lblWeights.AutoSize = true;
      this.lblWeights.Location = new Point(0, 0);
      this.lblWeights.Margin = new Padding(0, 0, 3, 0);
      this.lblWeights.Name = "lblWeights";
      this.lblWeights.Size = new Size(96, 13);
      this.lblWeights.TabIndex = 3;
      this.lblWeights.Text = "Weights: unknown";
      // 
      // lnkWeightsDetails
      // 
      this.lnkWeightsDetails.ActiveLinkColor = Color.FromArgb(0, 0, 192);
      this.lnkWeightsDetails.AutoSize = true;
      this.lnkWeightsDetails.Font = new Font("Verdana", 8.25F);
      this.lnkWeightsDetails.ForeColor = Color.FromArgb(0, 0, 192);
      this.lnkWeightsDetails.LinkArea = new LinkArea(0, 8);
      this.lnkWeightsDetails.LinkBehavior = LinkBehavior.NeverUnderline;
      this.lnkWeightsDetails.LinkColor = Color.FromArgb(0, 0, 192);
      this.lnkWeightsDetails.Location = new Point(129, 0);
      this.lnkWeightsDetails.Margin = new Padding(30, 0, 3, 0);
      this.lnkWeightsDetails.Name = "lnkWeightsDetails";
      this.lnkWeightsDetails.Size = new Size(43, 18);
      this.lnkWeightsDetails.TabIndex = 5;
      this.lnkWeightsDetails.TabStop = true;
      this.lnkWeightsDetails.Text = "Details";
      this.lnkWeightsDetails.UseCompatibleTextRendering = true;
      this.lnkWeightsDetails.VisitedLinkColor = Color.FromArgb(0, 0, 192);
      this.lnkWeightsDetails.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkWeightsDetails_LinkClicked);
      // 
      // lnkEditInLT
      // 
      this.lnkEditInLT.ActiveLinkColor = Color.FromArgb(0, 0, 192);
      this.lnkEditInLT.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      this.lnkEditInLT.AutoSize = true;
      this.lnkEditInLT.Font = new Font("Verdana", 8.25F);
      this.lnkEditInLT.ForeColor = Color.FromArgb(0, 0, 192);
      this.lnkEditInLT.LinkArea = new LinkArea(0, 26);
      this.lnkEditInLT.LinkBehavior = LinkBehavior.NeverUnderline;
      this.lnkEditInLT.LinkColor = Color.FromArgb(0, 0, 192);
      this.lnkEditInLT.Location = new Point(628, 94);
      this.lnkEditInLT.Name = "lnkEditInLT";
      this.lnkEditInLT.Size = new Size(152, 18);
      this.lnkEditInLT.TabIndex = 7;
      this.lnkEditInLT.TabStop = true;
      this.lnkEditInLT.Text = "Edit in Language Terminal";
      this.lnkEditInLT.UseCompatibleTextRendering = true;
      this.lnkEditInLT.VisitedLinkColor = Color.FromArgb(0, 0, 192);
      this.lnkEditInLT.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkEditInLT_LinkClicked);
      // 
      // elementHost1
      // 
      this.elementHost1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
      this.elementHost1.Location = new Point(11, 89);
      this.elementHost1.Name = "elementHost1";
      this.elementHost1.Size = new Size(380, 24);
      this.elementHost1.TabIndex = 6;
      this.elementHost1.Text = "elementHost1";
      this.elementHost1.Child = this.statusBar;
      // 
      // lblThroughPut
      // 
      this.lblThroughPut.AutoSize = true;
      this.lblThroughPut.Location = new Point(8, 72);
      this.lblThroughPut.Name = "lblThroughPut";
      this.lblThroughPut.Size = new Size(159, 13);
      this.lblThroughPut.TabIndex = 4;
      this.lblThroughPut.Text = "Linguistsʹ throughput: unknown";
      // 
      // lblDefaultUnit
      // 
      this.lblDefaultUnit.AutoSize = true;
      this.lblDefaultUnit.Location = new Point(8, 24);
      this.lblDefaultUnit.Name = "lblDefaultUnit";
      this.lblDefaultUnit.Size = new Size(189, 13);
      this.lblDefaultUnit.TabIndex = 0;
      this.lblDefaultUnit.Text = "Default unit of measurement: unknown";
      // 
      // LanguageTerminalConfigurationControl
      // 
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.Controls.Add(this.tlpMain);
      this.Name = "LanguageTerminalConfigurationControl";
      this.Size = new Size(799, 520);
      this.Load += new EventHandler(this.LanguageTerminalConfigurationControl_Load);
      this.tlpMain.ResumeLayout(false);
      this.tlpMain.PerformLayout();
      this.groupBoxUsers.ResumeLayout(false);
      this.groupBoxConnection.ResumeLayout(false);
      this.groupBoxConnection.PerformLayout();
      this.tlpConnection.ResumeLayout(false);
      this.tlpConnection.PerformLayout();
      this.flowLayoutPanel1.ResumeLayout(false);
      this.panel1.ResumeLayout(false);
      this.pnAccount.ResumeLayout(false);
      this.pnAccount.PerformLayout();
      this.gbSettings.ResumeLayout(false);
      this.gbSettings.PerformLayout();
      this.weightsRow.ResumeLayout(false);
      this.weightsRow.PerformLayout();
      this.ResumeLayout(false);
    }
  }
}
