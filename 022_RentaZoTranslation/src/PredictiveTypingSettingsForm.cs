/*
 * A settings dialog for predictive typing and AutoPick, including a number-format override for one
 * target language. The constructor builds the controls, fills the digit-set table that feeds the
 * digits combo box, wires the validation handlers, and then calls showData to copy the values from
 * ImmersiveEditorSettings.Instance into the controls. While the user edits, each TextChanged
 * handler paints its box in textErrorColor when the value is invalid. bOK_Click relies on those
 * colors, through checkTextBoxes, to block saving. It then writes every control back to the shared
 * settings instance, saves it, and signals the change.
 */
using Bridarix.Utils;
using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Utils.Gui.CommonControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using DesignHelper = RentaZo.Common.DesignHelper;

namespace RentaZo.Translation
{
  public class PredictiveTypingSettingsForm : Form
  {


    /// <summary>
    /// The three preview images are decoded from resources embedded in the assembly that holds
    /// TranslationDocument, once per form instance; Dispose releases them.
    /// </summary>
    private Image imgTextOnly = Image.FromStream(System.Reflection.Assembly.GetAssembly(typeof(TranslationDocument)).GetManifestResourceStream("RentaZo.Translation.Resources.predictive-textonly.png"));
    private Image imgTextList = Image.FromStream(System.Reflection.Assembly.GetAssembly(typeof(TranslationDocument)).GetManifestResourceStream("RentaZo.Translation.Resources.predictive-mixed.png"));
    private Image imgListOnly = Image.FromStream(System.Reflection.Assembly.GetAssembly(typeof(TranslationDocument)).GetManifestResourceStream("RentaZo.Translation.Resources.predictive-listonly.png"));

    /// <summary>
    /// This color doubles as the error flag: checkTextBoxes compares BackColor against it, so an
    /// invalid value is detected only through this exact color.
    /// </summary>
    private Color textErrorColor = Color.LightSalmon;

    //all these variable used for number format
    private Language targetLanguage = null;

    /// <summary>
    /// Keys are sorted by the NumberSetType value, so the combo box lists the sets in enum order,
    /// with Latin first; the field stays null until fillDictionary runs.
    /// </summary>
    private SortedDictionary<NumberSetType, string> digitSets = null;

    /// <summary>
    /// Holds the text boxes' normal background, captured in the constructor before any handler can
    /// recolor a box; the handlers restore it when a value becomes valid.
    /// </summary>
    private Color textBackColor = default;

    private IContainer components;
    private CheckBox cbEnable;
    private Button btnHelp;
    private Button bOK;
    private Button bCancel;
    private GroupBox gbPredTypeAppearance;
    private RadioButton rbTextOnly;
    private Panel pnlDemo;
    private Label label1;
    private RadioButton rbListOnly;
    private RadioButton rbTextAndList;
    private TabControl tabControl;
    private TabPage tpPredType;
    private GroupBox gbPredTypeOptions;
    private TabPage tpAutoPick;
    private TextBox txtMinCharNonMuse;
    private TextBox txtMinCharsMuse;
    private Label label4;
    private Label label3;
    private Label label2;
    private CheckBox chkPredTypeCaseSense;
    private GroupBox gbNumberFormat;
    private GroupBox groupBox1;
    private CheckBox chkAPRecHits;
    private CheckBox chkAPRecUpper;
    private CheckBox chkAPRecURLs;
    private CheckBox chkAPRecNumbers;
    private CheckBox chkAPRecTags;
    private HorizontalLine horizontalLine1;
    private CheckBox chkAPDontShowTranslated;
    private CheckBox chkAPShowMarkers;
    private Label label5;
    private CheckBox chkEnableAutoPick;
    private CheckBox chkForceGrouping;
    private CheckBox chkNoGrouping;
    private TextBox txtNegative;
    private Label label9;
    private TextBox txtDigitGroup;
    private Label label8;
    private TextBox txtDecimal;
    private Label label7;
    private CheckBox chkSpaceMeasurements;
    private ComboBox cmbDigits;
    private Label label10;
    private CheckBox chkPredTypeAllowLSC;
    private RadioButton rbTransformIntelligent;
    private RadioButton rbPreferPrefix;
    private Label label6;
    private RadioButton rbPreferOriginal;
    private CheckBox chkFormatNumbers;
    private ToolTip toolTip1;

    /// <summary>
    /// The order matters: the handlers are attached before showData, so any loaded value that
    /// changes a box's text or the format checkbox runs validation and enabling straight away. At
    /// design time the method returns right after building the controls.
    /// </summary>
    public PredictiveTypingSettingsForm(string languageCode)
    {
      InitializeComponent();

      if (DesignHelper.IsDesigning())
        return;

      // Localization replaces the control texts first, so the language name appended to the
      // number-format group box below is not overwritten.
      RentaZo.Controls.ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);

      targetLanguage = new Language(languageCode);
      string languageName = Language.GetLongName(targetLanguage.DisplayName);
      gbNumberFormat.Text = gbNumberFormat.Text + " (" + languageName + ")";

      // Must run before showData and before any TextChanged handler can paint an error color;
      // otherwise the error color could be captured as the normal one.
      textBackColor = txtDecimal.BackColor;

      fillDictionary();

      cmbDigits.DataSource = new BindingSource(digitSets, null);
      cmbDigits.DisplayMember = "Value";
      cmbDigits.ValueMember = "Key";
      // Index 0 is only a starting selection; showData replaces it with the set whose first
      // character matches the stored zero character.
      cmbDigits.SelectedIndex = 0;

      // Show initial picture
      pnlDemo.BackgroundImage = imgTextList;

      rbTextOnly.CheckedChanged += new System.EventHandler(rb_CheckedChanged);
      rbTextAndList.CheckedChanged += new System.EventHandler(rb_CheckedChanged);
      rbListOnly.CheckedChanged += new System.EventHandler(rb_CheckedChanged);

      txtDecimal.TextChanged += txtDecimal_TextChanged;
      txtDigitGroup.TextChanged += txtDigitGroup_TextChanged;
      txtNegative.TextChanged += txtNegative_TextChanged;
      txtMinCharNonMuse.TextChanged += txtMinCharNonMuse_TextChanged;
      txtMinCharsMuse.TextChanged += txtMinCharsMuse_TextChanged;
      chkFormatNumbers.CheckedChanged += chkFormatNumbers_CheckedChanged;

      showData();
      toolTip1.InitialDelay = 250;
    }


    /// <summary>
    /// The text boxes become read-only instead of disabled, so they keep their text and colors.
    /// Their validation still applies in checkTextBoxes even while number formatting is off.
    /// </summary>
    private void chkFormatNumbers_CheckedChanged(object sender, EventArgs e)
    {
      txtDecimal.ReadOnly = !chkFormatNumbers.Checked;
      txtDigitGroup.ReadOnly = !chkFormatNumbers.Checked;
      txtNegative.ReadOnly = !chkFormatNumbers.Checked;
      cmbDigits.Enabled = chkFormatNumbers.Checked;
      chkSpaceMeasurements.Enabled = chkFormatNumbers.Checked;
      chkForceGrouping.Enabled = chkFormatNumbers.Checked;
      chkNoGrouping.Enabled = chkFormatNumbers.Checked;
    }
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
          components.Dispose();

