/*
 * A WinForms page that shows machine-translation settings either as a read-only summary or as an
 * editable resource control. When built as a local copy, a top checkbox chooses between the two:
 * checked follows the project manager's settings, shows the summary area and raises
 * OnMTSettingsResyncNeeded, while unchecked shows the editable control. parseLanguageSummaries
 * rebuilds the summary on activation, on a server URL or target language change, and after a
 * successful sync. It opens MT settings for each target language, merges languages that share a
 * resource, and fills each value label, or shows the "varies" text when the values disagree.
 */
using Bridarix.Utils;
using Bridarix.Utils.GUI;
using Bridarix.Utils.GUI.CommonControls;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;
using RentaZo.TranslationEnvironment.MT.Managers.MTSettings;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Language = RentaZo.Languages.Language;

namespace RentaZo.TranslationEnvironment.MT.GUI
{
  public class MTSettingsSummaryControl : ResourceCenterPageBase
  {
    /// <summary>
    /// Callback that receives the telemetry flag whenever the project manager's settings must be
    /// applied again; while it is null, RestorePMResourcesIfNeeded does nothing.
    /// </summary>
    public Action<bool> OnMTSettingsResyncNeeded = null;
    private bool lockedByPM;
    private readonly bool isLocalCopy;
    private readonly List<Language> targetLanguages;
    private readonly ProjectResourceRegistry mtResourceRegistry;
    /// <summary>
    /// English fallbacks; outside the designer the parameterless constructor replaces both with
    /// localized strings, which a readonly field allows.
    /// </summary>
    private readonly string offText = "Off";
    private readonly string variesText = "Varies by target language";
    /// <summary>
    /// Cleared by Disable and set again by Enable; while false, the not-configured label is left
    /// blank.
    /// </summary>
    private bool isControlEnable = true;

    public bool LockedByPM
    {
      get
      {
        return this.lockedByPM;
      }

      // CheckedChanged fires only on a real change, so when Checked ends up the same the handler
      // is called directly; for example, locking while already checked still refreshes the panels
      // and requests a resync.
      set
      {
        this.lockedByPM = value;
        bool wasChecked = this.cbUsePMSettings.Checked;
        if (this.lockedByPM)
        {
          this.cbUsePMSettings.Checked = true;
        }

        this.cbUsePMSettings.Visible = !this.lockedByPM;
        this.lbLocked.Visible = this.lockedByPM;
        if (this.cbUsePMSettings.Checked == wasChecked)
        {
          this.cbUsePMSettings_CheckedChanged(null, null);
        }
      }
    }

    public MTSettingsSummaryControl()
    {
      this.InitializeComponent();

      // In the designer, return before any localization or resource lookups.
      if (DesignHelper.IsDesigning())
      {
        return;
      }
      ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
      this.offText = RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTPluginSelectorCombo.Off");
      this.variesText = RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTSettingsSummaryControl.VariesByLanguage");
      // The lock label and the disabled warning share the checkbox position, so whichever one is
      // visible appears in the same spot.
      this.lbLocked.Location = this.lblMTDisabledWarning.Location = cbUsePMSettings.Location;
      this.plResourceControl.Dock = DockStyle.Fill;
      this.plMTDetails.Dock = DockStyle.Fill;
      this.plNotConfigured.Dock = DockStyle.Fill;
      this.plSummary.Dock = DockStyle.Fill;
    }

    /// <summary>
    /// Chains to this() so the child controls exist before the resource control is configured; the
    /// language list is stored as given, not copied.
    /// </summary>
    public MTSettingsSummaryControl(bool isLocalCopy, Language sourceLanguage, List<Language> targetLanguages, ProjectResourceRegistry mtResourceRegistry, Guid projectGuid, ResourceControlDisplayMode displayMode = ResourceControlDisplayMode.Project) : this()
    {
      this.isLocalCopy = isLocalCopy;
      this.targetLanguages = targetLanguages;
      this.mtResourceRegistry = mtResourceRegistry;
      this.mtSettingsResourceControl.SetProjectBehavior(sourceLanguage, targetLanguages, mtResourceRegistry, projectGuid);
      this.mtSettingsResourceControl.DisplayMode = displayMode;
      // Without a local copy the top bar is hidden and the editable control shown;
      // parseLanguageSummaries then returns immediately.
      if (!this.isLocalCopy)
      {
        this.plTop.Visible = false;
        this.plResourceControl.Visible = true;
      }
    }

