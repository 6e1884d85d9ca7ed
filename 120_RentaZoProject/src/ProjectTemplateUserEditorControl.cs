/*
 * Hosts a WPF people view inside this Windows Forms control so the users of a project template can
 * be edited. Initialize stores the server URL and template data and must run before Actualize. The
 * first Actualize builds the user provider and view, and later calls only refresh the provider's
 * data. UpdateViewMode and ValidateIcrAutoAssign work through that provider, and UnInit disposes
 * the hosted element.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Remoting;
using RentaZo.Controls;
using RentaZo.Controls.WPF;
using RentaZo.Networking.Common.Security;
using RentaZo.TranslationEnvironment.ProjectTemplate;
using RentaZo.Utils.Gui;
using System.Windows.Forms.Integration;

namespace RentaZo.Project;

[NonLocalized]
public class ProjectTemplateUserEditorControl : UserControl
{
    private string serverUrl;

    private ProjectTemplateData templateData;

    private ISecurityManager securityManager;

    private ProjectTemplateUserProvider userProvider;

    private bool initialized;

    private IContainer? components = null;

    private ElementHost ehProjectUsers;

    public ProjectTemplateUserEditorControl()
    {
        InitializeComponent();
    }

    public void Initialize(string serverUrl, ProjectTemplateData templateData)
    {
        this.serverUrl = serverUrl;
        this.templateData = templateData;
        if (!string.IsNullOrEmpty(serverUrl))
        {
            // Without a server URL the security manager stays unset, and the provider is later
            // built with that unset value.
            securityManager = RemotingObjectFactory.GetSecurityManager(serverUrl, RemotingGuiBehavior.None);
        }
    }

    public void Actualize()
    {
        if (!initialized)
        {
            // ParentForm is read here, on the first Actualize, rather than in Initialize.
            userProvider = new ProjectTemplateUserProvider(templateData, securityManager, serverUrl, ParentForm);
            ehProjectUsers.Child = new PeopleView(new PeopleViewModel(userProvider.Users, userProvider.LanguagesAndRoles));
            initialized = true;
        }
        else
        {
            // Reuses the existing provider and view, so the view keeps its bound collections.
            userProvider.RefreshData();
        }
    }

    public void UpdateViewMode(ProjectTemplateViewModes viewMode)
    {
        // Before the first Actualize there is no provider, so the mode change is ignored.
        if (!initialized)
        {
            return;
        }
        // For example, with no server URL and a mode other than Both, the server checkboxes are
        // hidden.
        userProvider.Users.ShowServerRelatedCheckBoxes = !string.IsNullOrEmpty(serverUrl) || viewMode == ProjectTemplateViewModes.Both;
    }

    /// <summary>
    /// Gives DateTime.MinValue until Actualize has created the provider.
    /// </summary>
    public DateTime ProjectUsersLastChanged => userProvider?.ProjectUsersLastChanged ?? DateTime.MinValue;

    public void UnInit()
    {
        ElementHostHelper.DisposeElementHost(ehProjectUsers);
        ehProjectUsers = null;
    }

    public bool ValidateIcrAutoAssign()
    {
        // With no provider yet, validation passes.
        bool flag = userProvider == null || userProvider.ValidateIcrAutoAssign();
        if (!flag)
        {
            RentaZoResourceManager instance = RentaZoResourceManager.Instance;
            // The message depends on whether the languages and roles tab is currently selected.
            string text = ((ehProjectUsers.Child as PeopleView).IsLanguagesRolesTabSelected ? instance.GetString("IcrAutoAssignValidator.MixedIcrAndOtherUsers.Text") : instance.GetString("IcrAutoAssignValidator.MixedIcrAndOtherUsers.FromOtherPage.Text"));
            string @string = instance.GetString("IcrAutoAssignValidator.MixedIcrAndOtherUsers.Caption");
            MessageBox.Show(text, @string, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
        return flag;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
            this.ehProjectUsers = new System.Windows.Forms.Integration.ElementHost();
            this.SuspendLayout();
            // 
            // ehProjectUsers
            // 
            this.ehProjectUsers.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ehProjectUsers.Location = new System.Drawing.Point(0, 0);
            this.ehProjectUsers.Name = "ehProjectUsers";
            this.ehProjectUsers.Size = new System.Drawing.Size(640, 480);
            this.ehProjectUsers.TabIndex = 58;
            this.ehProjectUsers.Text = "ehProjectUsers";
            this.ehProjectUsers.Child = null;
            // 
            // ProjectTemplateUserEditorControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ehProjectUsers);
            this.Name = "ProjectTemplateUserEditorControl";
            this.Size = new System.Drawing.Size(640, 480);
            this.ResumeLayout(false);
    }
}
