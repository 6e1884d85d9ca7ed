/*
 * WinForms control that offers the same four include settings through three radio buttons instead
 * of per-resource lists: create project TM and TB, include entire copies, or link online
 * resources. Setters store the requested value and recompute which button is checked. Getters
 * derive each value from the checked buttons through PackageResourceIncludeTypes helpers, so a
 * value read back can differ from the one set.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using Bridarix.Utils;

using RentaZo.Common;
using RentaZo.Controls;
using RentaZo.Utils.Gui;
using DesignHelper = Bridarix.Utils.DesignHelper;

namespace RentaZo.Project.ServerProject.PackageHub
{
  public partial class PackageResourcesLegacyControl : PackageResourcesBaseControl
  {
    private PackageResourceIncludeType tmOriginalValue;
    private PackageResourceIncludeType tbOriginalValue;
    /// <summary>
    /// Because this starts at IncludeEntire, setRadioButtons never reaches its link branch unless
    /// LiveDocs is set to something else.
    /// </summary>
    private PackageResourceIncludeType liveDocsOriginalValue = PackageResourceIncludeType.IncludeEntire;

    public PackageResourcesLegacyControl()
      : base()
    {
      this.InitializeComponent();

      if (DesignHelper.IsDesigning())
        return;

      ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override PackageResourceIncludeType TM
    {
      get
      {
        return PackageResourceIncludeTypes.GetTMIncludeType(this.rbPackageProjectTMTB.Checked, this.rbPackageOfflineCopyTMTB.Checked, this.rbPackageLinkTMTBRD.Checked);
      }
      set
      {
        this.tmOriginalValue = value;
        this.setRadioButtons();
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override PackageResourceIncludeType TB
    {
      get
      {
        return PackageResourceIncludeTypes.GetTBIncludeType(this.rbPackageProjectTMTB.Checked, this.rbPackageOfflineCopyTMTB.Checked, this.rbPackageLinkTMTBRD.Checked);
      }
      set
      {
        this.tbOriginalValue = value;
        this.setRadioButtons();
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override PackageResourceIncludeType LiveDocs
    {
      get
      {
        return PackageResourceIncludeTypes.GetLiveDocsIncludeType(this.rbPackageOfflineCopyTMTB.Checked, this.rbPackageLinkTMTBRD.Checked);
      }
      set
      {
        this.liveDocsOriginalValue = value;
        this.setRadioButtons();
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override PackageResourceIncludeType QTerm
    {
      get
      {
        // QTerm has no radio button and no setter; it reports what the helper returns with all
        // three flags false.
        return PackageResourceIncludeTypes.GetQTermIncludeType(false, false, false);
      }
    }

    /// <summary>
    /// Precedence: an IncludeFilteredForProject TM or TB wins, then an IncludeEntire TM, TB or
    /// LiveDocs, otherwise link. For example, TM=IncludeEntire with TB=IncludeFilteredForProject
    /// checks the project button.
    /// </summary>
    private void setRadioButtons()
    {
      if (tmOriginalValue == PackageResourceIncludeType.IncludeFilteredForProject || tbOriginalValue == PackageResourceIncludeType.IncludeFilteredForProject)
      {
        rbPackageProjectTMTB.Checked = true;
        rbPackageOfflineCopyTMTB.Checked = false;
        rbPackageLinkTMTBRD.Checked = false;
      }
      else if (tmOriginalValue == PackageResourceIncludeType.IncludeEntire || tbOriginalValue == PackageResourceIncludeType.IncludeEntire || this.liveDocsOriginalValue == PackageResourceIncludeType.IncludeEntire)
      {
        rbPackageProjectTMTB.Checked = false;
        rbPackageOfflineCopyTMTB.Checked = true;
        rbPackageLinkTMTBRD.Checked = false;
      }
      else
      {
        rbPackageProjectTMTB.Checked = false;
        rbPackageOfflineCopyTMTB.Checked = false;
        rbPackageLinkTMTBRD.Checked = true;
      }
    }

    /// <summary>
    /// Radio buttons raise this for both the button being cleared and the one being checked, so one
    /// click or one setRadioButtons call can call dataChanged more than once.
    /// </summary>
    private void radioButton_CheckedChanged(object sender, EventArgs e)
    {
      this.dataChanged();
    }
  }
}