        imgTextOnly.Dispose();
        imgTextList.Dispose();
        imgListOnly.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Copies the shared settings into the controls. Enum and integer values outside the known
    /// cases fall to the last branch: TextAndList for the display type, and the intelligent radio
    /// button for any case behavior other than 0 or 1.
    /// </summary>
    private void showData()
    {
      cbEnable.Checked = ImmersiveEditorSettings.Instance.PredictiveTypingEnabled;

      if (ImmersiveEditorSettings.Instance.PredictiveTypingBehavior == PredictiveTypingDisplayType.TextOnly)
        rbTextOnly.Checked = true;
      else if (ImmersiveEditorSettings.Instance.PredictiveTypingBehavior == PredictiveTypingDisplayType.ListOnly)
        rbListOnly.Checked = true;
      else
        rbTextAndList.Checked = true;

      chkPredTypeCaseSense.Checked = ImmersiveEditorSettings.Instance.PredictiveTypingCaseSensitive;
      chkPredTypeAllowLSC.Checked = ImmersiveEditorSettings.Instance.PredictiveTypingAllowLSC;

      txtMinCharsMuse.Text = ImmersiveEditorSettings.Instance.PredictiveTypingMinCharsMuse.ToString();
      txtMinCharNonMuse.Text = ImmersiveEditorSettings.Instance.PredictiveTypingMinCharsNonMuse.ToString();

      if (ImmersiveEditorSettings.Instance.PredictiveTypingCaseBehavior == 0)
        rbPreferOriginal.Checked = true;
      else if (ImmersiveEditorSettings.Instance.PredictiveTypingCaseBehavior == 1)
        rbPreferPrefix.Checked = true;
      else
        rbTransformIntelligent.Checked = true;

      chkEnableAutoPick.Checked = ImmersiveEditorSettings.Instance.APEnabled;
      chkAPShowMarkers.Checked = ImmersiveEditorSettings.Instance.APShowMarkers;
      chkAPDontShowTranslated.Checked = ImmersiveEditorSettings.Instance.APDontShowTranslated;
      chkAPRecTags.Checked = ImmersiveEditorSettings.Instance.APRecTags;
      chkAPRecNumbers.Checked = ImmersiveEditorSettings.Instance.APRecNumbers;
      chkAPRecURLs.Checked = ImmersiveEditorSettings.Instance.APRecURLs;
      chkAPRecUpper.Checked = ImmersiveEditorSettings.Instance.APRecUpper;
      chkAPRecHits.Checked = ImmersiveEditorSettings.Instance.APRecHits;

      // The override is looked up by the target language's code, so each language keeps its own
      // number format.
      ImmersiveNumberSettings numset = ImmersiveEditorSettings.Instance.GetNumberFormatOverride(targetLanguage.LangCode);
      txtDecimal.Text = numset.DecimalSymbol.ToString();
      // A grouping character of '\0' means no grouping and is shown as an empty box, the reverse
      // of the mapping in bOK_Click.
      txtDigitGroup.Text = (numset.GroupingChar == '\0') ? "" : numset.GroupingChar.ToString();
      txtNegative.Text = numset.NegativeSign.ToString();
      chkForceGrouping.Checked = numset.ForceGrouping;
      chkNoGrouping.Checked = numset.NoGrouping;
      chkSpaceMeasurements.Checked = numset.SpaceMeasurement;
      chkFormatNumbers.Checked = numset.FormatNumbers;


      // Each digit string begins with the zero of its set, so comparing the first character with
      // ZeroChar finds the matching entry. If nothing matches, SingleOrDefault returns a default
      // pair.
      cmbDigits.SelectedItem = cmbDigits.Items.Cast<KeyValuePair<NumberSetType, string>>().SingleOrDefault(o => o.Value[0] == numset.ZeroChar);
    }

    /// <summary>
    /// All three radio buttons share this handler, and it fires for both the button being unchecked
    /// and the one being checked. Reading the current state each time leaves the image of whichever
    /// button ends up checked.
    /// </summary>
    private void rb_CheckedChanged(object sender, System.EventArgs e)
    {
      if (rbTextOnly.Checked)
        pnlDemo.BackgroundImage = imgTextOnly;
      else if (rbTextAndList.Checked)
        pnlDemo.BackgroundImage = imgTextList;
      else
        pnlDemo.BackgroundImage = imgListOnly;
    }

    /// <summary>
    /// Only the Appearance group follows the master checkbox; the Options group stays enabled
    /// regardless.
    /// </summary>
    private void cbEnable_CheckedChanged(object sender, System.EventArgs e)
    {
      gbPredTypeAppearance.Enabled = cbEnable.Checked;
    }

    /// <summary>
    /// The help page is chosen by the visible tab, so F1 and the Help button open the AutoPick page
    /// whenever the predictive-typing tab is not selected.
    /// </summary>
    private void btnHelp_Click(object sender, System.EventArgs e)
    {
      if (tabControl.SelectedTab == tpPredType)
        HelpHelper.ShowHelp("Predictive-typing.html");
      else
        HelpHelper.ShowHelp("Autopick.html");
    }

    private void bCancel_Click(object sender, System.EventArgs e)
    {
      Close();
    }

