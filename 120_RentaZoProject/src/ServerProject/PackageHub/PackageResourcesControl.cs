/*
 * WinForms control that lets the user choose, per resource kind (translation memories, term bases,
 * LiveDocs corpora, QTerm term bases), how it is included in a package, with one drop-down list
 * per kind. The constructor fills each list from the PackageResourceIncludeType enum with
 * localized names and preselects a per-list default. The TM, TB, LiveDocs and QTerm overrides read
 * and write the selection by enum value, and IncludeTypes bundles all four. Every selection change
 * calls dataChanged on the base control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using Bridarix.Utils;

using RentaZo.Controls;
using RentaZo.Common;
using DesignHelper = Bridarix.Utils.DesignHelper;

namespace RentaZo.Project.ServerProject.PackageHub
{
  
  public partial class PackageResourcesControl : PackageResourcesBaseControl
  {
    /// <summary>
    /// Binds one combo box to the items it offers and the item preselected at start-up.
    /// DefaultValue must be one of the Values instances, since the items do not override Equals and
    /// selection matches by reference.
    /// </summary>
    private class ComboboxValueMapping
    {
      public readonly ComboBox ComboBox;
      public readonly IncludeTypeComboboxItem[] Values;
      public readonly IncludeTypeComboboxItem DefaultValue;

      public ComboboxValueMapping(ComboBox comboBox, IncludeTypeComboboxItem[] values, IncludeTypeComboboxItem defaultValue)
      {
        this.ComboBox = comboBox;
        this.Values = values;
        this.DefaultValue = defaultValue;
      }
    }

    private List<ComboboxValueMapping> comboboxValueMappings = new List<ComboboxValueMapping>();

    public PackageResourcesControl() 
      : base()
    {
      this.InitializeComponent();

      // At design time the lists stay empty, because localization and filling are skipped.
      if (DesignHelper.IsDesigning())
        return;
      ControlLocalizer.Instance.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
      this.initializeComboboxes();
    }

    private void initializeComboboxes()
    {
      // Builds one item per enum member, in the order GetEnumValues returns them. Each name comes
      // from a resource key of the form Project.Handoff.PackageResourceIncludeType.<member name>.
      IncludeTypeComboboxItem[] allValues = typeof(PackageResourceIncludeType).GetEnumValues().Cast<PackageResourceIncludeType>().Select(x => new IncludeTypeComboboxItem()
      {
        Value = x,
        Name = RentaZoResourceManager.Instance.GetString(string.Format("Project.Handoff.PackageResourceIncludeType.{0}", x))
      }).ToArray();

      // Drops whichever member comes first in that order; only the LiveDocs list uses this shorter
      // set.
      IncludeTypeComboboxItem[] values = allValues.Skip(1).ToArray();

      IncludeTypeComboboxItem filtered = allValues.Single(x => x.Value == PackageResourceIncludeType.IncludeFilteredForProject);

      this.comboboxValueMappings.Add(new ComboboxValueMapping(cbTranslationMemories, allValues, filtered));
      this.comboboxValueMappings.Add(new ComboboxValueMapping(cbTermbases, allValues, filtered));

      // LiveDocs defaults to IncludeEntire.
      IncludeTypeComboboxItem filteredForProject = values.Single(x => x.Value == PackageResourceIncludeType.IncludeEntire);

      this.comboboxValueMappings.Add(new ComboboxValueMapping(cbLiveDocs, values, filteredForProject));

      // QTerm defaults to LinkRemote.
      this.comboboxValueMappings.Add(new ComboboxValueMapping(cbQTerms, allValues, allValues.Single(x => x.Value == PackageResourceIncludeType.LinkRemote)));


      foreach (ComboboxValueMapping mapping in this.comboboxValueMappings)
      {
        ComboBox cb = mapping.ComboBox;
        cb.Items.AddRange(mapping.Values);
        cb.DisplayMember = "Name";
        cb.ValueMember = "Value";
        // SelectedIndexChanged is already wired in InitializeComponent, so this selection calls
        // dataChanged during construction.
        cb.SelectedItem = mapping.DefaultValue;
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override PackageResourceIncludeType TM
    {
      get
      {
        return this.getSelectedValue(this.cbTranslationMemories);
      }
      set
      {
        this.setSelectedValue(this.cbTranslationMemories, value);
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override PackageResourceIncludeType TB
    {
      get
      {
        return this.getSelectedValue(cbTermbases);
      }
      set
      {
        this.setSelectedValue(this.cbTermbases, value);
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override PackageResourceIncludeType LiveDocs
    {
      get
      {
        return getSelectedValue(this.cbLiveDocs);
      }
      set
      {
        this.setSelectedValue(this.cbLiveDocs, value);
      }
    }

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public override PackageResourceIncludeType QTerm
    {
      get
      {
        return this.getSelectedValue(this.cbQTerms);
      }
      set
      {
        this.setSelectedValue(this.cbQTerms, value);
      }
    }

    public PackageResourceIncludeTypes IncludeTypes
    {
      get
      {
        return new PackageResourceIncludeTypes(this.TM, this.TB, this.LiveDocs, this.QTerm);
      }
    }

    /// <summary>
    /// Falls back to IncludeFilteredForProject when nothing is selected, for example at design time
    /// when the lists are empty.
    /// </summary>
    private PackageResourceIncludeType getSelectedValue(ComboBox comboBox)
    {
      if (comboBox == null || comboBox.SelectedItem == null)
        return PackageResourceIncludeType.IncludeFilteredForProject;
      return ((IncludeTypeComboboxItem)comboBox.SelectedItem).Value;
    }

    /// <summary>
    /// Selects the first item whose value matches. If no item matches, such as the member skipped
    /// from the LiveDocs list, the current selection stays as it was.
    /// </summary>
    private void setSelectedValue(ComboBox comboBox, PackageResourceIncludeType value)
    {
      if (comboBox == null)
        return;

      foreach (IncludeTypeComboboxItem item in comboBox.Items)
      {
        if (item.Value == value)
        {
          comboBox.SelectedItem = item;
          break;
        }
      }
    }

    private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.dataChanged();
    }

    private class IncludeTypeComboboxItem
    {
      public PackageResourceIncludeType Value { get; set; }
      public string Name { get; set; }
    }
  }
}
