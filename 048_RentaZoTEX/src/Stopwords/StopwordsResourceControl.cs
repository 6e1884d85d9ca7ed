/*
 * Stopwords resource management control built on BasicResourceControl. The constructor builds the
 * inherited designer controls, localizes their texts from the executing assembly, applies the
 * display mode and takes the shared preferred Guid. Editing opens a StopwordsEditForm over the
 * resource data. Project assignment is not offered: no object id is returned, and adding or
 * removing a resource throws NotSupportedException.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using RentaZo.Common.LightResources.Stopwords;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.ResFx;

namespace RentaZo.TEX.Stopwords;

[DesignerCategory("UserControl")]
public class StopwordsResourceControl : BasicResourceControl
{
    private IContainer components;
    /// <summary>
    /// This is created once per process, so every instance copies the same Guid into
    /// myPreferredGuid.
    /// </summary>
    protected static Guid globalPreferredGuid = Guid.NewGuid();

    /// <summary>
    /// Defaults to the PureManagement display mode.
    /// </summary>
    public StopwordsResourceControl()
        : this(ResourceControlDisplayMode.PureManagement)
    {
    }

    public StopwordsResourceControl(ResourceControlDisplayMode displayMode)
        : base("Stopwords")
    {
        // This runs before SetAllTexts so the controls already exist when their texts are
        // localized.
        InitializeComponent();
        ControlLocalizer.Instance.SetAllTexts(Assembly.GetExecutingAssembly(), this);
        SetDisplayMode(displayMode);
        myPreferredGuid = globalPreferredGuid;
    }

    protected override IResourceEditForm CreateEditForm(ResourceInfo info, object resourceData,
        ResourceEditSaveDelegate handleEdit)
    {
        // The cast requires resourceData to be StopwordsData, and any other non-null type throws
        // InvalidCastException.
        return new StopwordsEditForm(info, (StopwordsData)resourceData, handleEdit);
    }

    protected override string GetProjectAssignmentObjectId()
    {
        return null;
    }

    protected override void AddResourceToProject(ResourceInfoGui resourceInfoGui)
    {
        throw new NotSupportedException();
    }

    protected override bool RemoveResourceFromProject(ResourceInfoGui resourceInfoGui)
    {
        throw new NotSupportedException();
    }

    protected override void Dispose(bool disposing)
    {
        // components stays null here, since InitializeComponent never creates it.
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Only adjusts inherited controls, with binding-source init and layout suspended so the
    /// changes apply in one pass.
    /// </summary>
    private void InitializeComponent()
    {
        ((ISupportInitialize)resourceInfoBindingSource).BeginInit();
        SuspendLayout();
        rtbDescription.Size = new System.Drawing.Size(662, 34);
        AutoScaleMode = AutoScaleMode.Font;
        Name = "StopwordsResourceControl";
        Size = new System.Drawing.Size(712, 492);
        ((ISupportInitialize)resourceInfoBindingSource).EndInit();
        ResumeLayout(false);
    }
}
