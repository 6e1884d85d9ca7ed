#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Ribbon.Gallery;
using Bridarix.Utils;
using RentaZo.Application;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Controls;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.ResFx;
using RentaZo.Controls.Ribbon;

#endregion

namespace RentaZo.Project.ProjectTemplate
{
  /// <summary>
  /// PinnedTemplate manager, pinning templates and building up the galleries
  /// </summary>
  public class PinnedTemplateManager
  {
    #region Singleton access

    // instance member variable
    private static PinnedTemplateManager instance;
    public static PinnedTemplateManager Instance
    {
      get
      {
        if (instance == null)
        {
          // Initialize must run before any access through Instance.
          throw new ApplicationException("PinnedTemplateManager should be initialized first");
        }

        return instance;
      }
    }

    #endregion

    #region Static methods

    /// <summary>
    /// Initializes application user data, calls it earlier than template repository
    /// </summary>
    public static void Initialize()
    {
      // The instance is assigned first because Pin, called below through Instance, would throw
      // without it.
      instance = new PinnedTemplateManager();

      // On first run two system templates are pinned when they can be found. Otherwise the stored
      // list is reconciled with local resources and with convenience entries.
      if (!UserApplicationData.Instance.PinnedTemplatesInitialized)
      {
        List<ResourceInfo> systemResourcesToAdd =  new List<ResourceInfo>();
        systemResourcesToAdd.Add(ClientResourceManager.Instance.GetResourceInfo(String.Empty, "ProjectTemplate", Guid.Parse("16000000-0000-0000-0000-00001b46f17c")));
        systemResourcesToAdd.Add(ClientResourceManager.Instance.GetResourceInfo(String.Empty, "ProjectTemplate", Guid.Parse("16000000-0000-0000-0000-00000973948b")));
        foreach (ResourceInfo resource in systemResourcesToAdd)
        {
          if (resource != null)
          {
            Instance.Pin(resource.Guid, resource.Name, string.Empty, resource.Description);
          }
        }
        UserApplicationData.Instance.PinnedTemplatesInitialized = true;
      }
      else
      {
        bool needToSave = false;
        List<PinnedTemplate> templatesToUnPin = new List<PinnedTemplate>();

        // Update every locally pinned template. No need to be done on server.
        foreach (var pinnedTemplate in instance.Templates.Where(t => Defines.IsMyComputerUrl(t.ServerAddress)))
        {
          var resource = ClientResourceManager.Instance.GetResourceInfo(pinnedTemplate.ServerAddress,
            "ProjectTemplate", pinnedTemplate.Guid);
          if (resource == null)
          {
            // Convenience entries have no local resource, so a null lookup does not mean they were
            // deleted.
            if (!ProjectTemplateConvenienceResourceHelper.ConvenienceResourceGuids.Contains(pinnedTemplate.Guid))
            {
              // Template deleted, so un-pin it.
              templatesToUnPin.Add(pinnedTemplate);
              needToSave = true;
            }
          }
          else if (!string.Equals(pinnedTemplate.Name, resource.Name) ||
                   !string.Equals(pinnedTemplate.Description, resource.Description))
          {
            // Template was modified, so update.
            pinnedTemplate.Name = resource.Name;
            pinnedTemplate.Description = resource.Description;
            needToSave = true;
          }
        }
        // Index-based loop because inserting during iteration would break a foreach; after an
        // insert, i is bumped past the new entry so it is not examined again. Example: convenience
        // entry at index 2 gets its default source inserted at index 3, and the loop resumes at
        // index 4.
        for(int i=0; i<instance.Templates.Count;++i)
        {
          var template = instance.Templates[i];
          // A convenience entry still carrying its stock name must be followed by its default
          // source template; if that source is absent from the list it is re-added right after the
          // entry.
          if (ProjectTemplateConvenienceResourceHelper.ConvenienceResourceGuids.Contains(template.Guid)
            && ProjectTemplateConvenienceResourceHelper.ConvenienceResourceNames[template.Guid] == template.Name
            && !instance.Templates.Any(t => t.Guid == ProjectTemplateConvenienceResourceHelper.ConvenienceDefaultResourceGuidMapping[template.Guid]))
          {
            var source = ClientResourceManager.Instance.GetResourceInfo(string.Empty,
              "ProjectTemplate", ProjectTemplateConvenienceResourceHelper.ConvenienceDefaultResourceGuidMapping[template.Guid]);
            if(source != null)
            {
              instance.Templates.Insert(i + 1, new PinnedTemplate(source.Guid, source.Name, source.Url, source.Description));
              needToSave = true;
              ++i;
            }
          }
        }

        // Removal is deferred until after the loops so the list is not modified while the Where
        // enumeration over it is still running.
        foreach(var template in templatesToUnPin)
        {
          instance.Templates.Remove(template);
        }

        // Started before the save so the remote check runs regardless; its own changes are saved
        // through UnPin.
        refreshRemotePinnedTemplates();

        if (needToSave)
        {
          UserApplicationData.Instance.saveUserAppData();
        }
      }
    }