    /// <summary>
    /// Validation comes first, so nothing is written to the settings when any box is flagged. Save
    /// runs before SignalChanged, so listeners see settings that are already stored.
    /// </summary>
    private void bOK_Click(object sender, System.EventArgs e)
    {
      // If a textbox holds an invalid value, show a proper message and focus that textbox.
      if (!checkTextBoxes())
        return;

      DialogResult = DialogResult.OK;

      ImmersiveEditorSettings.Instance.PredictiveTypingEnabled = cbEnable.Checked;

      if (rbTextOnly.Checked)
        ImmersiveEditorSettings.Instance.PredictiveTypingBehavior = PredictiveTypingDisplayType.TextOnly;
      else if (rbTextAndList.Checked)
        ImmersiveEditorSettings.Instance.PredictiveTypingBehavior = PredictiveTypingDisplayType.TextAndList;
      else
        ImmersiveEditorSettings.Instance.PredictiveTypingBehavior = PredictiveTypingDisplayType.ListOnly;

      ImmersiveEditorSettings.Instance.PredictiveTypingCaseSensitive = chkPredTypeCaseSense.Checked;
      ImmersiveEditorSettings.Instance.PredictiveTypingAllowLSC = chkPredTypeAllowLSC.Checked;

      int mch;

      // The clamp repeats the 1 to 8 rule from the TextChanged handler as a fallback. For example,
      // "9" or "abc" is stored as 2 for the Muse field here, and as 1 for the other field below.
      if (!int.TryParse(txtMinCharsMuse.Text, out mch) || mch < 1 || mch > 8)
        mch = 2;

      ImmersiveEditorSettings.Instance.PredictiveTypingMinCharsMuse = mch;

      if (!int.TryParse(txtMinCharNonMuse.Text, out mch) || mch < 1 || mch > 8)
        mch = 1;

      ImmersiveEditorSettings.Instance.PredictiveTypingMinCharsNonMuse = mch;

      if (rbPreferOriginal.Checked)
        ImmersiveEditorSettings.Instance.PredictiveTypingCaseBehavior = 0;
      else if (rbPreferPrefix.Checked)
        ImmersiveEditorSettings.Instance.PredictiveTypingCaseBehavior = 1;
      else
        ImmersiveEditorSettings.Instance.PredictiveTypingCaseBehavior = 2;

      ImmersiveEditorSettings.Instance.APEnabled = chkEnableAutoPick.Checked;
      ImmersiveEditorSettings.Instance.APShowMarkers = chkAPShowMarkers.Checked;
      ImmersiveEditorSettings.Instance.APDontShowTranslated = chkAPDontShowTranslated.Checked;
      ImmersiveEditorSettings.Instance.APRecTags = chkAPRecTags.Checked;
      ImmersiveEditorSettings.Instance.APRecNumbers = chkAPRecNumbers.Checked;
      ImmersiveEditorSettings.Instance.APRecURLs = chkAPRecURLs.Checked;
      ImmersiveEditorSettings.Instance.APRecUpper = chkAPRecUpper.Checked;
      ImmersiveEditorSettings.Instance.APRecHits = chkAPRecHits.Checked;

      // Only the first character of each box is stored. The decimal and negative boxes are indexed
      // directly, which depends on checkTextBoxes having passed. An empty grouping box becomes
      // '\0', and the digit set is stored as its first, zero character.
      ImmersiveEditorSettings.Instance.SetNumberFormatOverride(
        targetLanguage.LangCode,
        (txtDecimal.Text)[0],
        (txtNegative.Text)[0],
        (txtDigitGroup.Text == "") ? '\0' : (txtDigitGroup.Text)[0],
        ((KeyValuePair<NumberSetType, string>)cmbDigits.SelectedItem).Value[0],
        chkSpaceMeasurements.Checked,
        chkNoGrouping.Checked,
        chkForceGrouping.Checked,
        chkFormatNumbers.Checked);

      ImmersiveEditorSettings.Instance.Save();
      ImmersiveEditorSettings.SignalChanged();

      Close();
    }