    /// <summary>
    /// Checking the box may raise CheckedChanged and request a resync; hiding it afterwards keeps
    /// the user from unchecking it.
    /// </summary>
    public void Disable()
    {
      this.lblMTDisabledWarning.Visible = true;
      this.mtSettingsResourceControl.Enabled = false;
      this.lbLocked.Visible = false;
      this.cbUsePMSettings.Checked = true;
      this.cbUsePMSettings.Visible = false;
      this.isControlEnable = false;
    }

    /// <summary>
    /// Leaves the checkbox and lock label as Disable left them; only the warning and the editable
    /// control change.
    /// </summary>
    public void Enable()
    {
      this.lblMTDisabledWarning.Visible = false;
      this.mtSettingsResourceControl.Enabled = true;
      this.isControlEnable = true;
    }

    /// <summary>
    /// Unchecking swaps the view back to the editable resource control.
    /// </summary>
    public void SyncError()
    {
      this.cbUsePMSettings.Checked = false;
    }

    public void SyncSuccess()
    {
      OnCurrentTargetLanguageChanged();
    }

    protected override void OnServerUrlChanged()
    {
      this.mtSettingsResourceControl.ServerURL = this.ServerURL;
      parseLanguageSummaries();
    }

    protected override void OnCurrentTargetLanguageChanged()
    {
      this.mtSettingsResourceControl.CurrentTargetLanguageCode = this.CurrentTargetLanguageCode;
      parseLanguageSummaries();
    }

    public override void OnActivated()
    {
      base.OnActivated();
      this.mtSettingsResourceControl.OnActivated();
      parseLanguageSummaries();
    }

    public override void OnDeactivated()
    {
      base.OnDeactivated();
      this.mtSettingsResourceControl.OnDeactivated();
    }

    /// <summary>
    /// Ignores sender and e, which lets LockedByPM call it with nulls.
    /// </summary>
    private void cbUsePMSettings_CheckedChanged(object sender, EventArgs e)
    {
      this.plMTDetails.Visible = cbUsePMSettings.Checked;
      this.plResourceControl.Visible = !cbUsePMSettings.Checked;
      if (cbUsePMSettings.Checked)
      {
        this.RestorePMResourcesIfNeeded(true);
      }
    }

    public void RestorePMResourcesIfNeeded(bool createMTTelemetry)
    {
      if (this.cbUsePMSettings.Checked || this.LockedByPM)
      {
        this.OnMTSettingsResyncNeeded?.Invoke(createMTTelemetry);
      }
    }

    /// <summary>
    /// The manager is disposed in finally even if opening throws; Data is read before disposal and
    /// may be null, which callers check.
    /// </summary>
    private MTSettingsDataWithResourceRef getDataByTargetLanguage(Language targetLanguage)
    {
      MTSettingsManager mtsm = new MTSettingsManager();
      try
      {
        mtsm.OpenAllResources(this.mtResourceRegistry, targetLanguage.LangCode);
        var mtSettingsData = mtsm.Data;
        return mtSettingsData;
      }
      finally
      {
        mtsm.Dispose();
      }
    }

    /// <summary>
    /// A missing result becomes a placeholder, and a resource already in the list is skipped by
    /// Guid. Example: three languages where two share resource A and one has data B gives [A, B].
    /// </summary>
    private MTSettingsDataWithResourceRef[] getMTResourcesByTargetLanguages(Language[] targetLanguages)
    {
      List<MTSettingsDataWithResourceRef> mtSettingsDatas = new List<MTSettingsDataWithResourceRef>();

      foreach (Language targetLanguage in targetLanguages)
      {
        var data = getDataByTargetLanguage(targetLanguage);
        if (data == null)
        {
          data = new MTSettingsDataWithResourceRef(new MTSettingsData(), new ResourceRef());
        }

        if (!mtSettingsDatas.Any(mts => mts.ResourceRef.Guid.Equals(data.ResourceRef.Guid)))
        {
          mtSettingsDatas.Add(data);
        }
      }

      return mtSettingsDatas.ToArray();
    }

