/*
 * Adapter that exposes a ServerProjectDocument's identity, hand-off data and settings through
 * IProjectHandoffInformationAccessLayer, mostly by forwarding calls. Packages, Deliveries and
 * Documents call EnsureServerHandoffInformationIsSet before reading, so hand-off data is loaded
 * first. AllowPartialDelivery reads the package hub settings directly.
 * FetchNotCreatedYetPackageContent starts a server job and returns a task for its result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading.Tasks;

using RentaZo.Controls;
using RentaZo.Controls.Job;
using ClientJobManager = RentaZo.Common.Job.ClientJobManager;
using RentaZo.Networking.Common.PackageHub;

namespace RentaZo.Project.ServerProject.PackageHub
{
  public class ProjectHandoffInformationAccessLayer : IProjectHandoffInformationAccessLayer
  {
    private readonly ServerProjectDocument projectDocument;

    public ProjectHandoffInformationAccessLayer(ServerProjectDocument projectDocument)
    {
      this.projectDocument = projectDocument;
    }

    public string Name
    {
      get { return this.projectDocument.Name; }
    }

    public Guid ServerProjectGuid
    {
      get { return this.projectDocument.ServerProjectGuid; }
    }

    public string ServerURLForServerProject
    {
      get { return this.projectDocument.ServerURLForServerProject; }
    }

    public Form ParentForm
    {
      get { return this.projectDocument.DocumentControl.ParentForm; }
    }

    public string CurrentTargetLangCode
    {
      get { return this.projectDocument.CurrentTargetLangCode; }
    }
    /// <summary>
    /// After the documents are re-initialised, raises a TranslationDocumentList GUI change for this
    /// project's guid so views listing translation documents refresh.
    /// </summary>
    public void ReInitServerProjectTranslationDocs()
    {
      this.projectDocument.ReInitServerProjectTranslationDocs();
      GUIRefreshCategories refreshCategory = GUIRefreshCategories.TranslationDocumentList;
      GUIChangeTracker.Instance.FireGUIChangedEvent(refreshCategory, this.projectDocument.ServerProjectGuid, null);
    }

    public void EnsureServerHandoffInformationIsSet()
    {
      this.projectDocument.EnsureServerHandoffInformationIsSet();
    }

    public void InvalidateServerHandoffInformation()
    {
      this.projectDocument.InvalidateServerHandoffInformation();
    }

    /// <summary>
    /// Each read runs the ensure call first, so callers need not load hand-off information
    /// themselves.
    /// </summary>
    public IList<ServerPackageInfo> Packages
    {
      get
      {
        this.EnsureServerHandoffInformationIsSet();
        return this.projectDocument.ServerProjectDetailedInfo.ServerHandoffInformation.Packages;
      }
    }

    public IEnumerable<ServerDeliveryInfo> Deliveries
    {
      get
      {
        this.EnsureServerHandoffInformationIsSet();
        return this.projectDocument.ServerProjectDetailedInfo.ServerHandoffInformation.Deliveries;
      }
    }

    /// <summary>
    /// These come from the detailed info rather than the hand-off information, but still trigger
    /// the ensure call.
    /// </summary>
    public System.Collections.Generic.IEnumerable<RentaZo.Networking.Common.ServerProject.ServerProjectTranslationDocInfo2> Documents
    {
      get
      {
        this.EnsureServerHandoffInformationIsSet();
        return this.projectDocument.ServerProjectDetailedInfo.Documents;
      }
    }

    /// <summary>
    /// Unlike the lists, this does not call the ensure method. The setter also passes the settings
    /// object to SetChangedFlag, so the document registers the change.
    /// </summary>
    public bool AllowPartialDelivery
    {
      get
      {
        return projectDocument.ServerProjectDetailedInfo.PackageHubSettings.UpdateDeliveryOptions.AllowPartialDelivery;
      }
      set
      {
        projectDocument.ServerProjectDetailedInfo.PackageHubSettings.UpdateDeliveryOptions.AllowPartialDelivery = value;
        projectDocument.SetChangedFlag(projectDocument.ServerProjectDetailedInfo.PackageHubSettings);
      }
    }

    /// <summary>
    /// Clears the notification history, then updates the launch link button's state in the document
    /// control.
    /// </summary>
    public void ResetProject()
    {
      projectDocument.ClearNotificationHistory();
      projectDocument.DocumentControl.SetLaunchLinkButtonState();
    }

    /// <summary>
    /// Starts a server job for the given user's pending changes on this project, using ShowWindow
    /// remoting behaviour. ClientJobManager then turns the returned job guid into a task that
    /// yields the package content.
    /// </summary>
    public Task<ServerPackageContent> FetchNotCreatedYetPackageContent(Guid userGuid)
    {
      var serverProjectManager = RemotingObjectFactory.GetServerProjectManager(ServerURLForServerProject, Common.Remoting.RemotingGuiBehavior.ShowWindow);
      var serverJobGuid = serverProjectManager.BeginGetPendingChangesForUser(this.ServerProjectGuid, userGuid);

      return ClientJobManager.Instance.CreateTaskFromServerJob<ServerPackageContent>(projectDocument.ServerURLForServerProject, serverJobGuid);
    }
  }
}
