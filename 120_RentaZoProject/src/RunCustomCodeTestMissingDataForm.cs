/*
 * Collects values for language placeholders that a custom-code test run still lacks and writes
 * them into the caller's replacement dictionary. The constructor shows only the selectors whose
 * placeholders appear in the missing list. The three change handlers keep source and target
 * choices apart and enable OK only when every visible selector holds a value. The OK click then
 * fills each missing placeholder from those selectors. Both collections are kept by reference, so
 * the entries written here are visible to the caller once the dialog closes with OK.
 */
using RentaZo.TranslationEnvironment.ProjectTemplate;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Bridarix.Utils;
using RentaZo.Controls;
using RentaZo.Utils.Gui;
using RentaZo.Languages;
using Language = RentaZo.Languages.Language;

namespace RentaZo.Project
{
  public partial class RunCustomCodeTestMissingDataForm : Form
  {
    /// <summary>
    /// Entries are written only in btnOK_Click, keyed by placeholder, and any existing value for
    /// that key is overwritten.
    /// </summary>
    private readonly Dictionary<ProjectTemplatePlaceholderType, string> replacementDictionary;
    /// <summary>
    /// Decides both which selectors the constructor shows and which dictionary entries btnOK_Click
    /// writes.
    /// </summary>
    private readonly List<ProjectTemplatePlaceholderType> missingPlaceholders;

    public RunCustomCodeTestMissingDataForm(Dictionary<ProjectTemplatePlaceholderType, string> replacementDictionary, List<ProjectTemplatePlaceholderType> missingPlaceholders)
    {
      InitializeComponent();
      // When the designer hosts the form, construction stops after the controls are built, so the
      // fields stay null and no language lists are loaded.
      if (DesignHelper.IsDesigning()) return;
      ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);

      this.replacementDictionary = replacementDictionary;
      this.missingPlaceholders = missingPlaceholders;

      // The 2-letter and 3-letter forms need the same selection, because btnOK_Click derives the
      // 2-letter code from the chosen language's 3-letter LangCode.
      if (missingPlaceholders.Contains(ProjectTemplatePlaceholderType.SrcLangIso2) || missingPlaceholders.Contains(ProjectTemplatePlaceholderType.SrcLangIso3))
      {  // We need the information about the source language
        lblSourceLanguage.Visible = cbSourceLanguage.Visible = true;
        cbSourceLanguage.Initialize(LanguageData.SourceLanguages, false);
      }
      else
      {
        lblSourceLanguage.Visible = cbSourceLanguage.Visible = false;
      }

      if (missingPlaceholders.Contains(ProjectTemplatePlaceholderType.TrgLangIso2) || missingPlaceholders.Contains(ProjectTemplatePlaceholderType.TrgLangIso3))
      {  // We need the information about the primary target language
        lblTargetLanguage.Visible = cbTargetLanguage.Visible = true;
        cbTargetLanguage.Initialize(LanguageData.TargetLanguages, false);
      }
      else
      {
        lblTargetLanguage.Visible = cbTargetLanguage.Visible = false;
      }