    private static void refreshRemotePinnedTemplates()
    {
      Task.Factory.StartNew(() =>
        {
          // Runs only after a 30 second delay, on a background task, so server lookups do not hold
          // up start-up.
          Thread.Sleep(30000);
          var removedTemplates = new List<PinnedTemplate>();

          var groupsInServers = PinnedTemplateManager.Instance.Templates.ToList()
            .Where(pt => !Defines.IsMyComputerUrl(pt.ServerAddress)).GroupBy(pt => pt.ServerAddress).ToList();
          foreach (var remoteTemplatesPerServer in groupsInServers)
          {
            try
            {
              // Fetches the latest properties for all pinned templates of one server in a single
              // call, so the GetResourceInfo lookups below can report deleted templates as null.
              ClientResourceManager.Instance.GetLatestProps(remoteTemplatesPerServer.Key,
                "ProjectTemplate", remoteTemplatesPerServer.Select(pt => pt.Guid).ToList());
              foreach (var unpinnedTemplate in remoteTemplatesPerServer)
              {
                var resource = ClientResourceManager.Instance.GetResourceInfo(remoteTemplatesPerServer.Key,
                  "ProjectTemplate", unpinnedTemplate.Guid);
                if (resource == null)
                {
                  // Template deleted, so un-pin it.
                  removedTemplates.Add(unpinnedTemplate);
                }
              }
              // Unpinning touches the saved list and the galleries, so it is marshalled to the UI
              // thread. The list of removed templates accumulates across servers, so templates
              // collected for an earlier server are passed to UnPin again here.
              UIThreadInvokeService.InvokeActionInMainFormIfNotInUIThread(() =>
                {
                  foreach (PinnedTemplate templateToRemove in removedTemplates)
                  {
                    PinnedTemplateManager.instance.UnPin(templateToRemove);
                  }
                });
            }
            catch
            {
              // It should not affect if we cannot update the references on start
            }
          }
        });
    }

    private PinnedTemplateManager()
    {
      this.pinnedTemplatesGalleries = new ConcurrentDictionary<System.Windows.Forms.Form, RibbonGalleryBarItem>();
      // These handlers are subscribed once, as the single instance is built, and keep pinned
      // entries in step with resources deleted or renamed elsewhere.
      ClientResourceManager.Instance.ResourcePropertyChanged += ClientResourceManager_ResourcePropertyChanged;
      ClientResourceManager.Instance.ResourceDeleted += ClientResourceManager_ResourceDeleted;
    }

    #endregion

    #region Event handler

    void ClientResourceManager_ResourceDeleted(Guid resourceItem)
    {
      ThreadParentFormHelper.InvokeActionInMainFormIfNotInUIThread(() =>
      {
        UnPin(resourceItem);
      });
    }

    void ClientResourceManager_ResourcePropertyChanged(ResourcePropertyChangedItem resourceItem)
    {
      ThreadParentFormHelper.InvokeActionInMainFormIfNotInUIThread(() =>
      {
        var template = Templates.FirstOrDefault(t => t.Guid == resourceItem.Guid);
        if (template != null)
        {
          template.Name = resourceItem.Name;
          template.Description = resourceItem.Description;
          UserApplicationData.Instance.saveUserAppData();
          RefreshGalleries();
        }
      });
    }

    #endregion

    #region Member variables
    private readonly ConcurrentDictionary<System.Windows.Forms.Form, DevExpress.XtraBars.RibbonGalleryBarItem> pinnedTemplatesGalleries;
    #endregion

    #region Properties

    public List<PinnedTemplate> Templates
    {
      get
      {
        return UserApplicationData.Instance.PinnedTemplates;
      }
    }

