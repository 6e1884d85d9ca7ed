/*
 * Wraps a filter configuration resource description and loads its configuration on demand. The
 * Config getter opens the resource under the FilterConfigs category, syncs it first when it has
 * remote info, then reads and casts its data and closes the resource. The result is cached after
 * that.
 */
using RentaZo.Common.ResFx;
using RentaZo.Controls.ResFx;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverterFramework.Sdk.ResFx;

namespace RentaZo.DocConverterConfiguration
{
    class ImportConfigDynamicContainer : ImportConfigContainer
    {
        private DocumentConverterConfigurationBase config_;

        public ImportConfigDynamicContainer(FilterConfigResourceInfo info)
        {
            resourceinfo_ = info;
            // A resource is remote whenever RemoteInfo is non-null; Config uses the same test to
            // decide whether to sync before reading.
            IsRemote = info.RemoteInfo != null;
            Name  = info.Name;
        }

        /// <summary>
        /// Copies the ID, cached config, name, reference count and custom flag, so a clone of an
        /// already loaded container does not reload.
        /// </summary>
        public override ImportConfigContainer CloneContainer()
        {
            ImportConfigDynamicContainer ret = new ImportConfigDynamicContainer(resourceinfo_);

            ret.ID = ID;
            ret.config_ = config_;
            ret.Name = Name;
            ret.RefCount = RefCount;
            ret.IsCustom = IsCustom;
            ret.resourceinfo_ = resourceinfo_;

            return ret;
        }

        public override DocumentConverterConfigurationBase Config
        {
            get {
                // Once the value is loaded or assigned, it is returned without touching the
                // resource manager again.
                if (config_ != null)
                {
                    return config_;
                }
                string resurl = ResourceInfo.Url;

                ClientResourceManager.Instance.OpenResource(resurl, "FilterConfigs", resourceinfo_.Guid);
                try
                {
                    if (ResourceInfo.RemoteInfo != null)
                    {
                        RemoteResourceUpdater.UpdateResourcesSync(
                                    new ResourceRef[] { new ResourceRef(ResourceInfo) },
                                    "FilterConfigs",
                                    true,
                                    true);
                    }
                    config_ = (DocumentConverterConfigurationBase)ClientResourceManager.Instance.GetData(resurl, "FilterConfigs", resourceinfo_.Guid).Data;
                }
                finally
                {
                    // Runs even if the sync or the cast throws, so each open is paired with a
                    // close.
                    ClientResourceManager.Instance.CloseResource(ResourceInfo.Url, resourceinfo_.Guid);
                }

                return config_;
            }
            set
            {
                config_ = value;
            }
        }

        public override ResourceInfo ResourceInfo
        {
            get
            {
                return resourceinfo_; 
            }
        }
    }
}
