/*
 * Edits the plugin's settings in a modal dialog. The constructor copies saved options into the
 * controls and, when a stored credential exists, authenticates at once: it fetches regional
 * endpoints, builds the translation and AutoML clients, and loads glossaries and custom models
 * filtered to the selected region. Most control handlers write their value into the options object
 * as soon as it changes, while credential, certificate, glossary, models, JSON path and region are
 * copied only in FormClosing when the result is not Cancel. The current AuthenticationStatus gates
 * the OK button and the model and glossary lists. Several bool flags make handlers skip their work
 * during code-driven updates or a pending close.
 */
using RentaZo.Addins.Common.Utils;
using RentaZo.GoogleAdvancedMT.Models;
using RentaZo.MTInterfaces;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace RentaZo.GoogleAdvancedMT
{
  public partial class GoogleAdvancedMTPluginOptionDialog : Form
  {
    /// <summary>
    /// The options instance passed to the constructor. Handlers and FormClosing write into this
    /// same reference.
    /// </summary>
    public GoogleAdvancedMTOptions GoogleAdvancedMTOptions;
    private IEnvironment environment;
    /// <summary>
    /// Parsed service-account JSON. It is null until a file is browsed or a saved credential is
    /// loaded, and both login paths check it before authenticating.
    /// </summary>
    private CredentialJSON credential;
    /// <summary>
    /// PEM text kept in plain form here. In the options it is stored as Base64 of its UTF-8 bytes,
    /// and updateControls decodes that back.
    /// </summary>
    private string certificate;
    /// <summary>
    /// Built from the raw JSON when a file is browsed. tryAuthentication creates it from the
    /// re-serialized credential only if it is still null.
    /// </summary>
    private Google.Apis.Auth.OAuth2.GoogleCredential googleCredential;
    private Google.Cloud.Translate.V3.TranslationServiceClient CurrentTranslationClient;
    private Google.Cloud.AutoML.V1.AutoMlClient autoMlClient;
    /// <summary>
    /// Location ID taken from the region combo box. It is empty when no endpoints are loaded, and
    /// it is used to filter lists and to build glossary names for deletion and creation.
    /// </summary>
    private string CurrentRegionID = string.Empty;
    /// <summary>
    /// A null value means no glossary. FormClosing saves this to SelectedGlossary.
    /// </summary>
    private GoogleCloudGlossary currentGlossary;
    /// <summary>
    /// Glossaries shown in the combo box, keyed by glossary Id. It also holds the placeholder
    /// entry, which updateControls adds under its localized display text.
    /// </summary>
    private Dictionary<string, GoogleCloudGlossary> listedGlossaries = new Dictionary<string, GoogleCloudGlossary>();
    /// <summary>
    /// Rows bound to glossary_cbx. Index 0 is the placeholder, whose empty Language is how the code
    /// tells it apart from real glossaries.
    /// </summary>
    private BindingList<GlossaryItem> glossaries = new BindingList<GlossaryItem>();
    /// <summary>
    /// Models shown in model_ccb, keyed by ModelId. Each item's third sub-item holds the same
    /// ModelId, which links a row back to its model.
    /// </summary>
    private Dictionary<string, GoogleCloudModel> listedModels = new Dictionary<string, GoogleCloudModel>();
    /// <summary>
    /// Models currently checked. FormClosing saves this list to SelectedModelsList.
    /// </summary>
    private List<GoogleCloudModel> currentModels = new List<GoogleCloudModel>();
    /// <summary>
    /// Unfiltered results of the last fetch across all regions. A region change filters these again
    /// without a new request.
    /// </summary>
    private Dictionary<string, GoogleCloudModel> availableModels = new Dictionary<string, GoogleCloudModel>();
    private Dictionary<string, GoogleCloudGlossary> availableGlossaries = new Dictionary<string, GoogleCloudGlossary>();
    /// <summary>
    /// Kept so that FormClosing can refuse a Cancel while either load is still running.
    /// </summary>
    private System.Threading.Tasks.Task<Dictionary<string, GoogleCloudModel>> avalilableModelsTask;
    private System.Threading.Tasks.Task<Dictionary<string, GoogleCloudGlossary>> avalilableGlossariesTask;
    /// <summary>
    /// Last status given to authenticationStatusChanged. The regex handler uses it to enable OK,
    /// and glossary deletion requires it to be Success.
    /// </summary>
    private AuthenticationStatus currentStatus;
    /// <summary>
    /// Horizontal screen DPI, read once. It scales the pixel offsets used for drawing and for
    /// hit-testing the delete icon.
    /// </summary>
    private int currentDPI;
    /// <summary>
    /// Set as soon as closing starts. The async loaders then return false without touching
    /// controls, and the login paths call Close again after their blocking work.
    /// </summary>
    private bool formClosingIsRequested = false;
    /// <summary>
    /// Forces a fresh glossary fetch on the first load. It is cleared after the first successful
    /// fill.
    /// </summary>
    private bool IsFirstTimeInit = true;
    /// <summary>
    /// True while the constructor fills controls. During that time the region handler only records
    /// CurrentRegionID and skips refilling the lists.
    /// </summary>
    private bool isInitTime = false;
    private Image lightDeleteIcon;
    private Image darkDeleteIcon;
    /// <summary>
    /// Last glossary chosen by a normal selection. It is restored after a click on the delete icon
    /// so that the click does not change the choice, and DrawItem shows it in the closed box.
    /// </summary>
    private GlossaryItem OldSelectedItem;
    /// <summary>
    /// True while a selection change is being handled. Nested SelectedIndexChanged events, raised
    /// by rebinding DataSource or restoring the selection, return at once.
    /// </summary>
    private bool IsDeletation = false;
    /// <summary>
    /// True while a region change refills the glossary list, so the selection events that this
    /// raises are ignored.
    /// </summary>
    private bool GlossarySelectionChangedByRegionChange = false;
    /// <summary>
    /// Order matters here: the controls must exist before localizeContent sets their text, and the
    /// regex box must be swapped before updateControls writes the saved pattern into it.
    /// updateControls contains no await, so it runs to completion, including any network
    /// authentication, before the constructor returns.
    /// </summary>
    public GoogleAdvancedMTPluginOptionDialog(GoogleAdvancedMTOptions googleAdvancedMTOptions, IEnvironment environment, Func<string, string, Control> customControlFactory = null)
    {
      InitializeComponent();
      localizeContent();
      isInitTime = true;
      GoogleAdvancedMTOptions = googleAdvancedMTOptions;
      this.environment = environment;
      // Reads the non-public static DpiX property of the WPF SystemParameters class by reflection
      // and casts it to int.
      var dpi = typeof(System.Windows.SystemParameters).GetProperty("DpiX", BindingFlags.NonPublic | BindingFlags.Static);
      currentDPI = (int)dpi.GetValue(null, null);
      // Embedded icons: the light one is drawn on the highlighted row and the dark one on the
      // other rows.
      lightDeleteIcon = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.GoogleAdvancedMT.deleteLight.png"));
      darkDeleteIcon = Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream("RentaZo.GoogleAdvancedMT.deleteDark.png"));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      json_tb.ReadOnly = true;
      if (customControlFactory != null)
      {
        ConvertBaseTextBoxToRegexSupportTextBox(customControlFactory);
      }
      // Rebuilds currentModels from the check marks each time the model list closes.
      model_ccb.DropDownClosed += Model_ccb_DropDownClosed; ;
      // Needed because the designer sets glossary_cbx to OwnerDrawFixed, so no row is drawn
      // without this handler.
      glossary_cbx.DrawItem += Glossary_cbx_DrawItem;
      updateControls();
      isInitTime = false;
    }


    /// <summary>
    /// Starts empty and is replaced by the endpoints fetched in checkCredentialData.
    /// ClearLoadedData empties its Locations list.
    /// </summary>
    private RentaZo.GoogleAdvancedMT.Models.RegionalEndpoints regionalEndpoints = new RentaZo.GoogleAdvancedMT.Models.RegionalEndpoints();
    /// <summary>
    /// Rebuilds the region list from the endpoint location IDs and picks a selection. The saved
    /// SelectedRegion is used when it is listed, otherwise the first item, otherwise none. For
    /// example, with locations global and us-central1, a saved "us-central1" is selected, while a
    /// saved region that is not listed falls back to global. With no locations, CurrentRegionID
    /// becomes empty.
    /// </summary>
    private void FillRegionSelector()
    {
      regionCbx.Items.Clear();
      if (regionalEndpoints.Locations.Count > 0)
      {
        foreach (var location in regionalEndpoints.Locations)
        {
          regionCbx.Items.Add(location.LocationId);
        }
      }
      if (!GoogleAdvancedMTOptions.GeneralSettings.SelectedRegion.Equals(string.Empty) && regionCbx.Items.Contains(GoogleAdvancedMTOptions.GeneralSettings.SelectedRegion))
      {
        regionCbx.SelectedItem = GoogleAdvancedMTOptions.GeneralSettings.SelectedRegion;
      }
      if (regionCbx.SelectedItem == null && regionCbx.Items.Count > 0)
      {
        regionCbx.SelectedItem = regionCbx.Items[0];
      }
      if (regionCbx.SelectedItem != null)
      {
        CurrentRegionID = regionCbx.SelectedItem.ToString();

      }
      else
      {
        CurrentRegionID = string.Empty;
      }
    }

    /// <summary>
    /// Replaces the designer regex box with a control made by the factory, whose concrete type is
    /// known only at run time. Its properties are therefore set by name through reflection. The
    /// location and width reuse the designer values (8,104 and 435) scaled by DPI, and the height
    /// grows to 56 for multiline input.
    /// </summary>
    private void ConvertBaseTextBoxToRegexSupportTextBox(Func<string, string, Control> customControlFactory)
    {
      formatting_grBox.Controls.Remove(txtExclusionRegex);
      var regexSupportTextBoxAsControl = customControlFactory.Invoke("RegexSupportedTextBox", "RegexSupportedField.MT.GoogleAdvanced");
      var regexSupportTextBoxAsType = regexSupportTextBoxAsControl.GetType();
      regexSupportTextBoxAsType.GetProperty("AcceptsReturn").SetValue(regexSupportTextBoxAsControl, true);
      regexSupportTextBoxAsType.GetProperty("IsRegexActive").SetValue(regexSupportTextBoxAsControl, true);
      regexSupportTextBoxAsType.GetProperty("Multiline").SetValue(regexSupportTextBoxAsControl, true);
      regexSupportTextBoxAsType.GetProperty("Location").SetValue(regexSupportTextBoxAsControl, new Point(DPIHelper.ScaleToHDPI(8, currentDPI), DPIHelper.ScaleToHDPI(104, currentDPI)));
      regexSupportTextBoxAsType.GetProperty("Name").SetValue(regexSupportTextBoxAsControl, "txtExclusionRegexAssistant");
      regexSupportTextBoxAsType.GetProperty("Size").SetValue(regexSupportTextBoxAsControl, new Size(DPIHelper.ScaleToHDPI(435, currentDPI), DPIHelper.ScaleToHDPI(56, currentDPI)));
      regexSupportTextBoxAsType.GetProperty("Visible").SetValue(regexSupportTextBoxAsControl, true);
      var regexSupportTextBoxEvent = regexSupportTextBoxAsType.GetEvent("TextChanged");
      // The same validation handler is attached, so the new control stores the pattern exactly as
      // the old box did.
      regexSupportTextBoxEvent.AddEventHandler(regexSupportTextBoxAsControl, new EventHandler(txtExclusionRegex_TextChanged));
      formatting_grBox.Controls.Add(regexSupportTextBoxAsControl);
      // From here on, every handler that reads txtExclusionRegex reads the new control.
      this.txtExclusionRegex = regexSupportTextBoxAsControl as TextBox;
    }

    /// <summary>
    /// Loads a service-account file chosen by the user. ClearLoadedData runs before parsing, which
    /// empties the regions and lists and disables OK. A parse failure in either the CredentialJSON
    /// or the GoogleCredential step marks authentication as failed. A successful parse does not
    /// authenticate; the user must press Verify for that.
    /// </summary>
    private void browse_btn_Click(object sender, EventArgs e)
    {
      using (OpenFileDialog openFileDialog = new OpenFileDialog())
      {
        openFileDialog.RestoreDirectory = true;
        openFileDialog.Filter = "JSON Files | *.json";
        if (openFileDialog.ShowDialog() == DialogResult.OK)
        {
          string path = openFileDialog.FileName;
          var fileStream = openFileDialog.OpenFile();
          json_tb.ForeColor = Color.Black;
          json_tb.Text = path;
          ClearLoadedData();

          try
          {
            // Disposing the reader also closes the stream returned by OpenFile.
            using (StreamReader file = new StreamReader(fileStream))
            {
              string jsonStr = file.ReadToEnd();
              credential = JsonConvert.DeserializeObject<CredentialJSON>(jsonStr);
              googleCredential = Google.Apis.Auth.OAuth2.GoogleCredential.FromJson(jsonStr);
            }
          }
          catch
          {
            authenticationStatusChanged(AuthenticationStatus.Faild);
            return;
          }
          if (formClosingIsRequested)
          {
            Close();
          }
        }
      }
    }

    /// <summary>
    /// Resets everything that depends on the credential or certificate. Clearing the endpoints
    /// first makes FillRegionSelector empty the combo box and CurrentRegionID. Passing empty
    /// dictionaries to the fill methods then removes every model row and every real glossary,
    /// keeping only the placeholder, and clears the current selections. InProgress keeps OK
    /// disabled until a new login.
    /// </summary>
    private void ClearLoadedData()
    {
      this.regionalEndpoints.Locations.Clear();
      FillRegionSelector();
      ClearAvailableModels();
      ClearAvailableGlossaries();
      authenticationStatusChanged(AuthenticationStatus.InProgress);
    }

    /// <summary>
    /// Has no await, so checkCredentialData runs synchronously on the UI thread. InProgress is
    /// applied first so that OK and the result labels are off while it works. Without a parsed
    /// credential, the status is set straight to Faild.
    /// </summary>
    private async void checkLogin_btn_Click(object sender, EventArgs e)
    {
      if (credential != null)
      {
        authenticationStatusChanged(AuthenticationStatus.InProgress);
        var status = checkCredentialData();
        if (formClosingIsRequested)
        {
          Close();
        }
        authenticationStatusChanged(status);
      }
      else
      {
        authenticationStatusChanged(AuthenticationStatus.Faild);
      }
    }

    private void insertTagAtTheEnd_chbx_CheckedChanged(object sender, EventArgs e)
    {
      GoogleAdvancedMTOptions.GeneralSettings.InsertRequiredTags = insertTagAtTheEnd_chbx.Checked;
    }

    /// <summary>
    /// CheckedChanged fires on both radio buttons when either is toggled. Only the button that
    /// becomes checked writes the format.
    /// </summary>
    private void html_btn_CheckedChanged(object sender, EventArgs e)
    {
      if (html_btn.Checked)
      {
        GoogleAdvancedMTOptions.GeneralSettings.RequestFromatting = GoogleAdvancedMTOptionsGeneral.RequestFormattingOption.HTML;
      }
    }

    private void xml_btn_CheckedChanged(object sender, EventArgs e)
    {
      if (xml_btn.Checked)
      {
        GoogleAdvancedMTOptions.GeneralSettings.RequestFromatting = GoogleAdvancedMTOptionsGeneral.RequestFormattingOption.XML;
      }
    }

    /// <summary>
    /// Setting DialogResult closes the modal form. FormClosing then saves the remaining settings.
    /// </summary>
    private void ok_btn_Click(object sender, EventArgs e)
    {
      environment.PluginAvailabilityChanged();
      DialogResult = DialogResult.OK;
    }

    private void cancel_btn_Click(object sender, EventArgs e)
    {
      DialogResult = DialogResult.Cancel;
    }

    private void help_btn_Click(object sender, EventArgs e)
    {
      RentaZo.Common.Application.HelpHelperService.ShowHelp("googleadvancedmt-settings.html");
    }

    /// <summary>
    /// The selected index is cast straight to the enum, so the order of the three items added in
    /// updateControls must match the enum values. The insert-tags option is disabled for
    /// BothFormattingAndTag, and index 0 disables the HTML and XML choice.
    /// </summary>
    private void tagUsageCbx_SelectedIndexChanged(object sender, EventArgs e)
    {
      GoogleAdvancedMTOptions.GeneralSettings.FormattingAndTagUsage = (RentaZo.GoogleAdvancedMT.GoogleAdvancedMTOptionsGeneral.FormattingAndTagUsageOption)tagUsageCbx.SelectedIndex;
      insertTagAtTheEnd_chbx.Enabled = !(GoogleAdvancedMTOptions.GeneralSettings.FormattingAndTagUsage == RentaZo.GoogleAdvancedMT.GoogleAdvancedMTOptionsGeneral.FormattingAndTagUsageOption.BothFormattingAndTag);
      setEnabilityFormattingOptions(tagUsageCbx.SelectedIndex != 0);
    }

    private void setEnabilityFormattingOptions(bool enable)
    {
      html_btn.Enabled = enable;
      xml_btn.Enabled = enable;
    }
    /// <summary>
    /// Handles both normal selection and clicks on a row's delete icon, which it tells apart by
    /// cursor position. For example, if the scaled offsets are 32 and 10 and the box is 435 wide, a
    /// click at x between 403 and 425 counts as delete, but only while authenticated. A delete asks
    /// for confirmation, calls the API and blocks until it finishes, rebinds the list and restores
    /// the previous selection.
    /// </summary>
    private void glossary_cbx_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (IsDeletation || GlossarySelectionChangedByRegionChange)
      {
        return;
      }
      // Read first, in the combo box's client coordinates, so it reflects where the click
      // happened.
      var position = glossary_cbx.PointToClient(Cursor.Position);
      GlossaryItem selecteGlossaryuItem = glossary_cbx.Items[glossary_cbx.SelectedIndex] as GlossaryItem;
      if (selecteGlossaryuItem == null && string.IsNullOrEmpty(selecteGlossaryuItem.Language))
      {
        return;
      }
      // The placeholder is found here too, because updateControls adds it under its display text.
      GoogleCloudGlossary selectedGlossary = listedGlossaries[selecteGlossaryuItem.Id];
      if (selectedGlossary == null)
      {
        return;
      }
      // Set before any rebinding or selection reset below, so that the events these raise return
      // at once.
      IsDeletation = true;
      if (glossary_cbx.Width - DPIHelper.ScaleToHDPI(32, currentDPI) < position.X && position.X < glossary_cbx.Width - DPIHelper.ScaleToHDPI(10, currentDPI) && currentStatus == AuthenticationStatus.Success)
      {
        if (selecteGlossaryuItem != null)
        {
          using (var glossaryDeleteConfirmForm = new GlossaryDeletConfimForm())
          {
            if (glossaryDeleteConfirmForm.ShowDialog() == DialogResult.OK)
            {
              var glossaryDeleteRequest = new Google.Cloud.Translate.V3.DeleteGlossaryRequest
              {
                GlossaryName = new Google.Cloud.Translate.V3.GlossaryName(credential.Project_id, CurrentRegionID, selectedGlossary.Id),
              };
              try
              {
                CurrentTranslationClient.DeleteGlossaryAsync(glossaryDeleteRequest).Wait();
                glossaries.Remove(selecteGlossaryuItem);
                // Rebinding to a new copy makes the combo box show the list without the removed
                // row.
                glossary_cbx.DataSource = new BindingList<GlossaryItem>(glossaries);
                // Also removes the glossary from the shared resource cache.
                GetActiveResources.DeleteGlossary(credential.Project_id, selectedGlossary.Id);
                if (OldSelectedItem == selecteGlossaryuItem)
                {
                  // If the deleted glossary was the remembered choice, the placeholder at index 0
                  // becomes the choice and no glossary is selected.
                  OldSelectedItem = glossaries[0];
                  currentGlossary = null;
                }
              }
              catch
              {
                using (var errorForm = new ErrorForm())
                {
                  errorForm.ShowDialog();
                }
              }
            }
          }
          // Reverts the combo box to the remembered choice, whether the delete succeeded, failed
          // or was declined.
          glossary_cbx.SelectedItem = OldSelectedItem;
        }
      }
      else
      {
        OldSelectedItem = glossary_cbx.SelectedItem as GlossaryItem;
        // Index 0 is the placeholder, so choosing it clears currentGlossary.
        if (glossary_cbx.SelectedIndex > 0 && selectedGlossary != null)
        {
          if (listedGlossaries.Count != 0 && listedGlossaries.ContainsKey(selectedGlossary.Id))
          {
            currentGlossary = listedGlossaries[(glossary_cbx.Items[glossary_cbx.SelectedIndex] as GlossaryItem).Id];
          }
        }
        else
        {
          currentGlossary = null;
        }
      }
      IsDeletation = false;
    }

    private void glossary_cbx_DropDownClosed(object sender, EventArgs e)
    {
      // Moves focus off the combo box to the label once the list closes.
      glossary_text.Focus();
    }

    /// <summary>
    /// Validates the pattern by constructing a Regex from it. A valid pattern, including an empty
    /// one, is stored and re-enables OK only if authenticated. An invalid one such as "a(b" throws
    /// ArgumentException; the stored pattern becomes null, the box turns red and OK is disabled.
    /// </summary>
    private void txtExclusionRegex_TextChanged(object sender, EventArgs e)
    {
      try
      {
        var regex = new System.Text.RegularExpressions.Regex(txtExclusionRegex.Text);
        GoogleAdvancedMTOptions.GeneralSettings.ExclusionRegexPattern = txtExclusionRegex.Text;
        txtExclusionRegex.BackColor = SystemColors.Window;
        ok_btn.Enabled = currentStatus == AuthenticationStatus.Success;
      }
      catch (System.ArgumentException)
      {
        ok_btn.Enabled = false;
        GoogleAdvancedMTOptions.GeneralSettings.ExclusionRegexPattern = null;
        txtExclusionRegex.BackColor = Color.Red;
      }
    }

    /// <summary>
    /// Raises formClosingIsRequested first so that loads still in flight stop updating controls. On
    /// Cancel the close is refused while either load task is unfinished, and nothing is saved.
    /// Otherwise the credential, the certificate (as Base64 of its UTF-8 bytes, or null), the
    /// glossary, the models, the JSON path and the region are written to the options.
    /// </summary>
    private void GoogleAdvancedMTPluginOptionDialog_FormClosing(object sender, FormClosingEventArgs e)
    {
      formClosingIsRequested = true;
      if (DialogResult == DialogResult.Cancel)
      {
        if ((avalilableGlossariesTask != null && !avalilableGlossariesTask.IsCompleted) || (avalilableModelsTask != null && !avalilableModelsTask.IsCompleted))
        {
          e.Cancel = true;
        }
        return;
      }
      GoogleAdvancedMTOptions.SecureSettings.Credential = credential;
      if (certificate != null)
      {
        GoogleAdvancedMTOptions.SecureSettings.Certificate = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(certificate));
      }
      else
      {
        GoogleAdvancedMTOptions.SecureSettings.Certificate = null;
      }
      GoogleAdvancedMTOptions.GeneralSettings.SelectedGlossary = currentGlossary;
      GoogleAdvancedMTOptions.GeneralSettings.SelectedModelsList = currentModels;
      GoogleAdvancedMTOptions.SecureSettings.CredentialJSONPath = json_tb.Text;
      GoogleAdvancedMTOptions.GeneralSettings.SelectedRegion = regionCbx.SelectedItem != null ? regionCbx.SelectedItem.ToString() : string.Empty;
    }

    /// <summary>
    /// Serializes the credential back to JSON and uses it to create the communication helper and
    /// fetch the regional endpoints. An empty endpoint list fails the login. Otherwise the region
    /// selector is filled before tryAuthentication, because the loaders read the selected region.
    /// Any exception, including the network error rethrown by tryAuthentication, is logged and
    /// returned as Faild.
    /// </summary>
    private AuthenticationStatus checkCredentialData()
    {
      if (credential == null)
      {
        Bridarix.Utils.Log.WriteError("Google Advanced MT Plugin authentication failed: no credential was provided in the json");
        return AuthenticationStatus.Faild;
      }
      try
      {
        Bridarix.Utils.Log.WriteInfo("Authenticating to the plugin...");
        string cred = JsonConvert.SerializeObject(credential);
        communicationHelper = new RentaZo.GoogleAdvancedMT.GoogleAdvancedCommunicationHelper(cred);
        regionalEndpoints = communicationHelper.GetRegionalEndpoints();
        if (regionalEndpoints.Locations.Count == 0)
        {
          Bridarix.Utils.Log.WriteError("Google Advanced MT Plugin authentication failed: no regional endpoint location found");
          return AuthenticationStatus.Faild;
        }
        FillRegionSelector();
        return tryAuthentication(cred);
      }
      catch (Exception ex)
      {
        Bridarix.Utils.Log.WriteError("Google Advanced MT Plugin authentication failed", ex);
        return AuthenticationStatus.Faild;
      }
    }
    /// <summary>
    /// Builds the translation and AutoML clients from the credential JSON and the optional
    /// certificate, then loads the lists. It returns Success even when loading the lists fails,
    /// because those loaders catch their own errors. A WebException with ProtocolError status fails
    /// the login. With no network available, it throws a ConnectFailure WebException for the caller
    /// to handle.
    /// </summary>
    private AuthenticationStatus tryAuthentication(string crd)
    {
      try
      {
        if (googleCredential == null)
        {
          googleCredential = Google.Apis.Auth.OAuth2.GoogleCredential.FromJson(crd);
        }
        CurrentTranslationClient = GoogleAdvancedAuthenticationHelper.GenerateTranslationClient(crd, certificate);
        autoMlClient = GoogleAdvancedAuthenticationHelper.GenerateAutoMlClient(crd, certificate);

        LoadGlossariesAndModels();

        return AuthenticationStatus.Success;
      }
      catch (Exception exc)
      {
        if (exc is System.Net.WebException && (exc as System.Net.WebException).Status == System.Net.WebExceptionStatus.ProtocolError)
        {
          Bridarix.Utils.Log.WriteError("Google Advanced MT Plugin authentication failed", exc);
          return AuthenticationStatus.Faild;
        }
        if (!System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
        {
          System.Net.WebException serverWebEx = new System.Net.WebException("We cannot connect to the server. Check your network connection", System.Net.WebExceptionStatus.ConnectFailure);
          throw serverWebEx;
        }
        else
        {
          Bridarix.Utils.Log.WriteError("Google Advanced MT Plugin authentication failed", exc);
          return AuthenticationStatus.Faild;
        }
      }
    }
    /// <summary>
    /// Blocks on each task's Result. The glossary result decides whether the create-glossary link
    /// is shown.
    /// </summary>
    private void LoadGlossariesAndModels()
    {
      var success = GetAllAvailableGlossaries(communicationHelper, regionalEndpoints, true).Result;
      if (success)
      {
        glossaryCreationLink.Visible = true;
      }
      else
      {
        glossaryCreationLink.Visible = false;
      }
      var success2 = GetAvailableModels().Result;
    }

    private GoogleAdvancedCommunicationHelper communicationHelper;
    /// <summary>
    /// Refetches glossaries for every endpoint, bypassing the cache when asked to or on first load.
    /// The results are stored unfiltered and only the selected region's glossaries are shown. This
    /// requires a selected region. If closing was requested, or the fetch faulted or threw, it
    /// returns false and leaves the list as it was.
    /// </summary>
    private async System.Threading.Tasks.Task<bool> GetAllAvailableGlossaries(GoogleAdvancedCommunicationHelper communicationHelper, RentaZo.GoogleAdvancedMT.Models.RegionalEndpoints regionalEndpoints, bool forcedGlossaryRequest = false)
    {
      try
      {
        avalilableGlossariesTask = GetActiveResources.GetAllGlossariesAsync(communicationHelper, regionalEndpoints, credential.Project_id, forcedGlossaryRequest || IsFirstTimeInit);
        await avalilableGlossariesTask;
        if (formClosingIsRequested)
        {
          return false;
        }
        if (avalilableGlossariesTask.IsFaulted)
        {
          return false;
        }
        availableGlossaries = avalilableGlossariesTask.Result;
        var selectedLocatioId = regionCbx.SelectedItem.ToString();
        var searchedGlossaries = availableGlossaries.Where(g => g.Value.LocationId.Equals(selectedLocatioId)).ToDictionary(g => g.Key, g => g.Value);
        FillGlossaryCbx(searchedGlossaries);
        IsFirstTimeInit = false;
        return true;
      }
      catch (Exception ex)
      {
        Bridarix.Utils.Log.WriteError("Google Advanced MT Plugin glossaries loading failed", ex);
        return false;

      }
    }
    /// <summary>
    /// Merges the given glossaries into the bound list. New ones are appended with a language
    /// label, and listed ones missing from the input are removed, except the placeholder.
    /// glossaryIndex is set only when the saved glossary is added during this call, and it is then
    /// kept pointing at that row while earlier rows are removed.
    /// </summary>
    private void FillGlossaryCbx(Dictionary<string, GoogleCloudGlossary> availableGlossaries)
    {
      int glossaryIndex = 0;
      if (availableGlossaries.Count == 0)
      {
        currentGlossary = null;
      }
      foreach (var kvp in availableGlossaries)
      {
        var currentGlossaryLocal = kvp.Value;

        string gmlId = currentGlossaryLocal.Id;
        if (!listedGlossaries.ContainsKey(gmlId))
        {
          string languagePair = "";
          // More than three codes gives a count label, such as "5 languages". Otherwise the codes
          // are uppercased and joined: unidirectional ["en","de"] gives "EN > DE > ", trimmed at
          // the last " >" to "EN > DE", and ["en","de","fr"] gives "EN, DE, FR".
          if (currentGlossaryLocal.LanguageCodeList.Count > 3)
          {
            languagePair = string.Format("{0} {1}", currentGlossaryLocal.LanguageCodeList.Count, GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("languages"));
          }
          else
          {
            string separator = currentGlossaryLocal.IsUnidirectional ? " >" : ",";
            foreach (var language in currentGlossaryLocal.LanguageCodeList)
            {
              languagePair += (language.ToUpper() + separator + " ");
            }
            languagePair = languagePair.Substring(0, languagePair.LastIndexOf(separator));
          }
          listedGlossaries.Add(gmlId, currentGlossaryLocal);
          glossaries.Add(new GlossaryItem(gmlId, languagePair));
          if (GoogleAdvancedMTOptions.GeneralSettings.SelectedGlossary != null && GoogleAdvancedMTOptions.GeneralSettings.SelectedGlossary.Id.Equals(gmlId))
          {
            glossaryIndex = glossaries.Count - 1;
            currentGlossary = listedGlossaries[gmlId];
          }
        }
      }
      // The index advances only when nothing is removed, so the item that shifts into slot i is
      // checked next. For example, if the saved glossary sits at 3 and the row at 1 is removed,
      // glossaryIndex becomes 2.
      for (int i = 0; i < glossaries.Count;)
      {
        var it = glossaries[i];
        if (it != null && !string.IsNullOrEmpty(it.Language) && !availableGlossaries.ContainsKey(it.Id))
        {

          listedGlossaries.Remove(it.Id);
          glossaries.Remove(it);
          if (i < glossaryIndex)
          {
            glossaryIndex--;
          }
        }
        else
        {
          i++;
        }
      }

      // With no current selection, or when the placeholder at index 0 is chosen, the glossary is
      // cleared.
      if (glossary_cbx.SelectedIndex == -1 || glossaryIndex == 0)
      {
        glossaryIndex = 0;
        currentGlossary = null;
      }
      // Binding a new copy makes the combo box pick up the changed rows. The chosen row is then
      // remembered for the delete and drawing logic.
      glossary_cbx.DataSource = new BindingList<GlossaryItem>(glossaries);
      glossary_cbx.SelectedIndex = glossaryIndex;
      OldSelectedItem = glossary_cbx.SelectedItem as GlossaryItem;
    }

    /// <summary>
    /// Fetches models for every endpoint, always forcing a refresh, and stores the results
    /// unfiltered. Only the models in the selected region are shown, so a region must be selected.
    /// It returns false when closing was requested, when the task faulted or when an exception was
    /// logged.
    /// </summary>
    private async System.Threading.Tasks.Task<bool> GetAvailableModels()
    {
      try
      {
        avalilableModelsTask = GetActiveResources.GetAllModelsAsync(credential.Project_id, autoMlClient, true, communicationHelper, regionalEndpoints);
        await avalilableModelsTask;
        if (formClosingIsRequested)
        {
          return false;
        }
        if (avalilableModelsTask.IsFaulted)
        {
          return false;
        }
        availableModels = avalilableModelsTask.Result;
        var selectedLocatioId = regionCbx.SelectedItem.ToString();
        var searchedModels = availableModels.Where(g => g.Value.LocationId.Equals(selectedLocatioId)).ToDictionary(g => g.Key, g => g.Value);
        FillModelsCbx(searchedModels);
        return true;
      }
      catch (Exception ex)
      {
        Bridarix.Utils.Log.WriteError("Google Advanced MT Plugin custom model loading failed", ex);
        return false;
      }
    }

    /// <summary>
    /// An empty dictionary makes FillModelsCbx remove every row and leave no model checked.
    /// </summary>
    private void ClearAvailableModels()
    {
      availableModels = new Dictionary<string, GoogleCloudModel>();
      FillModelsCbx(availableModels);
    }

    /// <summary>
    /// An empty dictionary makes FillGlossaryCbx drop every real glossary, select the placeholder
    /// and clear currentGlossary.
    /// </summary>
    private void ClearAvailableGlossaries()
    {
      availableGlossaries = new Dictionary<string, GoogleCloudGlossary>();
      FillGlossaryCbx(availableGlossaries);
    }

    /// <summary>
    /// Merges the given models into model_ccb. currentModels is emptied first and refilled only
    /// with newly added models that match the saved selection. Each row shows the display name, a
    /// gray language pair (for example "EN &gt; JA" for en and ja) and the ModelId used as its key.
    /// Rows are pruned by looking up that ModelId in the input dictionary, so the input must be
    /// keyed by ModelId.
    /// </summary>
    private void FillModelsCbx(Dictionary<string, GoogleCloudModel> modles)
    {
      currentModels.Clear();
      foreach (var kvp in modles)
      {
        var model = kvp.Value;
        if (!listedModels.ContainsKey(model.ModelId))
        {
          ListViewItem item = new ListViewItem();
          item.Text = model.DisplayName;
          item.UseItemStyleForSubItems = false;
          item.SubItems.Add(model.SourceLanguage.ToUpper() + " > " + model.TargetLanguage.ToUpper());
          item.SubItems[1].ForeColor = Color.Gray;
          item.SubItems.Add(model.ModelId);
          model_ccb.Items.Add(item);
          // A saved entry without a ModelId matches on Id, and one with a ModelId matches only on
          // ModelId.
          if (GoogleAdvancedMTOptions.GeneralSettings.SelectedModelsList != null && GoogleAdvancedMTOptions.GeneralSettings.SelectedModelsList.Any(m => (m.Id.Equals(model.Id) && string.IsNullOrEmpty(m.ModelId)) || (!string.IsNullOrEmpty(m.ModelId) && !string.IsNullOrEmpty(model.ModelId) && m.ModelId.Equals(model.ModelId))))
          {
            model_ccb.SetItemChecked(model_ccb.Items.Count - 1, true);
            currentModels.Add(model);
          }
          listedModels.Add(model.ModelId, model);
        }
      }
      // Lets pending UI messages run before the rows are pruned.
      System.Windows.Forms.Application.DoEvents();

      // The index advances only when no row is removed, so no shifted row is skipped.
      for (int i = 0; i < model_ccb.Items.Count;)
      {
        var lvi = model_ccb.Items[i];
        if (lvi != null && lvi.SubItems[2] != null && !modles.ContainsKey(lvi.SubItems[2].Text))
        {
          listedModels.Remove(lvi.SubItems[2].Text);
          model_ccb.Items.Remove(lvi);
        }
        else
        {
          i++;
        }
      }

      // Runs for each checked row in index order, after the list is final.
      for (int i = 0; i < model_ccb.Items.Count; i++)
      {
        if (model_ccb.IsItemChecked(i))
        {
          model_ccb.DeactivateAllButCurrentForLanguagePair(i);
        }
      }

      // With nothing checked, the box shows its localized placeholder text again.
      if (model_ccb.CheckedItems.Count == 0)
      {
        model_ccb.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("model_ccb");
      }
    }

    /// <summary>
    /// Draws each glossary row: the Id on the left and the language label right-aligned before the
    /// icon area. A highlighted row gets a blue background, white text and the light icon. The
    /// delete icon and its divider appear only in the open list. For example, with a 435-wide box,
    /// a 40-wide label and the 50-pixel offset scaled unchanged, the label starts at rect.X + 345.
    /// </summary>
    private void Glossary_cbx_DrawItem(object sender, DrawItemEventArgs e)
    {
      Graphics g = e.Graphics;
      Rectangle rect = e.Bounds;
      bool selectedState = false;
      int iconAreaoffset = DPIHelper.ScaleToHDPI(50, currentDPI);
      if (e.Index >= 0)
      {
        Font fontId = new Font("Segoe UI", 8, FontStyle.Regular, GraphicsUnit.Point);
        SolidBrush brushId = new SolidBrush(Color.Black);
        SolidBrush brushLanguage = new SolidBrush(Color.Gray);
        Point topPointOfDeleteIconLine = new Point(glossary_cbx.Width - DPIHelper.ScaleToHDPI(40, currentDPI), rect.Top);
        Point bottomPointOfDeleteIconLine = new Point(glossary_cbx.Width - DPIHelper.ScaleToHDPI(40, currentDPI), rect.Bottom);
        var colorOfDeleteIconLine = Color.Gray;
        Image currentDeleteIcon = darkDeleteIcon;
        if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
        {
          SolidBrush backgroundBrush = new SolidBrush(Color.FromArgb(255, 0, 120, 215));
          e.Graphics.FillRectangle(backgroundBrush, e.Bounds);
          backgroundBrush.Dispose();
          brushId.Color = Color.White;
          brushLanguage.Color = Color.White;
          currentDeleteIcon = lightDeleteIcon;
          colorOfDeleteIconLine = Color.White;
          selectedState = true;
        }
        else
        {
          e.Graphics.FillRectangle(Brushes.White, e.Bounds);
        }
        GlossaryItem glossaryItem = null;
        // Reads the combo box's non-public currentText field. While the list is closed and the
        // text differs from the remembered choice, that choice is drawn instead of the row at
        // e.Index, so the closed box keeps showing it.
        string currentText = GetInstanceField(typeof(ComboBox), this.glossary_cbx, "currentText").ToString();
        if (!string.IsNullOrEmpty(currentText) && !OldSelectedItem.Id.Equals(glossary_cbx.Text) && !glossary_cbx.DroppedDown)
        {
          glossaryItem = OldSelectedItem;
          e.Graphics.FillRectangle(Brushes.White, e.Bounds);
        }
        else
        {
          glossaryItem = ((ComboBox)sender).Items[e.Index] as GlossaryItem;
        }
        if (!string.IsNullOrEmpty(glossaryItem.Language))
        {
          Font fontLanguagePair = new Font("Segoe UI", 8, FontStyle.Regular, GraphicsUnit.Point);
          if (glossary_cbx.DroppedDown)
          {

            // The icon is left off only for the remembered choice when it is neither highlighted
            // nor below the first row's height. Without the icon, the label moves right to the
            // smaller 23-pixel offset.
            if (selectedState || !OldSelectedItem.Id.Equals(glossaryItem.Id) || rect.Location.Y >= glossary_cbx.ItemHeight)
            {
              g.DrawImage(currentDeleteIcon, new PointF(glossary_cbx.Width - DPIHelper.ScaleToHDPI(32, currentDPI), rect.Top));
              using (Pen deleteIconLinePen = new Pen(colorOfDeleteIconLine, 1))
              {
                g.DrawLine(deleteIconLinePen, topPointOfDeleteIconLine, bottomPointOfDeleteIconLine);
              }
            }
            else
            {
              iconAreaoffset = DPIHelper.ScaleToHDPI(23, currentDPI);
            }
          }
          else
          {
            iconAreaoffset = DPIHelper.ScaleToHDPI(23, currentDPI);
          }

          g.DrawString(glossaryItem.Id, fontId, brushId, rect.X, rect.Top);
          SizeF textLenght = g.MeasureString(glossaryItem.Language, fontLanguagePair);
          g.DrawString(glossaryItem.Language, fontLanguagePair, brushLanguage, rect.X + glossary_cbx.Width - textLenght.Width - iconAreaoffset, rect.Top);
          fontLanguagePair.Dispose();

        }
        else
        {
          string text = glossaryItem.Id;
          g.DrawString(text, fontId, brushId, rect.X, rect.Top);
          if (glossary_cbx.DroppedDown)
          {
            if (!OldSelectedItem.Id.Equals(glossaryItem.Id) || rect.Width > 412)
            {
              using (Pen deleteIconLinePen = new Pen(colorOfDeleteIconLine, 1))
              {
                g.DrawLine(deleteIconLinePen, topPointOfDeleteIconLine, bottomPointOfDeleteIconLine);
              }
            }
          }
        }
        // The font and brushes are created on each call and released here.
        fontId.Dispose();
        brushId.Dispose();
        brushLanguage.Dispose();
      }
    }

    /// <summary>
    /// Returns the value of a field looked up by name, public or not, static or instance, on the
    /// given type.
    /// </summary>
    internal static object GetInstanceField(Type type, object instance, string fieldName)
    {
      BindingFlags bindFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
      FieldInfo field = type.GetField(fieldName, bindFlags);
      return field.GetValue(instance);
    }
    /// <summary>
    /// Rebuilds currentModels from the checked rows, using the ModelId in each row's third sub-item
    /// as the key into listedModels.
    /// </summary>
    private void Model_ccb_DropDownClosed(object sender, EventArgs e)
    {
      models_description_lbl.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("models_description_lbl2");
      currentModels = new List<GoogleCloudModel>();
      foreach (object item in model_ccb.CheckedItems)
      {
        currentModels.Add(listedModels[(item as ListViewItem).SubItems[2].Text]);
      }
    }
    /// <summary>
    /// Copies saved options into the controls, seeds the glossary placeholder and, when a
    /// credential is stored, runs the same login as the Verify button. Without a credential, the
    /// path box shows a gray localized prompt instead.
    /// </summary>
    private async void updateControls()
    {
      insertTagAtTheEnd_chbx.Checked = GoogleAdvancedMTOptions.GeneralSettings.InsertRequiredTags;
      if (GoogleAdvancedMTOptions.SecureSettings.Credential == null)
      {
        json_tb.ForeColor = Color.Gray;
        json_tb.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("json_tb");
      }
      else
      {
        json_tb.Text = GoogleAdvancedMTOptions.SecureSettings.CredentialJSONPath;
        credential = GoogleAdvancedMTOptions.SecureSettings.Credential;
      }
      if (GoogleAdvancedMTOptions.SecureSettings.Certificate != null)
      {
        // Reverses the Base64 and UTF-8 encoding that FormClosing applies.
        certificate = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(GoogleAdvancedMTOptions.SecureSettings.Certificate));
      }
      // Setting the text raises TextChanged. That validates the pattern and stores it in
      // ExclusionRegexPattern.
      txtExclusionRegex.Text = GoogleAdvancedMTOptions.GeneralSettings.ExclusionRegex == null ? string.Empty : GoogleAdvancedMTOptions.GeneralSettings.ExclusionRegex.ToString();
      if (GoogleAdvancedMTOptions.GeneralSettings.RequestFromatting == GoogleAdvancedMTOptionsGeneral.RequestFormattingOption.HTML)
      {
        html_btn.Checked = true;
      }
      else
      {
        xml_btn.Checked = true;
      }
      // The placeholder goes into both collections under the same localized text, so the lookup by
      // Id in the selection handler also finds it.
      glossaries.Add(new GlossaryItem(GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("glossary_cbx"), ""));
      listedGlossaries.Add(GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("glossary_cbx"), new GoogleCloudGlossary(GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("glossary_cbx"), "", null, false, "", "", ""));
      glossary_cbx.DataSource = glossaries;
      glossary_cbx.SelectedIndex = 0;
      OldSelectedItem = glossary_cbx.SelectedItem as GlossaryItem;
      // OK is disabled here. It stays off until a login succeeds.
      ok_btn.Enabled = false;
      tagUsageCbx.Items.Clear();
      tagUsageCbx.Items.Add(GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("tagUsageCbx1"));
      tagUsageCbx.Items.Add(GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("tagUsageCbx2"));
      tagUsageCbx.Items.Add(GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("tagUsageCbx3"));
      // Assigning an index outside the three items throws ArgumentOutOfRangeException, so an
      // unknown stored value falls back to index 0.
      try
      {
        tagUsageCbx.SelectedIndex = (int)GoogleAdvancedMTOptions.GeneralSettings.FormattingAndTagUsage;
      }
      catch (System.ArgumentOutOfRangeException)
      {
        tagUsageCbx.SelectedIndex = 0;
      }
      if (credential != null)
      {
        authenticationStatusChanged(AuthenticationStatus.InProgress);
        var status = checkCredentialData();
        if (formClosingIsRequested)
        {
          Close();
        }
        authenticationStatusChanged(status);
      }
    }

    /// <summary>
    /// Records the status and updates the result labels and the OK button. It returns early on a
    /// disposed form, since the login paths may call it after Close. On Success it shows the model
    /// list only if any model is listed. The glossary box is hidden when the only listed entry is
    /// one that is absent from availableGlossaries, which after a load means only the placeholder.
    /// </summary>
    private void authenticationStatusChanged(AuthenticationStatus status)
    {
      if (this.IsDisposed)
      {
        return;
      }
      currentStatus = status;
      switch (status)
      {
        case AuthenticationStatus.InProgress:
          auth_faild_lbl.Visible = false;
          auth_success_lb.Visible = false;
          ok_btn.Enabled = false;
          break;
        case AuthenticationStatus.Success:
          auth_faild_lbl.Visible = false;
          auth_success_lb.Visible = true;
          ok_btn.Enabled = true;
          if (listedModels.Count > 0)
          {
            noModels_lbl.Visible = false;
            model_ccb.Visible = true;
            models_description_lbl.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("models_description_lbl2");
          }
          else
          {
            noModels_lbl.Visible = true;
            model_ccb.Visible = false;
            models_description_lbl.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("models_description_lbl");
          }
          if (listedGlossaries.Count == 0 || (listedGlossaries.Count == 1 && !availableGlossaries.ContainsKey(listedGlossaries.First().Key)))
          {
            noGlossary_lbl.Visible = true;
            glossary_cbx.Visible = false;
            glossary_description_lbl.Visible = false;
          }
          else
          {
            noGlossary_lbl.Visible = false;
            glossary_cbx.Visible = true;
            glossary_description_lbl.Visible = true;
          }
          break;
        case AuthenticationStatus.Faild:
          auth_faild_lbl.Visible = true;
          auth_success_lb.Visible = false;
          ok_btn.Enabled = false;
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// NoAuthentication is the first member, so it is the default value of currentStatus, and
    /// authenticationStatusChanged leaves the controls unchanged for it.
    /// </summary>
    private enum AuthenticationStatus
    {
      NoAuthentication,
      InProgress,
      Success,
      Faild,
    }
    /// <summary>
    /// One row of the glossary box. An empty Language marks the placeholder row.
    /// </summary>
    private class GlossaryItem
    {
      public string Id { get; }
      public string Language { get; }

      public GlossaryItem(string Id, string Language)
      {
        this.Id = Id;
        this.Language = Language;
      }
    }
    /// <summary>
    /// Replaces the designer texts with localized resource strings, each keyed by the control's
    /// name. It runs before the options are loaded, so updateControls and the fill methods can
    /// overwrite some of these texts later. The creation link also takes its clickable range from
    /// the resource.
    /// </summary>
    private void localizeContent()
    {
      this.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("title");
      auth_grBox.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("auth_grBox");
      auth_faild_lbl.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("auth_faild_lbl");
      auth_success_lb.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("auth_success_lb");
      browse_btn.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("browse_btn");
      regioLbl.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("regioLbl");
      aut_lbl.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("aut_lbl");
      addCertificateLink.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("addCertificateLink");
      checkLogin_btn.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("checkLogin_btn");
      gloss_model_grBox.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("gloss_model_grBox");
      noModels_lbl.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("noModels_lbl");
      noGlossary_lbl.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("noGlossary_lbl");
      glossary_description_lbl.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("glossary_description_lbl");
      model_ccb.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("model_ccb");
      models_description_lbl.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("models_description_lbl");
      formatting_grBox.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("formatting_grBox");
      xml_btn.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("xml_btn");
      html_btn.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("html_btn");
      fomatting_text_lbl.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("fomatting_text_lbl");
      regex_text_lbl.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("regex_text_lbl");
      insertTagAtTheEnd_chbx.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("insertTagAtTheEnd_chbx");
      insertTagAtTheEnd_chbx.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("insertTagAtTheEnd_chbx");
      help_btn.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("help_btn");
      cancel_btn.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("cancel_btn");
      ok_btn.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("ok_btn");
      glossary_text.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("glossary_text");
      models_text.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("models_text");
      regioLbl.Text = GoogleAdvancedMTLocalizationHelper.Instance.GetResourceString("regioLbl");
      GoogleAdvancedMTLocalizationHelper.Instance.SetResourceStringWithLinkArea(glossaryCreationLink, "glossaryCreationLinkWithLinkArea");
    }

    /// <summary>
    /// Always records the new region. Outside construction, it filters the cached unfiltered
    /// results again without any network call, with the region flag set so the glossary selection
    /// events are ignored. It then reapplies the current status to refresh the visibility of both
    /// lists.
    /// </summary>
    private void regionCbx_SelectedIndexChanged(object sender, EventArgs e)
    {
      CurrentRegionID = regionCbx.SelectedItem.ToString();
      if (isInitTime)
      {
        return;
      }
      GlossarySelectionChangedByRegionChange = true;
      var searchedModels = availableModels.Where(g => g.Value.LocationId.Equals(CurrentRegionID)).ToDictionary(g => g.Key, g => g.Value);
      var searchedGlossaries = availableGlossaries.Where(g => g.Value.LocationId.Equals(CurrentRegionID)).ToDictionary(g => g.Key, g => g.Value);
      FillModelsCbx(searchedModels);
      FillGlossaryCbx(searchedGlossaries);
      GlossarySelectionChangedByRegionChange = false;
      authenticationStatusChanged(currentStatus);
    }

    /// <summary>
    /// After a glossary is created in the current project and region, the list is refetched with
    /// the cache bypassed so the new glossary appears.
    /// </summary>
    private async void glossaryCreationLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      using (var glossaryForm = new GlossaryCreationForm(CurrentTranslationClient, credential.Project_id, CurrentRegionID))
      {
        if (glossaryForm.ShowDialog() == DialogResult.OK)
        {
          await GetAllAvailableGlossaries(communicationHelper, regionalEndpoints, true);
        }
      }
    }

    /// <summary>
    /// A new certificate changes how the clients are built, so ClearLoadedData drops the loaded
    /// data and the user must verify again.
    /// </summary>
    private void addCertificateLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      using (var uploadCertificateForm = new GoogleAdvancedMTUploadCertificateForm(certificate))
      {
        if (uploadCertificateForm.ShowDialog() == DialogResult.OK)
        {
          certificate = uploadCertificateForm.Certificate;
          ClearLoadedData();
        }
      }
    }
  }
}
