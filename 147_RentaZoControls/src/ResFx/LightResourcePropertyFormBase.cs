/*
 * Defines the base property form for light resources. The intermediate class fixes the generic
 * ResourcePropertyFormBase to ResourceInfo and only forwards constructor arguments.
 * LightResourcePropertyFormBase adds ILightResourcePropertyForm and restores the Guid of the
 * edited info. When a new resource is being created, it opens a help page chosen by resource type.
 */
using System;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using RentaZo.Common.GUI;
using RentaZo.Common.ResFx;
using RentaZo.CommonControls;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common;

namespace RentaZo.Controls.ResFx
{
  [RentaZo.Utils.Gui.NonLocalized]
  public class LightResourcePropertyFormBaseIntermediate : ResourcePropertyFormBase<ResourceInfo>
  {
    public LightResourcePropertyFormBaseIntermediate(
      string resourceTypeName,
      ResourceInfo resInfo,
      CommitPropertyChangesDelegate<ResourceInfo> handleCommit,
      ShowModeEnum showMode,
      string url, bool disableResourceLocationChange
      ) : base(
      resourceTypeName,
      resInfo,
      handleCommit,
      showMode,
      url,
      disableResourceLocationChange)
    {
    }

    /// <summary>
    /// Parameterless constructors here and below call the base parameterless constructor.
    /// </summary>
    public LightResourcePropertyFormBaseIntermediate()
    {
    }
  }



  [RentaZo.Utils.Gui.NonLocalized]
  public class LightResourcePropertyFormBase :
    LightResourcePropertyFormBaseIntermediate, ILightResourcePropertyForm
  {

    public LightResourcePropertyFormBase(
      string resourceTypeName,
      ResourceInfo resInfo,
      CommitPropertyChangesDelegate<ResourceInfo> handleCommit,
      ShowModeEnum showMode,
      string url, bool disableResourceLocationChange)
      : base(
      resourceTypeName,
      resInfo,
      handleCommit,
      showMode,
      url, 
      disableResourceLocationChange)
    {
    }

    public LightResourcePropertyFormBase()
    {
    }

    /// <summary>
    /// Writes the Guid back onto the edited ResourceInfo itself.
    /// </summary>
    protected override void RestoreResourceInfoGuid(Guid originalGuid)
    {
      this.ResourceInfo.Guid = originalGuid;
    }


    protected override void ShowHelp()
    {
      // Only New mode picks a type-specific creation page; other modes use the base help.
      if (ShowMode == ShowModeEnum.New)
      {
        // Matching is on the exact, case-sensitive type name; a type that is not listed opens the
        // resource console page.
        switch (this.ResourceTypeName) 
        {
          case "VeldeVik": HelpHelper.ShowHelp("Create-new-auto-translation-rule-set.html"); break;
          case "AutoCorrect": HelpHelper.ShowHelp("Create-new-AutoCorrect-list.html"); break;
          case "NonTrans": HelpHelper.ShowHelp("Create-new-nontranslatable-list.html"); break;
          case "IgnoreLists": HelpHelper.ShowHelp("Create-new-ignore-list.html"); break;
          case "SegRules": HelpHelper.ShowHelp("Create-new-segmentation-rule-set.html"); break;
          case "FilterConfigs": HelpHelper.ShowHelp("Create-new-filter-configuration.html"); break;
          case "PathRules": HelpHelper.ShowHelp("Create-new-export-path-rule.html"); break;
          case "QASettings": HelpHelper.ShowHelp("Create-new-QA-option-set.html"); break;
          case "TMSettings": HelpHelper.ShowHelp("Create-new-TM-settings.html"); break;
          case "MTSettings": HelpHelper.ShowHelp("Create-new-MT-settings.html"); break;
          case "CorpusSettings": HelpHelper.ShowHelp("Create-new-LiveDocs-settings.html"); break;
          case "Stopwords": HelpHelper.ShowHelp("Create-new-stop-word-list.html"); break;
          case "KeyboardShortcuts2": HelpHelper.ShowHelp("Create-new-keyboard-shortcut-set.html"); break;
          case "WebSearch": HelpHelper.ShowHelp("create-new-web-search-settings.html"); break;
          case "LQA": HelpHelper.ShowHelp("Create-new-LQA-model.html"); break;
          case "FontSubstitution": HelpHelper.ShowHelp("Create-new-font-substitution.html"); break;
          case "ProjectTemplate": HelpHelper.ShowHelp("Create-new-project-template.html"); break;
          default: HelpHelper.ShowHelp("Resource-console.html"); break;
        }
      }
      else
      {
        base.ShowHelp();
      }
    }
  }
}