    /// <summary>
    /// Gets the count of templates that are really pinned by user, so without the convenience resources
    /// </summary>
    private int TemplateCount
    {
      get
      {
        // A convenience entry is counted as user-pinned only when its name differs from the stock
        // convenience name, which is the same filter refreshGallery uses when choosing items to
        // show.
        return Templates.Count(t => !ProjectTemplateConvenienceResourceHelper.ConvenienceResourceGuids.Contains(t.Guid)
          || ProjectTemplateConvenienceResourceHelper.ConvenienceResourceNames[t.Guid] != t.Name);
      }
    }

    #endregion

    #region Member methods

    /// <summary>
    /// Registers the pinned template gallery of a form and fills it with the pinned templates
    /// </summary>
    /// <param name="form">The form owning the gallery</param>
    /// <param name="gcPinnedTemplates">The gallery to register</param>
    public void RegisterGallery(System.Windows.Forms.Form form, RibbonGalleryBarItem gcPinnedTemplates)
    {
      // Registering again for the same form replaces its gallery entry but subscribes
      // InitDropDownGallery once more.
      this.pinnedTemplatesGalleries[form] = gcPinnedTemplates;
      gcPinnedTemplates.Gallery.InitDropDownGallery += Gallery_InitDropDownGallery;
      refreshGallery(gcPinnedTemplates);
    }

    /// <summary>
    /// Unregisters the pinned template gallery of a form
    /// </summary>
    /// <param name="form">The form owning the gallery</param>
    public void UnRegisterFormGallery(System.Windows.Forms.Form form)
    {
      RibbonGalleryBarItem gallery;
      bool found = this.pinnedTemplatesGalleries.TryGetValue(form, out gallery);
      if (!found)
        return;

      // Assumes the gallery has at least one group; items are only ever added to group 0.
      GalleryItemGroup group = gallery.Gallery.Groups[0];
      foreach (GalleryItem item in group.Items)
      {
        item.ItemClick -= pt_ItemClick;
      }
      this.pinnedTemplatesGalleries.TryRemove(form, out gallery);
      gallery.Gallery.InitDropDownGallery -= Gallery_InitDropDownGallery;
    }

    /// <summary>
    /// Add pinned template to all registered galleries
    /// </summary>
    /// <param name="template">Pinned template</param>
    private void add(PinnedTemplate template)
    {
      if (this.pinnedTemplatesGalleries.Count == 0)
        return;

      foreach(var galleryPerForm in this.pinnedTemplatesGalleries)
      {
        var currentForm = galleryPerForm.Key;
        var gallery = galleryPerForm.Value;
        // Each gallery is updated through its own form's invoke, so templates can be pinned from
        // any thread.
        InvokeHelper.AsyncInvoke(currentForm, () => addTemplateToGallery(gallery, template));
      }
    }

    /// <summary>
    /// Adds a pinned template to the given gallery. Also adds the context menu for the galler item.
    /// </summary>
    /// <param name="ribbonGallery">The gallery to inspect</param>
    /// <param name="template">The template to add</param>
    private void addTemplateToGallery(RibbonGalleryBarItem ribbonGallery, PinnedTemplate template)
    {
      var item = new GalleryItem();
      item.Image = Defines.IsMyComputerUrl(template.ServerAddress) ? ImageProviderProxy.GetImage(ImageName.Departments) : ImageProviderProxy.GetImage(ImageName.RemoteDepartments);
      item.Description = template.Name;
      // The Tag holds the GUID; click handling and removal look templates up by it.
      item.Tag = template.Guid;
      item.ItemClick += pt_ItemClick;
      item.SuperTip = new SuperToolTip();
      item.SuperTip.Items.AddTitle(template.DisplayName);
      if (!string.IsNullOrEmpty(template.Description)) item.SuperTip.Items.Add(template.Description);

      ribbonGallery.Gallery.Groups[0].Items.Add(item);

      // Update the gallery size
      if (this.TemplateCount > 3)
      {
        // Above three templates the gallery switches to two columns and rounds the row count up.
        // Example: 5 templates give (5 + 1) / 2 = 3 rows.
        ribbonGallery.Gallery.RowCount = (this.TemplateCount + 1) / 2;
        ribbonGallery.Gallery.ColumnCount = 2;
      }
      else
      {
        ribbonGallery.Gallery.RowCount = this.TemplateCount;
        ribbonGallery.Gallery.ColumnCount = 1;
      }
    }

