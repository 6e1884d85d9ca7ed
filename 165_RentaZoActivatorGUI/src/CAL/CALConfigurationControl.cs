/*
 * Shows and edits the client's CAL server settings in a Windows Forms panel. It reads all of its
 * state from the ClientCALManager singleton and writes changes back through it. The
 * Configure/Change button first opens an address text box, and a second click tests that address
 * through getCALLicenseCore. That method runs CALActivationForm and turns its result into a
 * license ID, a rejection reason and message boxes. After each change, updateCALInfo rebuilds the
 * labels and visibility from the manager and then calls the fillCopyData callback, which
 * Initialize must set after construction.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using Bridarix.Utils;
using Bridarix.Utils.Delegates;
using Bridarix.Utils.GUI;
using Bridarix.Utils.GUI.CommonControls;

using RentaZo.Activator.Common;
using RentaZo.Common;
using RentaZo.Common.Activation;
using RentaZo.Controls;
using RentaZo.Licensing.Common;
using RentaZo.Security;
using LinkLabelEx = RentaZo.Utils.Gui.CommonControls.LinkLabelEx;
using RentaZoLocalizedAttribute = RentaZo.Common.RentaZoLocalizedAttribute;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.ActivatorGUI.CAL
{
  [RentaZoLocalizedAttribute]
  public class CALConfigurationControl : UserControl
  {
    /// <summary>
    /// When true, getCALLicenseCore makes an automatic serial before the request and asks whether
    /// to keep it after a success. It is set only by Initialize.
    /// </summary>
    private bool generateSerial;
    /// <summary>
    /// Called at the end of every updateCALInfo run; when null the call is skipped.
    /// </summary>
    private SimpleDelegate fillCopyData;

    private IContainer components;
    private LinkLabelEx llRequestLicenseNow;
    private Label lblRejectionReason;
    private LinkLabelEx llClearCALInfo;
    private TextBox txtCALServer;
    private Button btnConfigureTest;
    private Label lblCALServerVal;
    private Label lblLicenseVal;
    private Label lblUserNameVal;
    private Label lblLicense;
    private Label lblUserName;
    private Label lblCALServer;
    private HorizontalLine horizontalLine;
    private Label lblProject;
    private Label lblRentaZoServer;
    private Label lblProjectCALLicense;
    private Label lblRentaZoServerVal;
    private Label lblProjectCALLicenseVal;
    private Label lblProjectVal;

    public CALConfigurationControl()
    {
      InitializeComponent();

      // In the designer the constructor stops after building the controls, so no texts are
      // replaced from resources.
      if (DesignHelper.IsDesigning())
      {
        return;
      }

      ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
    }

    /// <summary>
    /// Until this runs, generateSerial is false, fillCopyData is null and the labels still hold
    /// their designer texts, because only updateCALInfo fills them.
    /// </summary>
    public void Initialize(bool generateSerial, SimpleDelegate fillCopyData)
    {
      this.generateSerial = generateSerial;
      this.fillCopyData = fillCopyData;

      this.updateCALInfo();
    }

    private void btnConfigureTest_Click(object sender, EventArgs e)
    {
      // The text box's visibility serves as the mode. Visible means the user is editing an address
      // and this click tests it; hidden means this click opens the editor.
      if (this.txtCALServer.Visible)
      {
        // Testing the configuration.
        LicenseRequestRejectionReason? rejectionReason;
        bool standaloneCALServer;
        // reclaimLicense is false here, so a NoValidLicense answer asks the user whether to store
        // the address anyway. A null result (cancelled, rejected or declined) stores nothing and
        // leaves the editor open.
        Guid? licenseId = this.getCALLicenseCore(this.txtCALServer.Text, false, out rejectionReason, out standaloneCALServer);
        if (licenseId != null)
        {
          // The rentaZo Server address is changed, and the CAL server configuration is stored (later).
          // In this case the new CAL server requires a new license and a new given user name.
          if (!this.txtCALServer.Text.Equals(ClientCALManager.Instance.ServerUrl, StringComparison.InvariantCultureIgnoreCase) && ClientCALManager.Instance.PermanentCALConfigured)
          {
            ClientCALManager.Instance.ClearCALServerInfo(false); // Silent clear, since later the new corret values are set.
          }

          // Store the new CAL server info even if the license request is rejected, since the license
          // request rejection reason has to be stored with the new CAL server info.
          ClientCALManager.Instance.SetCALServerInfo(new CALServerInfo(this.txtCALServer.Text, standaloneCALServer), licenseId, rejectionReason);
          // The labels are refreshed before the editor is hidden; updateCALInfo also sets the
          // button text back to Change.
          this.updateCALInfo();
          this.txtCALServer.Visible = false;
        }
      }
      else
      {
        // Preparing for testing the configuration.
        this.btnConfigureTest.Text = RentaZoResourceManager.Instance.GetString("CALConfigurationControl.ConfigureTestButton.Test");
        // Compares against the localized not-configured text that updateCALInfo writes into this
        // label, so both must read the same resource key.
        if (this.lblCALServerVal.Text.Equals(RentaZoResourceManager.Instance.GetString("CALConfigurationControl.CALServerAddress.NotConfigured")))
        {
          // The text box is still hidden here, so TextChanged leaves the button alone. The Enter
          // handler clears this placeholder when Focus runs below, and the resulting empty text
          // then disables the button.
          this.txtCALServer.Text = RentaZoResourceManager.Instance.GetString("CALConfigurationControl.CALServerAddressTextBox.EmptyText");
        }
        else
        {
          this.txtCALServer.Text = this.lblCALServerVal.Text;
          // The editor starts with the current address, which equals ServerUrl, so testing stays
          // disabled until the text is changed.
          this.btnConfigureTest.Enabled = false;
        }

        this.txtCALServer.Visible = true;
        // Clear stays hidden while editing and comes back through Escape or updateCALInfo.
        this.llClearCALInfo.Visible = false;

        this.txtCALServer.Focus();
      }
    }

    private void txtCALServer_Enter(object sender, EventArgs e)
    {
      // Only the exact placeholder is removed, so an address the user typed survives leaving and
      // re-entering the box.
      if (this.txtCALServer.Text.Equals(RentaZoResourceManager.Instance.GetString("CALConfigurationControl.CALServerAddressTextBox.EmptyText")))
      {
        this.txtCALServer.Text = string.Empty;
      }
    }

    private void txtCALServer_KeyDown(object sender, KeyEventArgs e)
    {
      // Escape leaves the editor without storing anything. The button text and the Clear link go
      // back to what updateCALInfo shows for the current permanent configuration.
      if (e.KeyCode == Keys.Escape)
      {
        // Finishing changing CAL server info.
        if (!ClientCALManager.Instance.PermanentCALConfigured)
        {
          this.btnConfigureTest.Text = RentaZoResourceManager.Instance.GetString("CALConfigurationControl.ConfigureTestButton.Configure");
          this.llClearCALInfo.Visible = false;
        }
        else
        {
          this.btnConfigureTest.Text = RentaZoResourceManager.Instance.GetString("CALConfigurationControl.ConfigureTestButton.Change");
          this.llClearCALInfo.Visible = true;
        }

        this.txtCALServer.Visible = false;
        this.btnConfigureTest.Enabled = true;
      }

      // Return acts as a click only while testing is allowed, so an empty or unchanged address is
      // never tested this way.
      if (e.KeyCode == Keys.Return && this.btnConfigureTest.Enabled)
      {
        this.btnConfigureTest.PerformClick();
      }
    }

    private void txtCALServer_TextChanged(object sender, EventArgs e)
    {
      if (this.txtCALServer.Visible)
      {
        // This comparison is ordinal and case-sensitive, unlike the case-insensitive check in the
        // click handler, so an address differing from ServerUrl only in letter case enables the
        // button. The Visible check keeps text set while the box is hidden from changing the
        // button.
        this.btnConfigureTest.Enabled = !string.IsNullOrEmpty(this.txtCALServer.Text) && this.txtCALServer.Text != ClientCALManager.Instance.ServerUrl;
      }
    }

    private void llClearCALInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      string caption = RentaZoResourceManager.Instance.GetString("ClearCALConfiguration.Caption");
      string text = RentaZoResourceManager.Instance.GetString("ClearCALConfiguration.Text");
      // The dialog is owned by the parent form; any answer but Yes leaves the configuration
      // untouched.
      if (MessageBox.Show(this.ParentForm, text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
      {
        ClientCALManager.Instance.ClearCALServerInfo(true);
        this.updateCALInfo();
      }
    }

    private void llRequestLicenseNow_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      // Retries the already stored address with reclaimLicense true, so NoValidLicense only
      // informs the user and returns Guid.Empty instead of asking.
      string serverUrl = ClientCALManager.Instance.ServerUrl;

      LicenseRequestRejectionReason? rejectionReason;
      bool standaloneCALServer;
      // Unlike the click handler, this stores the result even when the license ID is null. A
      // cancelled dialog passes a null license, a null reason and a non-standalone server; a
      // refused license passes whatever reason getCALLicenseCore set.
      Guid? licenseId = this.getCALLicenseCore(serverUrl, true, out rejectionReason, out standaloneCALServer);

      // Stores the rejection reason or resets it.
      ClientCALManager.Instance.SetCALServerInfo(new CALServerInfo(serverUrl, standaloneCALServer), licenseId, rejectionReason);
      this.updateCALInfo();
    }

    /// <summary>
    /// Chooses one of three layouts from ClientCALManager: permanent CAL configured, project
    /// license in use, or nothing configured. The project section and the configure button are
    /// never visible together.
    /// </summary>
    private void updateCALInfo()
    {
      if (ClientCALManager.Instance.PermanentCALConfigured)
      {
        this.lblCALServerVal.Text = ClientCALManager.Instance.ServerUrl;

        if (!ClientCALManager.Instance.StandaloneCALServer)
        {
          // Use the server URL to search, because the user may have not changed the configuration.
          string loginName = ClientSessionManager.Instance.GetActiveLoginName(this.lblCALServerVal.Text);
          // An empty or null login name leaves the previous user name text unchanged, for example
          // the designer's n/a.
          if (!string.IsNullOrEmpty(loginName))
          {
            this.lblUserNameVal.Text = loginName;
          }
        }
        else
        {
          // A standalone CAL server has no session login to look up, so no user name is shown.
          this.lblUserNameVal.Text = "n/a";
        }

        LicenseRequestRejectionReason? rejectionReason = ClientCALManager.Instance.RejectionReason;
        // A null reason means a license was accepted, so the edition is read from the activation
        // data.
        if (rejectionReason == null)
        {
          Edition licenseEdition = new Edition(ActivationHandler.GetCALInfo().Edition);
          this.lblLicenseVal.Text = RentaZoEditionTranslator.GetEditionString(licenseEdition);
          this.llRequestLicenseNow.Visible = false;
          this.lblRejectionReason.Visible = false;
        }
        else
        {
          this.lblLicenseVal.Text = RentaZoResourceManager.Instance.GetString("CALConfigurationControl.License.None");
          // The resource key is built from the enum name. For example, NoValidLicense reads
          // "LicenseRequestRejectionReason.NoValidLicense". Every reason that can be stored needs
          // a matching resource entry.
          // The first-declared name of the value: the enum also carries other versions' names for the same values.
          this.lblRejectionReason.Text = RentaZoResourceManager.Instance.GetString("LicenseRequestRejectionReason." + typeof(LicenseRequestRejectionReason).GetFields(BindingFlags.Public | BindingFlags.Static).First(f => f.GetValue(null).Equals(ClientCALManager.Instance.RejectionReason.Value)).Name);
          // The request link appears only while a rejection reason is stored, so the user can
          // retry through llRequestLicenseNow_LinkClicked.
          this.llRequestLicenseNow.Visible = true;
          this.lblRejectionReason.Visible = true;
        }

        this.btnConfigureTest.Text = RentaZoResourceManager.Instance.GetString("CALConfigurationControl.ConfigureTestButton.Change");
        this.llClearCALInfo.Visible = true;
        // With a permanent CAL server the project section is hidden, even if a project license
        // exists.
        this.horizontalLine.Visible = false;
        this.lblProjectCALLicense.Visible = false;
        this.lblProjectCALLicenseVal.Visible = false;
        this.lblRentaZoServer.Visible = false;
        this.lblRentaZoServerVal.Visible = false;
        this.lblProject.Visible = false;
        this.lblProjectVal.Visible = false;
        this.btnConfigureTest.Visible = true;
      }
      else
      {
        // This placeholder is what btnConfigureTest_Click compares against to decide between an
        // empty and a prefilled editor.
        this.lblCALServerVal.Text = RentaZoResourceManager.Instance.GetString("CALConfigurationControl.CALServerAddress.NotConfigured");
        this.lblUserNameVal.Text = "n/a";
        this.lblLicenseVal.Text = "n/a";
        this.btnConfigureTest.Text = RentaZoResourceManager.Instance.GetString("CALConfigurationControl.ConfigureTestButton.Configure");
        this.llClearCALInfo.Visible = false;
        this.llRequestLicenseNow.Visible = false;
        this.lblRejectionReason.Visible = false;

        // A project license replaces the configure button with the project details, so no
        // permanent CAL server can be configured from this panel while one is in use.
        if (ClientCALManager.Instance.ProjectLicenseUsed)
        {
          ProjectCALLicenseInfo projectLicense = ClientCALManager.Instance.ProjectLicense;
          Edition licenseEdition = new Edition(ActivationHandler.GetCALInfo().Edition);
          this.lblProjectCALLicenseVal.Text = RentaZoEditionTranslator.GetEditionString(licenseEdition);
          this.lblRentaZoServerVal.Text = projectLicense.ServerUrl;
          this.lblProjectVal.Text = projectLicense.ProjectName;

          this.horizontalLine.Visible = true;
          this.lblProjectCALLicense.Visible = true;
          this.lblProjectCALLicenseVal.Visible = true;
          this.lblRentaZoServer.Visible = true;
          this.lblRentaZoServerVal.Visible = true;
          this.lblProject.Visible = true;
          this.lblProjectVal.Visible = true;
          this.btnConfigureTest.Visible = false;
        }
        else
        {
          this.horizontalLine.Visible = false;
          this.lblProjectCALLicense.Visible = false;
          this.lblProjectCALLicenseVal.Visible = false;
          this.lblRentaZoServer.Visible = false;
          this.lblRentaZoServerVal.Visible = false;
          this.lblProject.Visible = false;
          this.lblProjectVal.Visible = false;
          this.btnConfigureTest.Visible = true;
        }
      }

      // Runs after all labels are set, so the callback sees the refreshed texts.
      if (this.fillCopyData != null)
      {
        this.fillCopyData();
      }
    }

    /// <summary>
    /// Opens the CAL activation form. Handles the interaction with the user.
    /// </summary>
    /// <param name="serverUrl">The server URL that will be used as CAL server URL.</param>
    /// <param name="reclaimLicense">Whether to ask the server to reclaim the license.
    /// With this parameter the user may retry a request, if the connection to the CAL server was broken during a basically successful request.</param>
    /// <param name="rejectionReason">The license request rejection reason to store. If set to <c>null</c>, the license request rejection reason should be reset.</param>
    /// <param name="standaloneCALServer">Whether the CAL server is a standalone rentaZo server.</param>
    /// <returns>
    /// Returns the license ID, <see cref="System.Guid.Empty"/>, if the request was not approved with a license,
    /// and <c>null</c> if the operation is cancelled, ot if the serial check was rejected.
    /// </returns>
    private Guid? getCALLicenseCore(string serverUrl, bool reclaimLicense, out LicenseRequestRejectionReason? rejectionReason, out bool standaloneCALServer)
    {
      SerialNumber sn = null;
      StringAndCrc expectedActivationData = null;
      // With generateSerial, a fresh automatic serial is made and the activation data expected for
      // it is computed up front. The form receives that data; otherwise it receives null.
      if (this.generateSerial)
      {
        sn = new SerialNumber();
        ActivationHandler.GenerateAutoSerial(out sn.Part1, out sn.Part2, out sn.Part3, out sn.Part4);
        expectedActivationData = ActivationHandler.GetLocalDataForCALAsIf(sn.Part1, sn.Part2, sn.Part3, sn.Part4);
      }

      // The using block disposes the form on every return path, including the early returns
      // inside.
      using (CALActivationForm form = new CALActivationForm(serverUrl, expectedActivationData))
      {
        // Any dialog result other than OK skips to the end, which yields a null license, a null
        // reason and standaloneCALServer false.
        if (form.ShowDialog() == DialogResult.OK)
        {
          standaloneCALServer = form.Result.StandaloneCALServer;
          string caption = RentaZoResourceManager.Instance.GetString("CALActivation.Result.Caption");
          if (form.Result.Success)
          {
            // ProcessServerResponse has three outcomes handled below: null for unusable activation
            // data, Guid.Empty for a license the client does not accept, and a real ID on success.
            Guid? licenseId = ClientCALManager.Instance.ProcessServerResponse(serverUrl, form.Result.ActivationData);
            if (licenseId == null)
            {
              string message = RentaZoResourceManager.Instance.GetString("CALActivation.Result.InvalidActivationData.Text");
              MessageBox.Show(this.ParentForm, message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
              rejectionReason = LicenseRequestRejectionReason.InvalidActivationData; // Unexpected error occurred.
              return null;
            }
            else if (licenseId.Value.Equals(Guid.Empty))
            {
              // Here the reason comes from the manager, not from the form. The switch lists each
              // reason handled at this point and throws on any other.
              rejectionReason = ClientCALManager.Instance.GetLicenseNotAcceptedByClientReason();
              string information = null;
              switch (rejectionReason.Value)
              {
                case LicenseRequestRejectionReason.HasExpiredCredential:
                  information = RentaZoResourceManager.Instance.GetString("CALActivation.Result.LicenseIsNotAcceptedExpiredCredential.Text");
                  break;
                case LicenseRequestRejectionReason.DifferentCALServerUrl:
                  information = RentaZoResourceManager.Instance.GetString("CALActivation.Result.LicenseIsNotAcceptedDifferentUrl.Text");
                  break;
                case LicenseRequestRejectionReason.LicenseIsExpired:
                  information = RentaZoResourceManager.Instance.GetString("CALActivation.Result.LicenseIsNotAcceptedExpiredLicense.Text");
                  break;
                case LicenseRequestRejectionReason.LicenseRequestedByOldCALServer:
                  information = RentaZoResourceManager.Instance.GetString("CALActivation.Result.LicenseIsNotAcceptedOldCALServer.Text");
                  break;
                case LicenseRequestRejectionReason.LicenseNotAcceptedByActivator: // There may be a valid license, but the activator did not return it to the client.
                  information = RentaZoResourceManager.Instance.GetString("CALActivation.Result.LicenseIsNotAcceptedByActivator.Text");
                  break;
                default:
                  throw new ApplicationException("Unexpected case.");
              }
              MessageBox.Show(this.ParentForm, information, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);

              // Returns null although rejectionReason is set. The click handler therefore stores
              // nothing, while the request link handler stores this reason with a null license.
              return null;
            }
            else
            {
              rejectionReason = null;
              // The rejection reason is already reset, so both answers below leave it null.
              if (this.generateSerial)
              {
                string questionCaption = RentaZoResourceManager.Instance.GetString("StoreAutoGeneratedSerial.Caption");
                string question = RentaZoResourceManager.Instance.GetString("StoreAutoGeneratedSerial.Text");

                if (MessageBox.Show(this, question, questionCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                  // User accepted the auto-generated serial number. Stores the generated serial.
                  sn.SubLicense = 527;
                  ActivationHandler.SetSerialInfo(sn);
                  return licenseId;
                }
                else
                {
                  /// The license accepted and 'generateSerial == true' only if the CAL server is in the local iternet, so
                  /// the CAL server should be informed that the serial number is not accepted.
                  ClientCALManager.Instance.ReturnLicenseForGeneratedSerial(serverUrl, licenseId.Value);
                  return null;
                }
              }
              else
              {
                // The edition is read before asking, because both success messages embed it.
                Edition licenseEdition = new Edition(ActivationHandler.GetCALInfo().Edition);
                // Equality is case-insensitive, matching the click handler, so a request to the
                // stored address in different letter case counts as the same server and only shows
                // the success message.
                if (ClientCALManager.Instance.PermanentCALConfigured && !ClientCALManager.Instance.ServerUrl.Equals(serverUrl, StringComparison.InvariantCultureIgnoreCase))
                {
                  // A different CAL server is already configured, the user is asked whether to change it.
                  string questionText = string.Format(RentaZoResourceManager.Instance.GetString("CALActivation.Result.Success.ChangeConfiguredServer.Text"), RentaZoEditionTranslator.GetEditionString(licenseEdition));
                  if (MessageBox.Show(this.ParentForm, questionText, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                  {
                    return licenseId;
                  }
                  else
                  {
                    return null;
                  }
                }
                else
                {
                  string informationText = string.Format(RentaZoResourceManager.Instance.GetString("CALActivation.Result.Success.Text"), RentaZoEditionTranslator.GetEditionString(licenseEdition));
                  MessageBox.Show(this.ParentForm, informationText, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);

                  return licenseId;
                }
              }
            }
          }
          else
          {
            // Failures are classified by the form's reason; each case shows a message and, except
            // for NoValidLicense, returns null.
            rejectionReason = form.Result.RejectionReason;
            string information = null;
            switch (form.Result.RejectionReason)
            {
              case LicenseRequestRejectionReason.InvalidCALServerUrl:
                information = RentaZoResourceManager.Instance.GetString("CALActivation.Result.InvalidAddress.Text");
                MessageBox.Show(this.ParentForm, information, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;

              case LicenseRequestRejectionReason.InvalidServerResponse:
                information = RentaZoResourceManager.Instance.GetString("CALActivation.Result.NoServerAnswer.Text");
                MessageBox.Show(this.ParentForm, information, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;

              case LicenseRequestRejectionReason.ServerNotUsingCALLicensing:
                information = RentaZoResourceManager.Instance.GetString("CALActivation.Result.RentaZoServerDoesNotUseCAL.Text");
                MessageBox.Show(this.ParentForm, information, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;

              case LicenseRequestRejectionReason.NoValidCredential: // No valid credential with the given name and password.
                information = RentaZoResourceManager.Instance.GetString("CALActivation.Result.NoValidCredential.Text");
                MessageBox.Show(this.ParentForm, information, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;

              case LicenseRequestRejectionReason.NoValidLicense: // No license.
                // With generateSerial the address is never stored for a missing license; otherwise
                // the outcome depends on reclaimLicense and the user's answer.
                if (this.generateSerial)
                {
                  // CAL server is surely rentaZo Server, because of the requirements at generating a CAL serial.
                  information = RentaZoResourceManager.Instance.GetString("CALActivation.Result.NoLicenseForTheClient.Text");
                  MessageBox.Show(this.ParentForm, information, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                  return null;
                }
                else
                {
                  // Returning Guid.Empty with reason NoValidLicense makes the callers store the
                  // address with that reason, so updateCALInfo then shows no license and the
                  // request link.
                  if (reclaimLicense)
                  {
                    information = RentaZoResourceManager.Instance.GetString("CALActivation.Result.NoLicenseForTheClient.ReclaimLicense.Text");
                    MessageBox.Show(this.ParentForm, information, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);

                    // Stores the rejection reason on client.
                    return Guid.Empty;
                  }
                  else
                  {
                    information = RentaZoResourceManager.Instance.GetString("CALActivation.Result.NoLicenseForTheClient.StoreServerAddress.Text");
                    if (MessageBox.Show(this.ParentForm, information, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    {
                      return null;
                    }
                    else
                    {
                      // Stores the rejection reason on client.
                      return Guid.Empty;
                    }
                  }
                }

              case LicenseRequestRejectionReason.UnknownError:
                information = RentaZoResourceManager.Instance.GetString("CALActivation.Result.UnknownError.Text");
                MessageBox.Show(this.ParentForm, information, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return null;

              case LicenseRequestRejectionReason.LoginFailed: // Network problems between client and rentaZo Server, login failed.
                information = RentaZoResourceManager.Instance.GetString("CALActivation.Result.LoginToServerFailed.Text");
                MessageBox.Show(this.ParentForm, information, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Unlike the other cases this one breaks and reaches the final assignments.
                // LoginFailed therefore returns null with a null reason and standaloneCALServer
                // false, replacing both values set above.
                break;

              default:
                // Any reason not listed here throws, so each new rejection reason the form can
                // return needs its own case.
                throw new NotImplementedException();
            }
          }
        }
      }

      // Reached when the dialog is not confirmed with OK and after LoginFailed; these assignments
      // also satisfy the out parameters on that path.
      rejectionReason = null;
      standaloneCALServer = false;
      return null;
    }

    /// <summary>
    /// Child controls are disposed by base.Dispose through the Controls collection.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout: the CAL rows sit at y 4, 28, 52 and 76, and the address text box overlays
    /// lblCALServerVal at x 120. The project rows below the line at y 112 start visible and are
    /// hidden only by updateCALInfo; only txtCALServer starts hidden.
    /// </summary>
    private void InitializeComponent()
    {
      this.llRequestLicenseNow = new LinkLabelEx();
      this.lblRejectionReason = new Label();
      this.llClearCALInfo = new LinkLabelEx();
      this.txtCALServer = new TextBox();
      this.btnConfigureTest = new Button();
      this.lblCALServerVal = new Label();
      this.lblLicenseVal = new Label();
      this.lblUserNameVal = new Label();
      this.lblLicense = new Label();
      this.lblUserName = new Label();
      this.lblCALServer = new Label();
      this.horizontalLine = new HorizontalLine();
      this.lblProject = new Label();
      this.lblRentaZoServer = new Label();
      this.lblProjectCALLicense = new Label();
      this.lblRentaZoServerVal = new Label();
      this.lblProjectCALLicenseVal = new Label();
      this.lblProjectVal = new Label();
      this.SuspendLayout();
      //
      // llRequestLicenseNow
      //
      this.llRequestLicenseNow.ActiveLinkColor = Color.FromArgb(0, 0, 192);
      this.llRequestLicenseNow.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
      this.llRequestLicenseNow.ForeColor = Color.FromArgb(0, 0, 192);
      this.llRequestLicenseNow.LinkBehavior = LinkBehavior.NeverUnderline;
      this.llRequestLicenseNow.LinkColor = Color.FromArgb(0, 0, 192);
      this.llRequestLicenseNow.Location = new Point(288, 76);
      this.llRequestLicenseNow.Name = "llRequestLicenseNow";
      this.llRequestLicenseNow.Size = new Size(152, 20);
      this.llRequestLicenseNow.TabIndex = 27;
      this.llRequestLicenseNow.TabStop = true;
      this.llRequestLicenseNow.Text = "&Request license now";
      this.llRequestLicenseNow.VisitedLinkColor = Color.FromArgb(0, 0, 192);
      this.llRequestLicenseNow.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llRequestLicenseNow_LinkClicked);
      //
      // lblRejectionReason
      //
      this.lblRejectionReason.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Italic, GraphicsUnit.Point, 238);
      this.lblRejectionReason.Location = new Point(4, 76);
      this.lblRejectionReason.Name = "lblRejectionReason";
      this.lblRejectionReason.Size = new Size(280, 30);
      this.lblRejectionReason.TabIndex = 26;
      this.lblRejectionReason.Text = "n/a";
      //
      // llClearCALInfo
      //
      this.llClearCALInfo.ActiveLinkColor = Color.FromArgb(0, 0, 192);
      this.llClearCALInfo.Font = new Font("Verdana", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
      this.llClearCALInfo.ForeColor = Color.FromArgb(0, 0, 192);
      this.llClearCALInfo.LinkBehavior = LinkBehavior.NeverUnderline;
      this.llClearCALInfo.LinkColor = Color.FromArgb(0, 0, 192);
      this.llClearCALInfo.Location = new Point(364, 5);
      this.llClearCALInfo.Name = "llClearCALInfo";
      this.llClearCALInfo.Size = new Size(76, 20);
      this.llClearCALInfo.TabIndex = 25;
      this.llClearCALInfo.TabStop = true;
      this.llClearCALInfo.Text = "Clear";
      this.llClearCALInfo.VisitedLinkColor = Color.FromArgb(0, 0, 192);
      this.llClearCALInfo.LinkClicked += new LinkLabelLinkClickedEventHandler(this.llClearCALInfo_LinkClicked);
      //
      // txtCALServer
      //
      this.txtCALServer.Location = new Point(120, 2);
      this.txtCALServer.Name = "txtCALServer";
      this.txtCALServer.Size = new Size(164, 20);
      this.txtCALServer.TabIndex = 18;
      this.txtCALServer.Visible = false;
      this.txtCALServer.TextChanged += new EventHandler(this.txtCALServer_TextChanged);
      this.txtCALServer.Enter += new EventHandler(this.txtCALServer_Enter);
      this.txtCALServer.KeyDown += new KeyEventHandler(this.txtCALServer_KeyDown);
      //
      // btnConfigureTest
      //
      this.btnConfigureTest.Location = new Point(288, 0);
      this.btnConfigureTest.Name = "btnConfigureTest";
      this.btnConfigureTest.Size = new Size(75, 23);
      this.btnConfigureTest.TabIndex = 19;
      this.btnConfigureTest.Text = "Co&nfigure";
      this.btnConfigureTest.UseVisualStyleBackColor = true;
      this.btnConfigureTest.Click += new EventHandler(this.btnConfigureTest_Click);
      //
      // lblCALServerVal
      //
      this.lblCALServerVal.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Italic, GraphicsUnit.Point, 238);
      this.lblCALServerVal.Location = new Point(120, 4);
      this.lblCALServerVal.Name = "lblCALServerVal";
      this.lblCALServerVal.Size = new Size(164, 20);
      this.lblCALServerVal.TabIndex = 24;
      this.lblCALServerVal.Text = "not configured";
      //
      // lblLicenseVal
      //
      this.lblLicenseVal.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Italic, GraphicsUnit.Point, 238);
      this.lblLicenseVal.Location = new Point(120, 52);
      this.lblLicenseVal.Name = "lblLicenseVal";
      this.lblLicenseVal.Size = new Size(164, 20);
      this.lblLicenseVal.TabIndex = 23;
      this.lblLicenseVal.Text = "n/a";
      //
      // lblUserNameVal
      //
      this.lblUserNameVal.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Italic, GraphicsUnit.Point, 238);
      this.lblUserNameVal.Location = new Point(120, 28);
      this.lblUserNameVal.Name = "lblUserNameVal";
      this.lblUserNameVal.Size = new Size(164, 20);
      this.lblUserNameVal.TabIndex = 21;
      this.lblUserNameVal.Text = "n/a";
      //
      // lblLicense
      //
      this.lblLicense.Location = new Point(4, 52);
      this.lblLicense.Name = "lblLicense";
      this.lblLicense.Size = new Size(108, 20);
      this.lblLicense.TabIndex = 22;
      this.lblLicense.Text = "License";
      //
      // lblUserName
      //
      this.lblUserName.Location = new Point(4, 28);
      this.lblUserName.Name = "lblUserName";
      this.lblUserName.Size = new Size(108, 20);
      this.lblUserName.TabIndex = 20;
      this.lblUserName.Text = "User name";
      //
      // lblCALServer
      //
      this.lblCALServer.Location = new Point(4, 4);
      this.lblCALServer.Name = "lblCALServer";
      this.lblCALServer.Size = new Size(108, 20);
      this.lblCALServer.TabIndex = 17;
      this.lblCALServer.Text = "CAL server";
      //
      // horizontalLine
      //
      this.horizontalLine.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.horizontalLine.Location = new Point(0, 112);
      this.horizontalLine.Name = "horizontalLine";
      this.horizontalLine.Size = new Size(440, 8);
      this.horizontalLine.TabIndex = 28;
      //
      // lblProject
      //
      this.lblProject.Location = new Point(4, 172);
      this.lblProject.Name = "lblProject";
      this.lblProject.Size = new Size(108, 20);
      this.lblProject.TabIndex = 31;
      this.lblProject.Text = "Project";
      //
      // lblRentaZoServer
      //
      this.lblRentaZoServer.Location = new Point(4, 148);
      this.lblRentaZoServer.Name = "lblRentaZoServer";
      this.lblRentaZoServer.Size = new Size(108, 20);
      this.lblRentaZoServer.TabIndex = 30;
      this.lblRentaZoServer.Text = "rentaZo server";
      //
      // lblProjectCALLicense
      //
      this.lblProjectCALLicense.Location = new Point(4, 124);
      this.lblProjectCALLicense.Name = "lblProjectCALLicense";
      this.lblProjectCALLicense.Size = new Size(108, 20);
      this.lblProjectCALLicense.TabIndex = 29;
      this.lblProjectCALLicense.Text = "Project CAL license";
      //
      // lblRentaZoServerVal
      //
      this.lblRentaZoServerVal.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Italic, GraphicsUnit.Point, 238);
      this.lblRentaZoServerVal.Location = new Point(120, 148);
      this.lblRentaZoServerVal.Name = "lblRentaZoServerVal";
      this.lblRentaZoServerVal.Size = new Size(320, 20);
      this.lblRentaZoServerVal.TabIndex = 33;
      this.lblRentaZoServerVal.Text = "n/a";
      //
      // lblProjectCALLicenseVal
      //
      this.lblProjectCALLicenseVal.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Italic, GraphicsUnit.Point, 238);
      this.lblProjectCALLicenseVal.Location = new Point(120, 124);
      this.lblProjectCALLicenseVal.Name = "lblProjectCALLicenseVal";
      this.lblProjectCALLicenseVal.Size = new Size(320, 20);
      this.lblProjectCALLicenseVal.TabIndex = 32;
      this.lblProjectCALLicenseVal.Text = "n/a";
      //
      // lblProjectVal
      //
      this.lblProjectVal.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Italic, GraphicsUnit.Point, 238);
      this.lblProjectVal.Location = new Point(120, 172);
      this.lblProjectVal.Name = "lblProjectVal";
      this.lblProjectVal.Size = new Size(320, 20);
      this.lblProjectVal.TabIndex = 34;
      this.lblProjectVal.Text = "n/a";
      //
      // CALConfigurationControl
      //
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.lblProjectVal);
      this.Controls.Add(this.lblRentaZoServerVal);
      this.Controls.Add(this.lblProjectCALLicenseVal);
      this.Controls.Add(this.lblProject);
      this.Controls.Add(this.lblRentaZoServer);
      this.Controls.Add(this.lblProjectCALLicense);
      this.Controls.Add(this.horizontalLine);
      this.Controls.Add(this.llRequestLicenseNow);
      this.Controls.Add(this.lblRejectionReason);
      this.Controls.Add(this.llClearCALInfo);
      this.Controls.Add(this.txtCALServer);
      this.Controls.Add(this.btnConfigureTest);
      this.Controls.Add(this.lblCALServerVal);
      this.Controls.Add(this.lblLicenseVal);
      this.Controls.Add(this.lblUserNameVal);
      this.Controls.Add(this.lblLicense);
      this.Controls.Add(this.lblUserName);
      this.Controls.Add(this.lblCALServer);
      this.Name = "CALConfigurationControl";
      this.Size = new Size(442, 195);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