    /// <summary>
    /// KeyPreview is set on the form, so F1 reaches this override even while a child control has
    /// focus.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (e.KeyData == Keys.F1)
        btnHelp_Click(null, null);
    }

    /// <summary>
    /// Accepts only integers from 1 to 8. For example, "0", "9" or an empty box turn the background
    /// to the error color, and "3" restores the normal one.
    /// </summary>
    private void txtMinCharsMuse_TextChanged(object sender, System.EventArgs e)
    {
      int mch;
      if (!int.TryParse(txtMinCharsMuse.Text, out mch) || mch < 1 || mch > 8)
      {
        txtMinCharsMuse.BackColor = textErrorColor;
        return;
      }

      txtMinCharsMuse.BackColor = textBackColor;
    }

    private void txtMinCharNonMuse_TextChanged(object sender, System.EventArgs e)
    {
      int mch;
      if (!int.TryParse(txtMinCharNonMuse.Text, out mch) || mch < 1 || mch > 8)
      {
        txtMinCharNonMuse.BackColor = textErrorColor;
        return;
      }

      txtMinCharNonMuse.BackColor = textBackColor;
    }


    /// <summary>
    /// An empty box is mapped to '\0' before the lookup, so whether it is accepted depends on
    /// NumberSettings.DecimalSeparators; only the first character is checked.
    /// </summary>
    private void txtDecimal_TextChanged(object sender, System.EventArgs e)
    {
      char decSep = string.IsNullOrEmpty(txtDecimal.Text) ? '\0' : (txtDecimal.Text)[0];

      if (!NumberSettings.DecimalSeparators.Contains(decSep))
      {
        txtDecimal.BackColor = textErrorColor;
        return;
      }

      txtDecimal.BackColor = textBackColor;
    }

    /// <summary>
    /// Uses the same first-character check as the decimal box, but against
    /// NumberSettings.NegativeSigns.
    /// </summary>
    private void txtNegative_TextChanged(object sender, System.EventArgs e)
    {
      char neg = string.IsNullOrEmpty(txtNegative.Text) ? '\0' : (txtNegative.Text)[0];

      if (!NumberSettings.NegativeSigns.Contains(neg))
      {
        txtNegative.BackColor = textErrorColor;
        return;
      }

      txtNegative.BackColor = textBackColor;
    }

    /// <summary>
    /// Unlike the other two symbol boxes, an empty value is always accepted here, because it stands
    /// for no grouping; any other first character must be in NumberSettings.GroupSeparators.
    /// </summary>
    private void txtDigitGroup_TextChanged(object sender, System.EventArgs e)
    {
      char grp = string.IsNullOrEmpty(txtDigitGroup.Text) ? '\0' : (txtDigitGroup.Text)[0];

      if (!NumberSettings.GroupSeparators.Contains(grp) && txtDigitGroup.Text != "")
      {
        txtDigitGroup.BackColor = textErrorColor;
        return;
      }

      txtDigitGroup.BackColor = textBackColor;
    }

    //Check the TextBoxes if they are correctly filled out.
    //If not, show text explaining the possibilities and select the textbox.
    //This method calls showMessage().
    private bool checkTextBoxes()
    {
      // The boxes are checked in a fixed order: decimal, negative, grouping, the non-Muse count,
      // then the Muse count. Only the first flagged box gets a message, so the user fixes one
      // problem per OK press.
      if (txtDecimal.BackColor == textErrorColor)
      {
        showMessage(txtDecimal);
        return false;

      }
      else if (txtNegative.BackColor == textErrorColor)
      {
        showMessage(txtNegative);
        return false;

      }
      else if (txtDigitGroup.BackColor == textErrorColor)
      {
        showMessage(txtDigitGroup);
        return false;

      }
      else if (txtMinCharNonMuse.BackColor == textErrorColor)
      {
        showMessage(txtMinCharNonMuse);
        return false;

      }
      else if (txtMinCharsMuse.BackColor == textErrorColor)
      {
        showMessage(txtMinCharsMuse);
        return false;

      }

      return true;
    }

    //Show a message, meaning and possibilities about the wrongly filled textbox.
    //After dismissed, focus the textbox
    private void showMessage(TextBox txt)
    {
      string caption = "";
      string text = "";

      // The message is chosen by the control's Name string, so renaming a text box in the designer
      // silently drops it into the default case. That case shows nothing and leaves the focus
      // where it is.
      switch (txt.Name)
      {
        case "txtDecimal":
          caption = RentaZoResourceManager.Instance.GetString("Translation.PredictiveTypingSettingsForm.DecimalSign.Caption");
          text = RentaZoResourceManager.Instance.GetString("Translation.PredictiveTypingSettingsForm.DecimalSign.Text");
          break;
        case "txtNegative":
          caption = RentaZoResourceManager.Instance.GetString("Translation.PredictiveTypingSettingsForm.NegativeSign.Caption");
          text = RentaZoResourceManager.Instance.GetString("Translation.PredictiveTypingSettingsForm.NegativeSign.Text");
          break;
        case "txtDigitGroup":
          caption = RentaZoResourceManager.Instance.GetString("Translation.PredictiveTypingSettingsForm.GroupingSign.Caption");
          text = RentaZoResourceManager.Instance.GetString("Translation.PredictiveTypingSettingsForm.GroupingSign.Text");
          break;
        case "txtMinCharNonMuse":
          caption = RentaZoResourceManager.Instance.GetString("Translation.PredictiveTypingSettingsForm.NonMuseMinChars.Caption");
          text = RentaZoResourceManager.Instance.GetString("Translation.PredictiveTypingSettingsForm.NonMuseMinChars.Text");
          break;
        case "txtMinCharsMuse":
          caption = RentaZoResourceManager.Instance.GetString("Translation.PredictiveTypingSettingsForm.MuseMinChars.Caption");
          text = RentaZoResourceManager.Instance.GetString("Translation.PredictiveTypingSettingsForm.MuseMinChars.Text");
          break;
        default:
          return;
      }

      MessageBox.Show(this, text, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      txt.Focus();
    }

    /// <summary>
    /// Each block clears the builder and appends ten consecutive code points from an inclusive
    /// range, giving a ten-character string whose first character is that set's zero. The strings
    /// serve both as the combo box text and as the source of the zero character.
    /// </summary>
    private void fillDictionary()
    {
      StringBuilder sb = new StringBuilder();
      digitSets = new SortedDictionary<NumberSetType, string>();
      int i;

      for (i = 0x0030; i <= 0x0039; i++)
        sb.Append((char)i);

      digitSets.Add(NumberSetType.Latin, sb.ToString());

      sb.Remove(0, sb.Length); //backward compatibility: this way it works under .net 1.0 too
      for (i = 0xFF10; i <= 0xFF19; i++)
        sb.Append((char)i);

      digitSets.Add(NumberSetType.FullwidthLatin, sb.ToString());

      sb.Remove(0, sb.Length);
      for (i = 0x0660; i <= 0x0669; i++)
        sb.Append((char)i);

      digitSets.Add(NumberSetType.Arabic, sb.ToString());

      sb.Remove(0, sb.Length);
      for (i = 0x06f0; i <= 0x06f9; i++)
        sb.Append((char)i);

      digitSets.Add(NumberSetType.ArabicExtended, sb.ToString());

      sb.Remove(0, sb.Length);

      for (i = 0x09e6; i <= 0x09ef; i++)
        sb.Append((char)i);

      digitSets.Add(NumberSetType.Bengali, sb.ToString());

      sb.Remove(0, sb.Length);

      for (i = 0x0966; i <= 0x096f; i++)
        sb.Append((char)i);

      digitSets.Add(NumberSetType.Devanagari, sb.ToString());

      sb.Remove(0, sb.Length);

      for (i = 0x0ce6; i <= 0x0cef; i++)
        sb.Append((char)i);

      digitSets.Add(NumberSetType.Kannada, sb.ToString());

      sb.Remove(0, sb.Length);

      for (i = 0x0be6; i <= 0x0bef; i++)
        sb.Append((char)i);

      digitSets.Add(NumberSetType.Tamil, sb.ToString());

      sb.Remove(0, sb.Length);

      for (i = 0x0c66; i <= 0x0c6f; i++)
        sb.Append((char)i);

      digitSets.Add(NumberSetType.Telugu, sb.ToString());

      sb.Remove(0, sb.Length);

      for (i = 0x0e50; i <= 0x0e59; i++)
        sb.Append((char)i);

      digitSets.Add(NumberSetType.Thai, sb.ToString());

      sb.Remove(0, sb.Length);

      for (i = 0x0d66; i <= 0x0d6f; i++)
        sb.Append((char)i);

      digitSets.Add(NumberSetType.Malayalam, sb.ToString());

      sb.Remove(0, sb.Length);

      for (i = 0x0a66; i <= 0x0a6f; i++)
        sb.Append((char)i);

      digitSets.Add(NumberSetType.Punjabi, sb.ToString());

      sb.Remove(0, sb.Length);

      for (i = 0x0ae6; i <= 0x0aef; i++)
        sb.Append((char)i);

      digitSets.Add(NumberSetType.Gujarati, sb.ToString());
    }

    /// <summary>
    /// Builds the controls with their default values and wires cbEnable, btnHelp, bOK and bCancel.
    /// The checked states and texts set here are only defaults, and showData overwrites them with
    /// the stored settings afterwards.
    /// </summary>
    private void InitializeComponent()
    {
      components = new Container();
      cbEnable = new CheckBox();
      btnHelp = new Button();
      bOK = new Button();
      bCancel = new Button();
      gbPredTypeAppearance = new GroupBox();
      label1 = new Label();
      rbListOnly = new RadioButton();
      rbTextAndList = new RadioButton();
      pnlDemo = new Panel();
      rbTextOnly = new RadioButton();
      tabControl = new TabControl();
      tpPredType = new TabPage();
      gbPredTypeOptions = new GroupBox();
      rbTransformIntelligent = new RadioButton();
      rbPreferPrefix = new RadioButton();
      label6 = new Label();
      rbPreferOriginal = new RadioButton();
      chkPredTypeAllowLSC = new CheckBox();
      txtMinCharNonMuse = new TextBox();
      txtMinCharsMuse = new TextBox();
      label4 = new Label();
      label3 = new Label();
      label2 = new Label();
      chkPredTypeCaseSense = new CheckBox();
      tpAutoPick = new TabPage();
      gbNumberFormat = new GroupBox();
      chkFormatNumbers = new CheckBox();
      cmbDigits = new ComboBox();
      chkSpaceMeasurements = new CheckBox();
      chkForceGrouping = new CheckBox();
      label10 = new Label();
      chkNoGrouping = new CheckBox();
      txtNegative = new TextBox();
      txtDigitGroup = new TextBox();
      label8 = new Label();
      label9 = new Label();
      label7 = new Label();
      txtDecimal = new TextBox();
      groupBox1 = new GroupBox();
      chkAPRecHits = new CheckBox();
      chkAPRecUpper = new CheckBox();
      chkAPRecURLs = new CheckBox();
      chkAPRecNumbers = new CheckBox();
      chkAPRecTags = new CheckBox();
      horizontalLine1 = new HorizontalLine();
      chkAPDontShowTranslated = new CheckBox();
      chkAPShowMarkers = new CheckBox();
      label5 = new Label();
      chkEnableAutoPick = new CheckBox();
      toolTip1 = new ToolTip(components);
      gbPredTypeAppearance.SuspendLayout();
      tabControl.SuspendLayout();
      tpPredType.SuspendLayout();
      gbPredTypeOptions.SuspendLayout();
      tpAutoPick.SuspendLayout();
      gbNumberFormat.SuspendLayout();
      groupBox1.SuspendLayout();
      SuspendLayout();
      //
      // cbEnable
      //
      cbEnable.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      cbEnable.Checked = true;
      cbEnable.CheckState = CheckState.Checked;
      cbEnable.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
      cbEnable.Location = new Point(6, 6);
      cbEnable.Name = "cbEnable";
      cbEnable.Size = new Size(564, 20);
      cbEnable.TabIndex = 0;
      cbEnable.Text = "&Enable predictive typing";
      cbEnable.UseVisualStyleBackColor = true;
      cbEnable.CheckedChanged += new System.EventHandler(cbEnable_CheckedChanged);
      //
      // btnHelp
      //
      btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      btnHelp.Location = new Point(484, 488);
      btnHelp.Name = "btnHelp";
      btnHelp.Size = new Size(92, 22);
      btnHelp.TabIndex = 3;
      btnHelp.Text = "&Help";
      btnHelp.UseVisualStyleBackColor = true;
      btnHelp.Click += new System.EventHandler(btnHelp_Click);
      //
      // bOK
      //
      bOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      bOK.Location = new Point(292, 488);
      bOK.Name = "bOK";
      bOK.Size = new Size(92, 22);
      bOK.TabIndex = 1;
      bOK.Text = "&OK";
      bOK.UseVisualStyleBackColor = true;
      bOK.Click += new System.EventHandler(bOK_Click);
      //
      // bCancel
      //
      bCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
      bCancel.DialogResult = DialogResult.Cancel;
      bCancel.Location = new Point(388, 488);
      bCancel.Name = "bCancel";
      bCancel.Size = new Size(92, 22);
      bCancel.TabIndex = 2;
      bCancel.Text = "&Cancel";
      bCancel.UseVisualStyleBackColor = true;
      bCancel.Click += new System.EventHandler(bCancel_Click);
      //
      // gbPredTypeAppearance
      //
      gbPredTypeAppearance.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      gbPredTypeAppearance.BackgroundImageLayout = ImageLayout.Stretch;
      gbPredTypeAppearance.Controls.Add(label1);
      gbPredTypeAppearance.Controls.Add(rbListOnly);
      gbPredTypeAppearance.Controls.Add(rbTextAndList);
      gbPredTypeAppearance.Controls.Add(pnlDemo);
      gbPredTypeAppearance.Controls.Add(rbTextOnly);
      gbPredTypeAppearance.Location = new Point(4, 32);
      gbPredTypeAppearance.Name = "gbPredTypeAppearance";
      gbPredTypeAppearance.Size = new Size(570, 143);
      gbPredTypeAppearance.TabIndex = 1;
      gbPredTypeAppearance.TabStop = false;
      gbPredTypeAppearance.Text = "Appearance";
      //
      // label1
      //
      label1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      label1.Location = new Point(260, 9);
      label1.Name = "label1";
      label1.Size = new Size(302, 20);
      label1.TabIndex = 3;
      label1.Text = "Preview:";
      label1.TextAlign = ContentAlignment.MiddleLeft;
      //
      // rbListOnly
      //
      rbListOnly.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      rbListOnly.CheckAlign = ContentAlignment.TopLeft;
      rbListOnly.Location = new Point(8, 102);
      rbListOnly.Name = "rbListOnly";
      rbListOnly.Size = new Size(253, 32);
      rbListOnly.TabIndex = 1;
      rbListOnly.Text = "Show s&uggestion in a list only";
      rbListOnly.TextAlign = ContentAlignment.TopLeft;
      rbListOnly.UseVisualStyleBackColor = true;
      //
      // rbTextAndList
      //
      rbTextAndList.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      rbTextAndList.CheckAlign = ContentAlignment.TopLeft;
      rbTextAndList.Checked = true;
      rbTextAndList.Location = new Point(8, 65);
      rbTextAndList.Name = "rbTextAndList";
      rbTextAndList.Size = new Size(246, 32);
      rbTextAndList.TabIndex = 2;
      rbTextAndList.TabStop = true;
      rbTextAndList.Text = "Sho&w in text and list";
      rbTextAndList.TextAlign = ContentAlignment.TopLeft;
      rbTextAndList.UseVisualStyleBackColor = true;
      //
      // pnlDemo
      //
      pnlDemo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      pnlDemo.BackColor = Color.White;
      pnlDemo.BackgroundImageLayout = ImageLayout.Stretch;
      pnlDemo.BorderStyle = BorderStyle.Fixed3D;
      pnlDemo.Location = new Point(260, 29);
      pnlDemo.Name = "pnlDemo";
      pnlDemo.Size = new Size(304, 105);
      pnlDemo.TabIndex = 4;
      //
      // rbTextOnly
      //
      rbTextOnly.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      rbTextOnly.CheckAlign = ContentAlignment.TopLeft;
      rbTextOnly.Location = new Point(8, 28);
      rbTextOnly.Name = "rbTextOnly";
      rbTextOnly.Size = new Size(294, 32);
      rbTextOnly.TabIndex = 0;
      rbTextOnly.Text = "&Show suggestions in text only";
      rbTextOnly.TextAlign = ContentAlignment.TopLeft;
      rbTextOnly.UseVisualStyleBackColor = true;
      //
      // tabControl
      //
      tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      tabControl.Controls.Add(tpPredType);
      tabControl.Controls.Add(tpAutoPick);
      tabControl.Location = new Point(2, 0);
      tabControl.Name = "tabControl";
      tabControl.SelectedIndex = 0;
      tabControl.Size = new Size(588, 482);
      tabControl.TabIndex = 0;
      //
      // tpPredType
      //
      tpPredType.Controls.Add(gbPredTypeOptions);
      tpPredType.Controls.Add(cbEnable);
      tpPredType.Controls.Add(gbPredTypeAppearance);
      tpPredType.Location = new Point(4, 22);
      tpPredType.Name = "tpPredType";
      tpPredType.Padding = new Padding(3);
      tpPredType.Size = new Size(580, 456);
      tpPredType.TabIndex = 0;
      tpPredType.Text = "Predictive typing";
      tpPredType.UseVisualStyleBackColor = true;
      //
      // gbPredTypeOptions
      //
      gbPredTypeOptions.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      gbPredTypeOptions.Controls.Add(rbTransformIntelligent);
      gbPredTypeOptions.Controls.Add(rbPreferPrefix);
      gbPredTypeOptions.Controls.Add(label6);
      gbPredTypeOptions.Controls.Add(rbPreferOriginal);
      gbPredTypeOptions.Controls.Add(chkPredTypeAllowLSC);
      gbPredTypeOptions.Controls.Add(txtMinCharNonMuse);
      gbPredTypeOptions.Controls.Add(txtMinCharsMuse);
      gbPredTypeOptions.Controls.Add(label4);
      gbPredTypeOptions.Controls.Add(label3);
      gbPredTypeOptions.Controls.Add(label2);
      gbPredTypeOptions.Controls.Add(chkPredTypeCaseSense);
      gbPredTypeOptions.Location = new Point(4, 181);
      gbPredTypeOptions.Name = "gbPredTypeOptions";
      gbPredTypeOptions.Size = new Size(570, 269);
      gbPredTypeOptions.TabIndex = 2;
      gbPredTypeOptions.TabStop = false;
      gbPredTypeOptions.Text = "Options";
      //
      // rbTransformIntelligent
      //
      rbTransformIntelligent.Location = new Point(40, 220);
      rbTransformIntelligent.Name = "rbTransformIntelligent";
      rbTransformIntelligent.Size = new Size(455, 24);
      rbTransformIntelligent.TabIndex = 10;
      rbTransformIntelligent.Text = "&Intelligent capitalization based on the source segment";
      rbTransformIntelligent.UseVisualStyleBackColor = true;
      //
      // rbPreferPrefix
      //
      rbPreferPrefix.Checked = true;
      rbPreferPrefix.Location = new Point(40, 199);
      rbPreferPrefix.Name = "rbPreferPrefix";
      rbPreferPrefix.Size = new Size(455, 24);
      rbPreferPrefix.TabIndex = 9;
      rbPreferPrefix.TabStop = true;
      rbPreferPrefix.Text = "Adjust it to my &typing";
      rbPreferPrefix.UseVisualStyleBackColor = true;
      //
      // label6
      //
      label6.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
      label6.Location = new Point(9, 155);
      label6.Name = "label6";
      label6.Size = new Size(486, 20);
      label6.TabIndex = 8;
      label6.Text = "Capitalization";
      label6.TextAlign = ContentAlignment.MiddleLeft;
      //
      // rbPreferOriginal
      //
      rbPreferOriginal.Location = new Point(40, 178);
      rbPreferOriginal.Name = "rbPreferOriginal";
      rbPreferOriginal.Size = new Size(455, 24);
      rbPreferOriginal.TabIndex = 7;
      rbPreferOriginal.Text = "Base it on the &original match";
      rbPreferOriginal.UseVisualStyleBackColor = true;
      //
      // chkPredTypeAllowLSC
      //
      chkPredTypeAllowLSC.Checked = true;
      chkPredTypeAllowLSC.CheckState = CheckState.Checked;
      chkPredTypeAllowLSC.Location = new Point(8, 19);
      chkPredTypeAllowLSC.Name = "chkPredTypeAllowLSC";
      chkPredTypeAllowLSC.Size = new Size(484, 20);
      chkPredTypeAllowLSC.TabIndex = 1;
      chkPredTypeAllowLSC.Text = "Include &LSC hits in predictive typing";
      chkPredTypeAllowLSC.UseVisualStyleBackColor = true;
      //
      // txtMinCharNonMuse
      //
      txtMinCharNonMuse.Location = new Point(261, 129);
      txtMinCharNonMuse.Name = "txtMinCharNonMuse";
      txtMinCharNonMuse.Size = new Size(44, 20);
      txtMinCharNonMuse.TabIndex = 6;
      txtMinCharNonMuse.Text = "1";
      //
      // txtMinCharsMuse
      //
      txtMinCharsMuse.Location = new Point(261, 105);
      txtMinCharsMuse.Name = "txtMinCharsMuse";
      txtMinCharsMuse.Size = new Size(44, 20);
      txtMinCharsMuse.TabIndex = 4;
      txtMinCharsMuse.Text = "2";
      //
      // label4
      //
      label4.Location = new Point(37, 129);
      label4.Name = "label4";
      label4.Size = new Size(224, 20);
      label4.TabIndex = 5;
      label4.Text = "All othe&r suggestions";
      label4.TextAlign = ContentAlignment.MiddleLeft;
      //
      // label3
      //
      label3.Location = new Point(37, 105);
      label3.Name = "label3";
      label3.Size = new Size(224, 20);
      label3.TabIndex = 3;
      label3.Text = "&Muse suggestions";
      label3.TextAlign = ContentAlignment.MiddleLeft;
      //
      // label2
      //
      label2.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
      label2.Location = new Point(5, 81);
      label2.Name = "label2";
      label2.Size = new Size(486, 20);
      label2.TabIndex = 2;
      label2.Text = "Number of characters typed before showing a suggestion...";
      label2.TextAlign = ContentAlignment.MiddleLeft;
      //
      // chkPredTypeCaseSense
      //
      chkPredTypeCaseSense.CheckAlign = ContentAlignment.TopLeft;
      chkPredTypeCaseSense.Location = new Point(8, 45);
      chkPredTypeCaseSense.Name = "chkPredTypeCaseSense";
      chkPredTypeCaseSense.Size = new Size(554, 33);
      chkPredTypeCaseSense.TabIndex = 0;
      chkPredTypeCaseSense.Text = "Lookup is case-s&ensitive (won't return suggestions with different capitalization at all) ";
      chkPredTypeCaseSense.TextAlign = ContentAlignment.TopLeft;
      chkPredTypeCaseSense.UseVisualStyleBackColor = true;
      //
      // tpAutoPick
      //
      tpAutoPick.Controls.Add(gbNumberFormat);
      tpAutoPick.Controls.Add(groupBox1);
      tpAutoPick.Controls.Add(label5);
      tpAutoPick.Controls.Add(chkEnableAutoPick);
      tpAutoPick.Location = new Point(4, 22);
      tpAutoPick.Name = "tpAutoPick";
      tpAutoPick.Padding = new Padding(3);
      tpAutoPick.Size = new Size(580, 456);
      tpAutoPick.TabIndex = 1;
      tpAutoPick.Text = "AutoPick";
      tpAutoPick.UseVisualStyleBackColor = true;
      //
      // gbNumberFormat
      //
      gbNumberFormat.Controls.Add(chkFormatNumbers);
      gbNumberFormat.Controls.Add(cmbDigits);
      gbNumberFormat.Controls.Add(chkSpaceMeasurements);
      gbNumberFormat.Controls.Add(chkForceGrouping);
      gbNumberFormat.Controls.Add(label10);
      gbNumberFormat.Controls.Add(chkNoGrouping);
      gbNumberFormat.Controls.Add(txtNegative);
      gbNumberFormat.Controls.Add(txtDigitGroup);
      gbNumberFormat.Controls.Add(label8);
      gbNumberFormat.Controls.Add(label9);
      gbNumberFormat.Controls.Add(label7);
      gbNumberFormat.Controls.Add(txtDecimal);
      gbNumberFormat.Location = new Point(4, 276);
      gbNumberFormat.Name = "gbNumberFormat";
      gbNumberFormat.Size = new Size(500, 164);
      gbNumberFormat.TabIndex = 6;
      gbNumberFormat.TabStop = false;
      gbNumberFormat.Text = "Number format for target language";
      //
      // chkFormatNumbers
      //
      chkFormatNumbers.CheckAlign = ContentAlignment.TopLeft;
      chkFormatNumbers.Checked = true;
      chkFormatNumbers.CheckState = CheckState.Checked;
      chkFormatNumbers.Location = new Point(8, 20);
      chkFormatNumbers.Name = "chkFormatNumbers";
      chkFormatNumbers.Size = new Size(484, 20);
      chkFormatNumbers.TabIndex = 19;
      chkFormatNumbers.Text = "&Format numbers according to target language's conventions";
      chkFormatNumbers.TextAlign = ContentAlignment.TopLeft;
      chkFormatNumbers.UseVisualStyleBackColor = true;
      //
      // cmbDigits
      //
      cmbDigits.DropDownStyle = ComboBoxStyle.DropDownList;
      cmbDigits.FormattingEnabled = true;
      cmbDigits.Location = new Point(268, 63);
      cmbDigits.Name = "cmbDigits";
      cmbDigits.Size = new Size(224, 21);
      cmbDigits.TabIndex = 18;
      //
      // chkSpaceMeasurements
      //
      chkSpaceMeasurements.CheckAlign = ContentAlignment.TopLeft;
      chkSpaceMeasurements.Checked = true;
      chkSpaceMeasurements.CheckState = CheckState.Checked;
      chkSpaceMeasurements.Location = new Point(268, 91);
      chkSpaceMeasurements.Name = "chkSpaceMeasurements";
      chkSpaceMeasurements.Size = new Size(224, 36);
      chkSpaceMeasurements.TabIndex = 16;
      chkSpaceMeasurements.Text = "Insert space to separate unit of measurement";
      chkSpaceMeasurements.TextAlign = ContentAlignment.TopLeft;
      chkSpaceMeasurements.UseVisualStyleBackColor = true;
      //
      // chkForceGrouping
      //
      chkForceGrouping.CheckAlign = ContentAlignment.TopLeft;
      chkForceGrouping.Location = new Point(8, 115);
      chkForceGrouping.Name = "chkForceGrouping";
      chkForceGrouping.Size = new Size(252, 20);
      chkForceGrouping.TabIndex = 15;
      chkForceGrouping.Text = "Group autopicked numbers";
      chkForceGrouping.TextAlign = ContentAlignment.TopLeft;
      chkForceGrouping.UseVisualStyleBackColor = true;
      //
      // label10
      //
      label10.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
      label10.Location = new Point(268, 41);
      label10.Name = "label10";
      label10.Size = new Size(224, 20);
      label10.TabIndex = 17;
      label10.Text = "Digits:";
      label10.TextAlign = ContentAlignment.BottomLeft;
      //
      // chkNoGrouping
      //
      chkNoGrouping.CheckAlign = ContentAlignment.TopLeft;
      chkNoGrouping.Location = new Point(8, 135);
      chkNoGrouping.Name = "chkNoGrouping";
      chkNoGrouping.Size = new Size(300, 20);
      chkNoGrouping.TabIndex = 8;
      chkNoGrouping.Text = "Skip grouping for autopicked numbers below 10,000";
      chkNoGrouping.TextAlign = ContentAlignment.TopLeft;
      chkNoGrouping.UseVisualStyleBackColor = true;
      //
      // txtNegative
      //
      txtNegative.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
      txtNegative.Location = new Point(232, 67);
      txtNegative.MaxLength = 1;
      txtNegative.Name = "txtNegative";
      txtNegative.Size = new Size(28, 22);
      txtNegative.TabIndex = 14;
      txtNegative.Text = "-";
      toolTip1.SetToolTip(txtNegative, "Possible values: hyphen, hyphen-minus, minus sign, n-dash");
      //
      // txtDigitGroup
      //
      txtDigitGroup.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
      txtDigitGroup.Location = new Point(232, 91);
      txtDigitGroup.MaxLength = 1;
      txtDigitGroup.Name = "txtDigitGroup";
      txtDigitGroup.Size = new Size(28, 22);
      txtDigitGroup.TabIndex = 12;
      txtDigitGroup.Text = ",";
      toolTip1.SetToolTip(txtDigitGroup, "Possible values: comma, period, space, non-breaking space, apostrophe or empty.  An empty value means that your target number will not be grouped.");
      //
      // label8
      //
      label8.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
      label8.Location = new Point(8, 91);
      label8.Name = "label8";
      label8.Size = new Size(220, 20);
      label8.TabIndex = 11;
      label8.Text = "Digit grouping symbol";
      label8.TextAlign = ContentAlignment.MiddleLeft;
      //
      // label9
      //
      label9.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
      label9.Location = new Point(8, 67);
      label9.Name = "label9";
      label9.Size = new Size(220, 20);
      label9.TabIndex = 13;
      label9.Text = "Negative sign";
      label9.TextAlign = ContentAlignment.MiddleLeft;
      //
      // label7
      //
      label7.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
      label7.Location = new Point(8, 43);
      label7.Name = "label7";
      label7.Size = new Size(220, 20);
      label7.TabIndex = 9;
      label7.Text = "Decimal symbol";
      label7.TextAlign = ContentAlignment.MiddleLeft;
      //
      // txtDecimal
      //
      txtDecimal.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
      txtDecimal.Location = new Point(232, 43);
      txtDecimal.MaxLength = 1;
      txtDecimal.Name = "txtDecimal";
      txtDecimal.Size = new Size(28, 22);
      txtDecimal.TabIndex = 10;
      txtDecimal.Text = ".";
      toolTip1.SetToolTip(txtDecimal, "Possible values: comma, period");
      //
      // groupBox1
      //
      groupBox1.Controls.Add(chkAPRecHits);
      groupBox1.Controls.Add(chkAPRecUpper);
      groupBox1.Controls.Add(chkAPRecURLs);
      groupBox1.Controls.Add(chkAPRecNumbers);
      groupBox1.Controls.Add(chkAPRecTags);
      groupBox1.Controls.Add(horizontalLine1);
      groupBox1.Controls.Add(chkAPDontShowTranslated);
      groupBox1.Controls.Add(chkAPShowMarkers);
      groupBox1.Location = new Point(4, 60);
      groupBox1.Name = "groupBox1";
      groupBox1.Size = new Size(500, 208);
      groupBox1.TabIndex = 5;
      groupBox1.TabStop = false;
      groupBox1.Text = "Options";
      //
      // chkAPRecHits
      //
      chkAPRecHits.CheckAlign = ContentAlignment.TopLeft;
      chkAPRecHits.Checked = true;
      chkAPRecHits.CheckState = CheckState.Checked;
      chkAPRecHits.Location = new Point(8, 172);
      chkAPRecHits.Name = "chkAPRecHits";
      chkAPRecHits.Size = new Size(484, 32);
      chkAPRecHits.TabIndex = 7;
      chkAPRecHits.Text = "Recognize terms, auto-translatables and non-translatables";
      chkAPRecHits.TextAlign = ContentAlignment.TopLeft;
      chkAPRecHits.UseVisualStyleBackColor = true;
      //
      // chkAPRecUpper
      //
      chkAPRecUpper.CheckAlign = ContentAlignment.TopLeft;
      chkAPRecUpper.Checked = true;
      chkAPRecUpper.CheckState = CheckState.Checked;
      chkAPRecUpper.Location = new Point(8, 148);
      chkAPRecUpper.Name = "chkAPRecUpper";
      chkAPRecUpper.Size = new Size(484, 20);
      chkAPRecUpper.TabIndex = 6;
      chkAPRecUpper.Text = "Recognize all-upper-case words";
      chkAPRecUpper.TextAlign = ContentAlignment.TopLeft;
      chkAPRecUpper.UseVisualStyleBackColor = true;
      //
      // chkAPRecURLs
      //
      chkAPRecURLs.CheckAlign = ContentAlignment.TopLeft;
      chkAPRecURLs.Checked = true;
      chkAPRecURLs.CheckState = CheckState.Checked;
      chkAPRecURLs.Location = new Point(8, 124);
      chkAPRecURLs.Name = "chkAPRecURLs";
      chkAPRecURLs.Size = new Size(484, 20);
      chkAPRecURLs.TabIndex = 5;
      chkAPRecURLs.Text = "Recognize URLs and e-mail addresses";
      chkAPRecURLs.TextAlign = ContentAlignment.TopLeft;
      chkAPRecURLs.UseVisualStyleBackColor = true;
      //
      // chkAPRecNumbers
      //
      chkAPRecNumbers.CheckAlign = ContentAlignment.TopLeft;
      chkAPRecNumbers.Checked = true;
      chkAPRecNumbers.CheckState = CheckState.Checked;
      chkAPRecNumbers.Location = new Point(8, 100);
      chkAPRecNumbers.Name = "chkAPRecNumbers";
      chkAPRecNumbers.Size = new Size(484, 20);
      chkAPRecNumbers.TabIndex = 4;
      chkAPRecNumbers.Text = "Recognize numbers";
      chkAPRecNumbers.TextAlign = ContentAlignment.TopLeft;
      chkAPRecNumbers.UseVisualStyleBackColor = true;
      //
      // chkAPRecTags
      //
      chkAPRecTags.CheckAlign = ContentAlignment.TopLeft;
      chkAPRecTags.Checked = true;
      chkAPRecTags.CheckState = CheckState.Checked;
      chkAPRecTags.Location = new Point(8, 76);
      chkAPRecTags.Name = "chkAPRecTags";
      chkAPRecTags.Size = new Size(484, 20);
      chkAPRecTags.TabIndex = 3;
      chkAPRecTags.Text = "Recognize tags";
      chkAPRecTags.TextAlign = ContentAlignment.TopLeft;
      chkAPRecTags.UseVisualStyleBackColor = true;
      //
      // horizontalLine1
      //
      horizontalLine1.Location = new Point(8, 68);
      horizontalLine1.Name = "horizontalLine1";
      horizontalLine1.Size = new Size(484, 4);
      horizontalLine1.TabIndex = 2;
      //
      // chkAPDontShowTranslated
      //
      chkAPDontShowTranslated.Checked = true;
      chkAPDontShowTranslated.CheckState = CheckState.Checked;
      chkAPDontShowTranslated.Location = new Point(8, 44);
      chkAPDontShowTranslated.Name = "chkAPDontShowTranslated";
      chkAPDontShowTranslated.Size = new Size(484, 20);
      chkAPDontShowTranslated.TabIndex = 1;
      chkAPDontShowTranslated.Text = "&Do not show text that is already there in the translation";
      chkAPDontShowTranslated.UseVisualStyleBackColor = true;
      //
      // chkAPShowMarkers
      //
      chkAPShowMarkers.Location = new Point(8, 20);
      chkAPShowMarkers.Name = "chkAPShowMarkers";
      chkAPShowMarkers.Size = new Size(484, 20);
      chkAPShowMarkers.TabIndex = 0;
      chkAPShowMarkers.Text = "Al&ways show AutoPick markers in source text";
      chkAPShowMarkers.UseVisualStyleBackColor = true;
      //
      // label5
      //
      label5.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Italic, GraphicsUnit.Point, 0);
      label5.Location = new Point(24, 28);
      label5.Name = "label5";
      label5.Size = new Size(476, 28);
      label5.TabIndex = 4;
      label5.Text = "If AutoPick is enabled, you can activate it by pressing and releasing the Ctrl key.";
      //
      // chkEnableAutoPick
      //
      chkEnableAutoPick.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      chkEnableAutoPick.Checked = true;
      chkEnableAutoPick.CheckState = CheckState.Checked;
      chkEnableAutoPick.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
      chkEnableAutoPick.Location = new Point(6, 6);
      chkEnableAutoPick.Name = "chkEnableAutoPick";
      chkEnableAutoPick.Size = new Size(492, 20);
      chkEnableAutoPick.TabIndex = 1;
      chkEnableAutoPick.Text = "&Enable AutoPick";
      chkEnableAutoPick.UseVisualStyleBackColor = true;
      //
      // PredictiveTypingSettingsForm
      //
      AcceptButton = bOK;
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      CancelButton = bCancel;
      ClientSize = new Size(586, 517);
      Controls.Add(tabControl);
      Controls.Add(btnHelp);
      Controls.Add(bOK);
      Controls.Add(bCancel);
      FormBorderStyle = FormBorderStyle.FixedDialog;
      KeyPreview = true;
      MaximizeBox = false;
      MinimizeBox = false;
      Name = "PredictiveTypingSettingsForm";
      ShowIcon = false;
      ShowInTaskbar = false;
      Text = "Predictive typing and AutoPick";
      gbPredTypeAppearance.ResumeLayout(false);
      tabControl.ResumeLayout(false);
      tpPredType.ResumeLayout(false);
      gbPredTypeOptions.ResumeLayout(false);
      gbPredTypeOptions.PerformLayout();
      tpAutoPick.ResumeLayout(false);
      gbNumberFormat.ResumeLayout(false);
      gbNumberFormat.PerformLayout();
      groupBox1.ResumeLayout(false);
      ResumeLayout(false);
    }

    /// <summary>
    /// The numeric values fix the order of digitSets, and so the order of the combo box entries;
    /// the enum stays private to this form.
    /// </summary>
    private enum NumberSetType
    {
      Latin = 0,
      FullwidthLatin = 1,
      Arabic = 2,
      ArabicExtended = 3,
      Bengali = 4,
      Devanagari = 5,
      Kannada = 6,
      Tamil = 7,
      Telugu = 8,
      Thai = 9,
      Malayalam = 10,
      Punjabi = 11,
      Gujarati = 12
    }
  }
}