    /// <summary>
    /// Remove template from each pinned template galleries
    /// </summary>
    /// <param name="template">The template to remove</param>
    private void removeFromAllGallery(PinnedTemplate template)
    {
      if (this.pinnedTemplatesGalleries.Count == 0)
        return;

      foreach (var galleryPerForm in this.pinnedTemplatesGalleries)
      {
        var currentForm = galleryPerForm.Key;
        var gallery = galleryPerForm.Value;
        InvokeHelper.AsyncInvoke(currentForm, () => removeTemplateFromGallery(gallery, template));
      }
    }

    private void removeTemplateFromGallery(RibbonGalleryBarItem gallery, PinnedTemplate template)
    {
      GalleryItem templateToRemove = null;
      // The Tag is unboxed as Guid, so every item in group 0 must have been created by
      // addTemplateToGallery.
      foreach (GalleryItem item in gallery.Gallery.Groups[0].Items)
      {
        if ((Guid)item.Tag == template.Guid)
        {
          templateToRemove = item;
          break;
        }
      }

      if (templateToRemove != null)
      {
        gallery.Gallery.Groups[0].Items.Remove(templateToRemove);
        templateToRemove.ItemClick -= pt_ItemClick;
      }

      // Update the gallery size.
      if (this.TemplateCount > 3)
      {
        // Uses the same sizing rule as addTemplateToGallery. The count comes from the template
        // list, not from the gallery items, so the template must already be removed from the list.
        gallery.Gallery.RowCount = (this.TemplateCount + 1) / 2;
        gallery.Gallery.ColumnCount = 2;
      }
      else
      {
        gallery.Gallery.RowCount = this.TemplateCount;
        gallery.Gallery.ColumnCount = 1;
      }
    }

    /// <summary>
    /// Adds a template to the list, saves the template repository and adds to the galleries
    /// </summary>
    /// <param name="template">Pinned template item</param>
    public void Pin(PinnedTemplate template)
    {
      // Duplicate GUIDs are ignored, so pinning the same template twice leaves the list unchanged
      // and nothing is saved.
      if (this.Templates.Any(t => t.Guid == template.Guid)) return;

      this.Templates.Add(template);

      // Pinning a default template also adds its paired convenience entry with the stock name.
      // Because of that name, refreshGallery and TemplateCount leave the convenience entry out of
      // the visible count.
      if (ProjectTemplateConvenienceResourceHelper.DefaultResourceGuids.Contains(template.Guid))
      {
        Guid convenienceResouceGuid = ProjectTemplateConvenienceResourceHelper.DefaultConvenienceResourceGuidMapping[template.Guid];
        this.Templates.Add(new PinnedTemplate(convenienceResouceGuid, ProjectTemplateConvenienceResourceHelper.ConvenienceResourceNames[convenienceResouceGuid], String.Empty, String.Empty));
      }

      UserApplicationData.Instance.saveUserAppData();
      this.add(template);
    }

    /// <summary>
    /// Creates a template from the given data elements, and adds it to the gallery
    /// </summary>
    /// <param name="guid">The GUID of the template</param>
    /// <param name="name">The name of the template</param>
    /// <param name="serverAddress">The address of the server, or empty string if this is a local template</param>
    /// <param name="description">The description of the template</param>
    public void Pin(Guid guid, string name, string serverAddress, string description)
    {
      this.Pin(new PinnedTemplate(guid, name, serverAddress, description));
    }

    /// <summary>
    /// Removes a template from the gallery and the list, as well as saves the template repository
    /// </summary>
    /// <param name="template">The template to remove</param>
    public void UnPin(PinnedTemplate template)
    {
      Templates.Remove(template);
      if (ProjectTemplateConvenienceResourceHelper.DefaultResourceGuids.Contains(template.Guid))
      {
        // Removes the paired convenience entry together with its default template, mirroring Pin.
        Templates.RemoveAll(t => t.Guid == ProjectTemplateConvenienceResourceHelper.DefaultConvenienceResourceGuidMapping[template.Guid]);
      }
      UserApplicationData.Instance.saveUserAppData();
      this.removeFromAllGallery(template);
    }

    /// <summary>
    /// Removes a template from the gallery and the list, as well as saves the template repository
    /// </summary>
    /// <param name="guid">The GUID of the template being unpinned.</param>
    public void UnPin(Guid guid)
    {
      PinnedTemplate template = Templates.FirstOrDefault(t => t.Guid == guid);
      if (template != null)
        UnPin(template);
    }