    /// <summary>
    /// A null current language code means summarize every target language; otherwise only that one.
    /// Each language's settings are opened once for the check and again for the display.
    /// </summary>
    private void parseLanguageSummaries()
    {
      if (!this.isLocalCopy)
      {
        return;
      }

      List<Language> targetLanguages = new List<Language>();

      if (CurrentTargetLanguageCode == null)
      {
        targetLanguages = this.targetLanguages;
      }
      else
      {
        targetLanguages.Add(new Language(this.CurrentTargetLanguageCode));
      }

      // The summary appears if at least one language has data; the rest contribute placeholders.
      if (isMTConfiguredForLanguages(targetLanguages.ToArray()))
      {
        this.plSummary.Visible = true;
        this.plNotConfigured.Visible = false;
        var resourceDatas = getMTResourcesByTargetLanguages(targetLanguages.ToArray());
        displayResourceDatas(resourceDatas);
      }
      else
      {
        this.plSummary.Visible = false;
        this.plNotConfigured.Visible = true;
        string text = "";
        // Left empty while the control is disabled, so no message shows beside the disabled
        // warning.
        if (isControlEnable)
        {
          if (targetLanguages.Count == 1)
          {
            text = RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTSettingsSummaryControl.NoMTForOneLang");
          }
          else
          {
            text = RentaZo.Common.RentaZoResourceManager.Instance.GetString("MTSettingsSummaryControl.NoMTForMultiLang");
          }
        }
        lbNotConfigured.Text = text;
      }
    }

    /// <summary>
    /// On an empty array the labels keep their previous text.
    /// </summary>
    private void displayResourceDatas(MTSettingsDataWithResourceRef[] resourceDatas)
    {
      if (resourceDatas == null || resourceDatas.Length == 0)
      {
        return;
      }

      this.displayInfos(this.lbResourceName, resourceDatas, (mts) => mts.ResourceRef.Name);
      this.displayInfos(this.lbPreTranslationValue, resourceDatas, (mts) => mts.MTSettingsData.PreTranslationPluginName);
      // The lookup key is built from the enum member's name.
      this.displayInfos(this.lbTranslationResultsModeValue, resourceDatas, (mts) => RentaZo.Common.RentaZoResourceManager.Instance.GetTrickyString("MTLookupLevels." + mts.MTSettingsData.LookupMode.ToString()));
      // Names are sorted so that resources listing the same engines in a different order compare
      // equal.
      this.displayInfos(this.lbTranslationResultsValue, resourceDatas, (mts) => string.Join(", ", mts.MTSettingsData.MTSettings.OrderBy(x => x.FriendlyName).Select(mt => mt.FriendlyName)));
      this.displayInfos(this.lbMatchPatchValue, resourceDatas, (mts) => mts.MTSettingsData.MatchPatchPluginName);
      this.displayInfos(this.lbAdaptiveMTValue, resourceDatas, (mts) => mts.MTSettingsData.AdaptiveMTPluginName);
    }

    /// <summary>
    /// Null values count as the "Off" text before Distinct. A single distinct value is shown in
    /// black; several values, or any resource whose Guid is Guid.Empty, give the grey "varies"
    /// text. Example: "X" and null become "X" and "Off", so the label reads "varies".
    /// </summary>
    private void displayInfos(Label infoLabel, MTSettingsDataWithResourceRef[] resourceDatas, Func<MTSettingsDataWithResourceRef, string> selector)
    {
      var values = resourceDatas.Select(rd => selector(rd) ?? offText).Distinct();

      if (values.Count() != 1 || resourceDatas.Count(rd => rd.ResourceRef.Guid == Guid.Empty) != 0)
      {
        infoLabel.Text = this.variesText;
        infoLabel.ForeColor = Color.FromArgb(134, 134, 134);
      }
      else
      {
        infoLabel.Text = String.Join(", ", values);
        infoLabel.ForeColor = Color.Black;
      }
    }