      if (missingPlaceholders.Contains(ProjectTemplatePlaceholderType.TrgLangListIso2) || missingPlaceholders.Contains(ProjectTemplatePlaceholderType.TrgLangListIso3))
      {  // We need the information about the target languages
        lblTargetLanguages.Visible = clbTargetLanguages.Visible = true;
        // The checklist offers every entry of LanguageData.Languages, wrapped as Language objects
        // and sorted by display name, all unchecked at first.
        foreach (Language language in LanguageData.Languages.Select(l => new Language(l)).OrderBy(l => l.DisplayName))
        {
          clbTargetLanguages.Items.Add(language, false);
        }
      }
      else
      {
        lblTargetLanguages.Visible = clbTargetLanguages.Visible = false;
      }
    }
    private void cbSourceLanguage_SelectedLanguageChanged(object sender, Language newLanguage)
    {
      // A null language gives a null code, which skips the clash checks below and disables OK.
      var selectedLanguageCode = newLanguage?.LangCode;
      if (!string.IsNullOrEmpty(selectedLanguageCode))
      {
        if (cbTargetLanguage.Visible && cbTargetLanguage.SelectedLanguage != null && cbTargetLanguage.SelectedLanguage.LangCode == selectedLanguageCode)
          cbTargetLanguage.SelectedLanguage = null; // If the currently selected target language is the same the deselect it
        if (clbTargetLanguages.Visible)
        {
          // CheckedItems and CheckedIndices list the same entries in the same order, so index i in
          // one locates the matching row in the other; the loop stops at the first match.
          for (int i = 0; i < clbTargetLanguages.CheckedItems.Count; i++)
          {
            Language l = (Language)clbTargetLanguages.CheckedItems[i];
            if (l.LangCode == selectedLanguageCode)
            {// If the source language was already checked than uncheck it
              // SetItemChecked raises clbTargetLanguages_ItemCheck, which also sets btnOK.Enabled,
              // but the assignment below runs afterwards and has the final say.
              clbTargetLanguages.SetItemChecked(clbTargetLanguages.CheckedIndices[i], false);
              break;
            }
          }
        }
      }
      btnOK.Enabled = !string.IsNullOrEmpty(selectedLanguageCode)
                      && (!cbTargetLanguage.Visible || cbTargetLanguage.SelectedLanguage != null)
                      && (!clbTargetLanguages.Visible || clbTargetLanguages.CheckedItems.Count > 0);
    }
    private void cbTargetLanguage_SelectedLanguageChanged(object sender, Language newLanguage) 
    {
      var selectedLanguageCode = newLanguage?.LangCode;
      // Picking a target with the same code as the current source clears the source selector.
      if (!string.IsNullOrEmpty(selectedLanguageCode) && cbSourceLanguage.SelectedLanguage != null
          && cbSourceLanguage.SelectedLanguage.LangCode == selectedLanguageCode)
        cbSourceLanguage.SelectedLanguage = null;

      btnOK.Enabled = !string.IsNullOrEmpty(selectedLanguageCode) && (!cbSourceLanguage.Visible || cbSourceLanguage.SelectedLanguage != null)
                      && (!clbTargetLanguages.Visible || clbTargetLanguages.CheckedItems.Count > 0);
    }
    private void clbTargetLanguages_ItemCheck(object sender, ItemCheckEventArgs e)
    {
      // ItemCheck fires before the check state changes, so e.NewValue holds the coming state while
      // CheckedItems still holds the old one.
      Language selectedLanugage = (Language)clbTargetLanguages.Items[e.Index];
      if (e.NewValue == CheckState.Checked)
      {
        if (cbSourceLanguage.Visible && cbSourceLanguage.SelectedLanguage != null  && cbSourceLanguage.SelectedLanguage.Equals(selectedLanugage))
          cbSourceLanguage.SelectedLanguage = null; // If the currently selected source language is the same then deselect it
        // The item becomes checked, so the list cannot be empty and only the single selectors
        // decide.
        btnOK.Enabled = (!cbSourceLanguage.Visible || cbSourceLanguage.SelectedLanguage != null)
                        && (!cbTargetLanguage.Visible || cbTargetLanguage.SelectedLanguage != null);
      }
      else
      {
        // The item being unchecked is still counted, hence the minus one: with two items checked,
        // 2 - 1 = 1 keeps OK enabled, while with one checked, 1 - 1 = 0 disables it.
        btnOK.Enabled =  clbTargetLanguages.CheckedItems.Count - 1 > 0 && (!cbSourceLanguage.Visible || cbSourceLanguage.SelectedLanguage != null)
                         && (!cbTargetLanguage.Visible || cbTargetLanguage.SelectedLanguage != null);
      }
    }

    /// <summary>
    /// Runs as the OK button's DialogResult closes the dialog; each write reads SelectedLanguage
    /// directly, so it depends on the handlers having enabled OK only with every visible selector
    /// set.
    /// </summary>
    private void btnOK_Click(object sender, EventArgs e)
    {
      if (missingPlaceholders.Contains(ProjectTemplatePlaceholderType.SrcLangIso2))
        replacementDictionary[ProjectTemplatePlaceholderType.SrcLangIso2] = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(cbSourceLanguage.SelectedLanguage.LangCode);

      if (missingPlaceholders.Contains(ProjectTemplatePlaceholderType.SrcLangIso3))
        replacementDictionary[ProjectTemplatePlaceholderType.SrcLangIso3] = cbSourceLanguage.SelectedLanguage.LangCode;

      if (missingPlaceholders.Contains(ProjectTemplatePlaceholderType.TrgLangIso2))
        replacementDictionary[ProjectTemplatePlaceholderType.TrgLangIso2] = LanguageData.GetIsoCode2LetterFromIsoCode3Letter(cbTargetLanguage.SelectedLanguage.LangCode);

      if (missingPlaceholders.Contains(ProjectTemplatePlaceholderType.TrgLangIso3))
        replacementDictionary[ProjectTemplatePlaceholderType.TrgLangIso3] = cbTargetLanguage.SelectedLanguage.LangCode;

      // Codes are joined with semicolons in checklist order, e.g. two checked languages with codes
      // deu and fra give "deu;fra" for the 3-letter list.
      if (missingPlaceholders.Contains(ProjectTemplatePlaceholderType.TrgLangListIso2))
        replacementDictionary[ProjectTemplatePlaceholderType.TrgLangListIso2] = string.Join(";", clbTargetLanguages.CheckedItems.Cast<Language>().Select(l => LanguageData.GetIsoCode2LetterFromIsoCode3Letter(l.LangCode)).ToArray());

      if (missingPlaceholders.Contains(ProjectTemplatePlaceholderType.TrgLangListIso3))
        replacementDictionary[ProjectTemplatePlaceholderType.TrgLangListIso3] = string.Join(";", clbTargetLanguages.CheckedItems.Cast<Language>().Select(l => l.LangCode).ToArray());
    }
  }
}