    public void UnPinAllFromServer(string url)
    {
      // Only non-local entries whose address matches url, ignoring case, are removed. Local
      // templates are never removed here, even when url is a local address.
      var removed = Templates.RemoveAll(t => !Defines.IsMyComputerUrl(t.ServerAddress) && t.ServerAddress.Equals(url, StringComparison.InvariantCultureIgnoreCase));

      if (removed > 0)
      {
        UserApplicationData.Instance.saveUserAppData();
        RefreshGalleries();
      }
    }

    /// <summary>
    /// Rebuilds the ribbon gallery.
    /// </summary>
    public void RefreshGalleries()
    {
      foreach (var galleryPerForm in this.pinnedTemplatesGalleries)
      {
        var currentForm = galleryPerForm.Key;
        var gallery = galleryPerForm.Value;
        InvokeHelper.AsyncInvoke(currentForm, () => refreshGallery(gallery));
      }
    }

    private void refreshGallery(RibbonGalleryBarItem gallery)
    {
      clearGalleryItems(gallery);
      foreach (var t in this.Templates)
      {
          if (!ProjectTemplateConvenienceResourceHelper.ConvenienceResourceGuids.Contains(t.Guid)
              || ProjectTemplateConvenienceResourceHelper.ConvenienceResourceNames[t.Guid] != t.Name)
          {
              this.addTemplateToGallery(gallery, t);
          }
      }

    }

    /// <summary>
    /// Updates the galleries with the data cached in the template management objects.
    /// </summary>
    /// <param name="templates">The template list.</param>
    public void UpdateGalleries(IEnumerable<PinnedTemplate> templates)
    {
      // The whole list is replaced by the given templates, each default template followed by its
      // convenience entry as in Pin, and then saved.
      Templates.Clear();
      foreach(var template in templates)
      {
        Templates.Add(template);
        if (ProjectTemplateConvenienceResourceHelper.DefaultResourceGuids.Contains(template.Guid))
        {
          Guid convenienceResouceGuid = ProjectTemplateConvenienceResourceHelper.DefaultConvenienceResourceGuidMapping[template.Guid];
          Templates.Add(new PinnedTemplate(convenienceResouceGuid, ProjectTemplateConvenienceResourceHelper.ConvenienceResourceNames[convenienceResouceGuid], String.Empty, String.Empty));
        }
      }
      UserApplicationData.Instance.saveUserAppData();
      this.RefreshGalleries();
    }

    /// <summary>
    /// Runs the template manager dialog.
    /// </summary>
    public void ManageTemplates()
    {
      using (ManageTemplatesDialog dlg = new ManageTemplatesDialog())
      {
        dlg.ShowDialog(ThreadParentFormHelper.ApplicationMainForm);
      }
    }

    /// <summary>
    /// Displays the pin template dialog.
    /// </summary>
    public void PinTemplate()
    {
      using (PinTemplateDialog dlg = new PinTemplateDialog())
      {
        dlg.ShowDialog(ThreadParentFormHelper.ApplicationMainForm);
      }
    }

    #endregion

    #region Events

    private void clearGalleryItems(RibbonGalleryBarItem gallery)
    {
      foreach (GalleryItem item in gallery.Gallery.Groups[0].Items)
      {
        item.ItemClick -= pt_ItemClick;
      }
      gallery.Gallery.Groups[0].Items.Clear();
    }

    private void Gallery_InitDropDownGallery(object sender, InplaceGalleryEventArgs e)
    {
      // The drop-down popup is a separate gallery whose clicks do not reach pt_ItemClick, so it
      // gets its own one-shot handler.
      e.PopupGallery.ItemClick += PopupGallery_ItemClick;
    }

    private void PopupGallery_ItemClick(object sender, GalleryItemClickEventArgs e)
    {
      handleGalleryItemClick(e);
      (sender as InDropDownGallery).ItemClick -= PopupGallery_ItemClick;
    }

    private void pt_ItemClick(object sender, DevExpress.XtraBars.Ribbon.GalleryItemClickEventArgs e)
    {
      handleGalleryItemClick(e);
    }

    private void handleGalleryItemClick(GalleryItemClickEventArgs e)
    {
      Guid guid = (Guid) e.Item.Tag;
      // First throws if the template was unpinned while its gallery item was still visible.
      PinnedTemplate template = Templates.First(t => t.Guid == guid);
      MainWindowManager.Instance.TryExecuteAsyncInMainWindow(() =>
        ClientApplication.Instance.CreateProjectFromPinnedTemplate(guid, Defines.IsMyComputerUrl(template.ServerAddress)));
    }

    #endregion

  }
}