    /// <summary>
    /// Stops at the first language that has data; an empty array returns false.
    /// </summary>
    private bool isMTConfiguredForLanguages(Language[] targetLangs)
    {
      var isConfigured = false;
      foreach (Language targetLang in targetLangs)
      {
        var data = getDataByTargetLanguage(targetLang);
        if (data != null)
        {
          isConfigured = true;
          break;
        }
      }
      return isConfigured;
    }

    /// <summary>
    /// Disposes the designer container, if one exists, before the base class disposes.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout; the constructor later docks all four content panels to Fill, overriding the
    /// sizes and positions set here.
    /// </summary>
    private void InitializeComponent()
    {
      this.plResourceControl = new Panel();
      this.mtSettingsResourceControl = new MTSettingsResourceControl();
      this.plSummary = new Panel();
      this.lbTranslationResultsModeValue = new Label();
      this.lbPreTranslationValue = new Label();
      this.lbTranslationResultsValue = new Label();
      this.lbMatchPatchValue = new Label();
      this.lbAdaptiveMTValue = new Label();
      this.horizontalLine4 = new HorizontalLine();
      this.horizontalLine3 = new HorizontalLine();
      this.horizontalLine2 = new HorizontalLine();
      this.lbMatchPatch = new Label();
      this.lbAdaptiveMT = new Label();
      this.lbTranslationResults = new Label();
      this.lbPreTranslation = new Label();
      this.horizontalLine1 = new HorizontalLine();
      this.lbResourceName = new Label();
      this.lbLocked = new Label();
      this.cbUsePMSettings = new CheckBox();
      this.plTop = new Panel();
      this.lblMTDisabledWarning = new Label();
      this.plNotConfigured = new Panel();
      this.lbNotConfigured = new Label();
      this.plMTDetails = new Panel();
      this.plResourceControl.SuspendLayout();
      this.plSummary.SuspendLayout();
      this.plTop.SuspendLayout();
      this.plNotConfigured.SuspendLayout();
      this.plMTDetails.SuspendLayout();
      this.SuspendLayout();
      // 
      // plResourceControl
      // 
      this.plResourceControl.Controls.Add(this.mtSettingsResourceControl);
      this.plResourceControl.Location = new Point(3, 29);
      this.plResourceControl.Name = "plResourceControl";
      this.plResourceControl.Size = new Size(318, 293);
      this.plResourceControl.TabIndex = 0;
      this.plResourceControl.Visible = false;
      // 
      // mtSettingsResourceControl
      // 
      this.mtSettingsResourceControl.DisplayMode = default(ResourceControlDisplayMode);
      this.mtSettingsResourceControl.Dock = DockStyle.Fill;
      this.mtSettingsResourceControl.Location = new Point(0, 0);
      this.mtSettingsResourceControl.Name = "mtSettingsResourceControl";
      this.mtSettingsResourceControl.Size = new Size(318, 293);
      this.mtSettingsResourceControl.TabIndex = 0;
      // 
      // plSummary
      // 
      this.plSummary.AutoScroll = true;
      this.plSummary.Controls.Add(this.lbTranslationResultsModeValue);
      this.plSummary.Controls.Add(this.lbPreTranslationValue);
      this.plSummary.Controls.Add(this.lbTranslationResultsValue);
      this.plSummary.Controls.Add(this.lbMatchPatchValue);
      this.plSummary.Controls.Add(this.lbAdaptiveMTValue);
      this.plSummary.Controls.Add(this.horizontalLine4);
      this.plSummary.Controls.Add(this.horizontalLine3);
      this.plSummary.Controls.Add(this.horizontalLine2);
      this.plSummary.Controls.Add(this.lbMatchPatch);
      this.plSummary.Controls.Add(this.lbAdaptiveMT);
      this.plSummary.Controls.Add(this.lbTranslationResults);
      this.plSummary.Controls.Add(this.lbPreTranslation);
      this.plSummary.Controls.Add(this.horizontalLine1);
      this.plSummary.Controls.Add(this.lbResourceName);
      this.plSummary.Location = new Point(13, 17);
      this.plSummary.Name = "plSummary";
      this.plSummary.Size = new Size(591, 372);
      this.plSummary.TabIndex = 1;
      this.plSummary.Visible = false;
      // 
      // lbTranslationResultsModeValue
      // 
      this.lbTranslationResultsModeValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.lbTranslationResultsModeValue.Font = new Font("Arial", 9.75F);
      this.lbTranslationResultsModeValue.Location = new Point(218, 144);
      this.lbTranslationResultsModeValue.Name = "lbTranslationResultsModeValue";
      this.lbTranslationResultsModeValue.Size = new Size(353, 16);
      this.lbTranslationResultsModeValue.TabIndex = 17;
      this.lbTranslationResultsModeValue.Text = "-";
      // 
      // lbPreTranslationValue
      // 
      this.lbPreTranslationValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.lbPreTranslationValue.Font = new Font("Arial", 9.75F);
      this.lbPreTranslationValue.Location = new Point(218, 68);
      this.lbPreTranslationValue.Name = "lbPreTranslationValue";
      this.lbPreTranslationValue.Size = new Size(353, 16);
      this.lbPreTranslationValue.TabIndex = 16;
      this.lbPreTranslationValue.Text = "-";
      // 
      // lbTranslationResultsValue
      // 
      this.lbTranslationResultsValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.lbTranslationResultsValue.Font = new Font("Arial", 9.75F);
      this.lbTranslationResultsValue.Location = new Point(218, 169);
      this.lbTranslationResultsValue.Name = "lbTranslationResultsValue";
      this.lbTranslationResultsValue.Size = new Size(353, 35);
      this.lbTranslationResultsValue.TabIndex = 15;
      this.lbTranslationResultsValue.Text = "-";
      // 
      // lbMatchPatchValue
      // 
      this.lbMatchPatchValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.lbMatchPatchValue.Font = new Font("Arial", 9.75F);
      this.lbMatchPatchValue.Location = new Point(218, 220);
      this.lbMatchPatchValue.Name = "lbMatchPatchValue";
      this.lbMatchPatchValue.Size = new Size(353, 16);
      this.lbMatchPatchValue.TabIndex = 14;
      this.lbMatchPatchValue.Text = "-";
      // 
      // lbAdaptiveMTValue
      // 
      this.lbAdaptiveMTValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.lbAdaptiveMTValue.Font = new Font("Arial", 9.75F);
      this.lbAdaptiveMTValue.Location = new Point(218, 296);
      this.lbAdaptiveMTValue.Name = "lbAdaptiveMTValue";
      this.lbAdaptiveMTValue.Size = new Size(353, 16);
      this.lbAdaptiveMTValue.TabIndex = 13;
      this.lbAdaptiveMTValue.Text = "-";
      // 
      // horizontalLine4
      // 
      this.horizontalLine4.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.horizontalLine4.Location = new Point(20, 283);
      this.horizontalLine4.Name = "horizontalLine4";
      this.horizontalLine4.Size = new Size(551, 10);
      this.horizontalLine4.TabIndex = 12;
      this.horizontalLine4.TabStop = false;
      // 
      // horizontalLine3
      // 
      this.horizontalLine3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.horizontalLine3.Location = new Point(20, 207);
      this.horizontalLine3.Name = "horizontalLine3";
      this.horizontalLine3.Size = new Size(551, 10);
      this.horizontalLine3.TabIndex = 11;
      this.horizontalLine3.TabStop = false;
      // 
      // horizontalLine2
      // 
      this.horizontalLine2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.horizontalLine2.Location = new Point(20, 131);
      this.horizontalLine2.Name = "horizontalLine2";
      this.horizontalLine2.Size = new Size(551, 10);
      this.horizontalLine2.TabIndex = 10;
      this.horizontalLine2.TabStop = false;
      // 
      // lbMatchPatch
      // 
      this.lbMatchPatch.AutoSize = true;
      this.lbMatchPatch.Font = new Font("Arial", 9.75F, FontStyle.Bold);
      this.lbMatchPatch.ForeColor = Color.Black;
      this.lbMatchPatch.Location = new Point(17, 220);
      this.lbMatchPatch.Name = "lbMatchPatch";
      this.lbMatchPatch.Size = new Size(86, 16);
      this.lbMatchPatch.TabIndex = 9;
      this.lbMatchPatch.Text = "MatchPatch:";
      // 
      // lbAdaptiveMT
      // 
      this.lbAdaptiveMT.AutoSize = true;
      this.lbAdaptiveMT.Font = new Font("Arial", 9.75F, FontStyle.Bold);
      this.lbAdaptiveMT.ForeColor = Color.Black;
      this.lbAdaptiveMT.Location = new Point(17, 296);
      this.lbAdaptiveMT.Name = "lbAdaptiveMT";
      this.lbAdaptiveMT.Size = new Size(90, 16);
      this.lbAdaptiveMT.TabIndex = 8;
      this.lbAdaptiveMT.Text = "Self-learning MT:";
      // 
      // lbTranslationResults
      // 
      this.lbTranslationResults.AutoSize = true;
      this.lbTranslationResults.Font = new Font("Arial", 9.75F, FontStyle.Bold);
      this.lbTranslationResults.ForeColor = Color.Black;
      this.lbTranslationResults.Location = new Point(17, 144);
      this.lbTranslationResults.Name = "lbTranslationResults";
      this.lbTranslationResults.Size = new Size(127, 16);
      this.lbTranslationResults.TabIndex = 7;
      this.lbTranslationResults.Text = "Translation results:";
      // 
      // lbPreTranslation
      // 
      this.lbPreTranslation.AutoSize = true;
      this.lbPreTranslation.Font = new Font("Arial", 9.75F, FontStyle.Bold);
      this.lbPreTranslation.ForeColor = Color.Black;
      this.lbPreTranslation.Location = new Point(17, 68);
      this.lbPreTranslation.Name = "lbPreTranslation";
      this.lbPreTranslation.Size = new Size(105, 16);
      this.lbPreTranslation.TabIndex = 6;
      this.lbPreTranslation.Text = "Pre-translation:";
      // 
      // horizontalLine1
      // 
      this.horizontalLine1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.horizontalLine1.Location = new Point(20, 55);
      this.horizontalLine1.Name = "horizontalLine1";
      this.horizontalLine1.Size = new Size(551, 10);
      this.horizontalLine1.TabIndex = 5;
      this.horizontalLine1.TabStop = false;
      // 
      // lbResourceName
      // 
      this.lbResourceName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.lbResourceName.Font = new Font("Arial", 12F, FontStyle.Bold);
      this.lbResourceName.ForeColor = Color.Black;
      this.lbResourceName.Location = new Point(16, 16);
      this.lbResourceName.Name = "lbResourceName";
      this.lbResourceName.Size = new Size(555, 19);
      this.lbResourceName.TabIndex = 0;
      this.lbResourceName.Text = "-";
      // 
      // lbLocked
      // 
      this.lbLocked.AutoSize = true;
      this.lbLocked.Location = new Point(208, 4);
      this.lbLocked.Name = "lbLocked";
      this.lbLocked.Size = new Size(209, 13);
      this.lbLocked.TabIndex = 2;
      this.lbLocked.Text = "Settings are locked by the project manager";
      this.lbLocked.Visible = false;
      // 
      // cbUsePMSettings
      // 
      this.cbUsePMSettings.AutoSize = true;
      this.cbUsePMSettings.Location = new Point(3, 3);
      this.cbUsePMSettings.Name = "cbUsePMSettings";
      this.cbUsePMSettings.Size = new Size(170, 17);
      this.cbUsePMSettings.TabIndex = 3;
      this.cbUsePMSettings.Text = "&Use project manager's settings";
      this.cbUsePMSettings.UseVisualStyleBackColor = true;
      this.cbUsePMSettings.Visible = false;
      this.cbUsePMSettings.CheckedChanged += new EventHandler(this.cbUsePMSettings_CheckedChanged);
      // 
      // plTop
      // 
      this.plTop.Controls.Add(this.lblMTDisabledWarning);
      this.plTop.Controls.Add(this.cbUsePMSettings);
      this.plTop.Controls.Add(this.lbLocked);
      this.plTop.Dock = DockStyle.Top;
      this.plTop.Location = new Point(0, 0);
      this.plTop.Name = "plTop";
      this.plTop.Size = new Size(1204, 23);
      this.plTop.TabIndex = 4;
      // 
      // lblMTDisabledWarning
      // 
      this.lblMTDisabledWarning.AutoSize = true;
      this.lblMTDisabledWarning.ForeColor = Color.Red;
      this.lblMTDisabledWarning.Location = new Point(442, 4);
      this.lblMTDisabledWarning.Name = "lblMTDisabledWarning";
      this.lblMTDisabledWarning.Size = new Size(340, 13);
      this.lblMTDisabledWarning.TabIndex = 5;
      this.lblMTDisabledWarning.Text = "MT plugins are currently disabled. Settings on this page will be ignored.";
      this.lblMTDisabledWarning.Visible = false;
      // 
      // plNotConfigured
      // 
      this.plNotConfigured.Controls.Add(this.lbNotConfigured);
      this.plNotConfigured.Location = new Point(13, 395);
      this.plNotConfigured.Name = "plNotConfigured";
      this.plNotConfigured.Size = new Size(611, 154);
      this.plNotConfigured.TabIndex = 5;
      this.plNotConfigured.Visible = false;
      // 
      // lbNotConfigured
      // 
      this.lbNotConfigured.Dock = DockStyle.Fill;
      this.lbNotConfigured.Font = new Font("Segoe UI", 15F, FontStyle.Italic, GraphicsUnit.Point, 0);
      this.lbNotConfigured.ForeColor = Color.FromArgb(134, 134, 134);
      this.lbNotConfigured.Location = new Point(0, 0);
      this.lbNotConfigured.Name = "lbNotConfigured";
      this.lbNotConfigured.Size = new Size(611, 154);
      this.lbNotConfigured.TabIndex = 9;
      this.lbNotConfigured.Text = "\r\nMachine translation is not configured for this target language.";
      this.lbNotConfigured.TextAlign = ContentAlignment.MiddleCenter;
      // 
      // plMTDetails
      // 
      this.plMTDetails.Controls.Add(this.plNotConfigured);
      this.plMTDetails.Controls.Add(this.plSummary);
      this.plMTDetails.Location = new Point(355, 47);
      this.plMTDetails.Name = "plMTDetails";
      this.plMTDetails.Size = new Size(770, 587);
      this.plMTDetails.TabIndex = 6;
      // 
      // MTSettingsSummaryControl
      // 
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.BackColor = Color.FromArgb(226, 230, 240);
      this.Controls.Add(this.plMTDetails);
      this.Controls.Add(this.plResourceControl);
      this.Controls.Add(this.plTop);
      this.Name = "MTSettingsSummaryControl";
      this.Size = new Size(1204, 652);
      this.plResourceControl.ResumeLayout(false);
      this.plSummary.ResumeLayout(false);
      this.plSummary.PerformLayout();
      this.plTop.ResumeLayout(false);
      this.plTop.PerformLayout();
      this.plNotConfigured.ResumeLayout(false);
      this.plMTDetails.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Never assigned here, so Dispose skips it.
    /// </summary>
    private IContainer components = null;
    private Panel plResourceControl;
    private Panel plSummary;
    private Label lbLocked;
    private CheckBox cbUsePMSettings;
    private Panel plTop;
    private MTSettingsResourceControl mtSettingsResourceControl;
    private Label lbResourceName;
    private Label lblMTDisabledWarning;
    private HorizontalLine horizontalLine1;
    private HorizontalLine horizontalLine4;
    private HorizontalLine horizontalLine3;
    private HorizontalLine horizontalLine2;
    private Label lbMatchPatch;
    private Label lbAdaptiveMT;
    private Label lbTranslationResults;
    private Label lbPreTranslation;
    private Label lbPreTranslationValue;
    private Label lbTranslationResultsValue;
    private Label lbMatchPatchValue;
    private Label lbAdaptiveMTValue;
    private Panel plNotConfigured;
    private Label lbNotConfigured;
    private Panel plMTDetails;
    private Label lbTranslationResultsModeValue;
  }
}
