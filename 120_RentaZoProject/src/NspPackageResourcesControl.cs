/*
 * Builds a checklist of the resources found in a checked handoff package and reports which ones
 * the user ticked for import. InitializeControl rebuilds a shared list from a
 * HandoffPackageCheckResult: project TM and TB rows under fresh Guids, then heavy TM, TB and RD
 * resources, then light resources and resource references. It then binds that list to the grid,
 * whose Import column is bound to each record's ImportResource. The public getters read the same
 * list and the two project Guids afterwards. The WizardPageControl members supply localized header
 * texts and accept the page without checks.
 */
using RentaZo.Common;
using RentaZo.Common.Data;
using RentaZo.Common.ResFx;
using RentaZo.Controls.Grids;
using RentaZo.Controls.Wizard;
using RentaZo.Project.HandoffDelivery;
using static Bridarix.Utils.GUI.ControlLocalizerBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RentaZo.Project
{
    public partial class NspPackageResourcesControl : WizardPageControl
    {
        /// <summary>
        /// Rows shown in the grid. It is null until InitializeControl runs, and each call replaces
        /// it with a new list.
        /// </summary>
        private SortableBindingList<PackageResourceDisplayedRecord> resources;
        /// <summary>
        /// Guid made up for the project TM row so the getters can tell that row apart. It is
        /// Guid.Empty when the package has no project TM.
        /// </summary>
        private Guid projectTMGuid;
        private Guid projectTBGuid;

        public NspPackageResourcesControl()
        {
            InitializeComponent();

            ControlLocalizer.SetAllTexts(System.Reflection.Assembly.GetExecutingAssembly(), this);
        }

        /// <summary>
        /// Each call drops earlier rows and project Guids. When PackageInfo is null, the grid gets
        /// an empty list. For example, source "en" with new targets "de" and "fr" gives both
        /// project rows the language text "en, de, fr".
        /// </summary>
        public void InitializeControl(HandoffPackageCheckResult checkResult)
        {
            resources = new SortableBindingList<PackageResourceDisplayedRecord>();
            projectTMGuid = Guid.Empty;
            projectTBGuid = Guid.Empty;

            if (checkResult.PackageInfo != null)
            {
                List<string> packageLangs = new List<string>();
                packageLangs.Add(checkResult.PackageInfo.SourceLangCode);
                packageLangs.AddRange(checkResult.PackageInfo.NewTargetLangCodes);

                if (checkResult.ContainsProjectTM)
                {
                    // The Guid only keys the grid row. It is not an id from the package, so it can
                    // never collide with a listed resource.
                    projectTMGuid = Guid.NewGuid();
                    resources.Add(new PackageResourceDisplayedRecord(projectTMGuid, RentaZoResourceManager.Instance.GetString("NspPackageResourcesControl.ProjectTM"), ResourceUI.GetResourceItemName("TM"), string.Join(", ", packageLangs.ToArray())));
                }

                if (checkResult.ContainsProjectTB)
                {
                    projectTBGuid = Guid.NewGuid();
                    resources.Add(new PackageResourceDisplayedRecord(projectTBGuid, RentaZoResourceManager.Instance.GetString("NspPackageResourcesControl.ProjectTB"), ResourceUI.GetResourceItemName("TB"), string.Join(", ", packageLangs.ToArray())));
                }

                // Heavy resources are added without the duplicate check used for references below.
                addHeavyResourcesToList(checkResult.TMs, "TM");
                addHeavyResourcesToList(checkResult.TBs, "TB");
                addHeavyResourcesToList(checkResult.RDs, "RD");

                // Get the contained resources if it is a server package
                var resourcesInServerPackageToImport = checkResult.PackageInfo.ServerHandoffPackageInfo != null
                    ? checkResult.ContainedLightResourcesIfServerPackage : null;

                // With a null filter, as for a non-server package, every reference is listed. A
                // server package lists only references whose Guid is in the contained set.
                addLightResourcesToList(checkResult.PackageInfo.VeldeVikResources, "VeldeVik", resourcesInServerPackageToImport);
                addLightResourcesToList(checkResult.PackageInfo.CorpusSettingsResources, "CorpusSettings", resourcesInServerPackageToImport);
                addLightResourcesToList(checkResult.PackageInfo.QAConfigResources, "QASettings", resourcesInServerPackageToImport);
                addLightResourcesToList(checkResult.PackageInfo.SegRuleResources, "SegRules", resourcesInServerPackageToImport);
                addLightResourcesToList(checkResult.PackageInfo.TMSettingsResources, "TMSettings", resourcesInServerPackageToImport);
                // These references belong to no object, so the empty object id leaves their
                // Language cell blank.
                addResourceRefsToList(checkResult.PackageInfo.FontSubstitutionResources, string.Empty, "FontSubstitution", resourcesInServerPackageToImport);
                addResourceRefsToList(checkResult.PackageInfo.LQAModels, string.Empty, "LQA", resourcesInServerPackageToImport);
                addResourceRefsToList(checkResult.PackageInfo.NonTransResources, string.Empty, "NonTrans", resourcesInServerPackageToImport);
            }

            dgvResources.DataSource = resources;
        }

        /// <summary>
        /// Flattens per-object lists, passing each object's id along for the Language column.
        /// </summary>
        private void addLightResourcesToList(List<ResourceListForObject> resourceList, string resourceType, HashSet<Guid> containedLightResourcesIfServerPackage)
        {
            foreach (var item in resourceList)
            {
                addResourceRefsToList(item.Resources, item.ObjectId, resourceType, containedLightResourcesIfServerPackage);
            }
        }

        /// <summary>
        /// The Any check compares against every row already added, heavy resources included. So a
        /// reference sharing a heavy resource's Guid is skipped too.
        /// </summary>
        private void addResourceRefsToList(List<ResourceRef> resourceRefs, string objectId, string resourceType, HashSet<Guid> containedLightResourcesIfServerPackage)
        {
            string resourceTypeName = ResourceUI.GetResourceItemName(resourceType);
            foreach (var item in resourceRefs)
            {
                if (containedLightResourcesIfServerPackage == null || containedLightResourcesIfServerPackage.Contains(item.Guid))
                {
                    // A resource referenced by several objects is listed once, with the object id
                    // of the first reference. Only VeldeVik, QASettings and SegRules rows show
                    // that id in the Language column.
                    if (!resources.Any(r => r.ResourceGuid.Equals(item.Guid)))
                        resources.Add(new PackageResourceDisplayedRecord(item.Guid, item.Name, resourceTypeName,
                            resourceType == "VeldeVik" || resourceType == "QASettings" || resourceType == "SegRules" ? objectId : string.Empty));
                }
            }
        }

        /// <summary>
        /// Each language list is joined with ", ", so "de" and "fr" show as "de, fr".
        /// </summary>
        private void addHeavyResourcesToList(List<PackageHeavyResourceInfo> resourceList, string resourceType)
        {
            string resourceTypeName = ResourceUI.GetResourceItemName(resourceType);
            foreach (PackageHeavyResourceInfo item in resourceList)
            {
                resources.Add(new PackageResourceDisplayedRecord(item.ResourceGuid, item.ResourceName, resourceTypeName, string.Join(", ", item.ResourceLanguages.ToArray())));
            }
        }

        /// <summary>
        /// The query is lazy: ImportResource values are read when the result is enumerated, not
        /// when the property is read. Project rows are left out because their Guids are made up;
        /// they are reported through ImportProjectTM and ImportProjectTB.
        /// </summary>
        public IEnumerable<Guid> ResourceGuidsToImport
        {
            get
            {
                return resources.Where(r => r.ImportResource && !r.ResourceGuid.Equals(projectTMGuid) && !r.ResourceGuid.Equals(projectTBGuid)).Select(r => r.ResourceGuid);
            }
        }

        /// <summary>
        /// When no project TM row exists, the &amp;&amp; stops before searching. Otherwise Single
        /// finds the one row carrying the made-up Guid.
        /// </summary>
        public bool ImportProjectTM
        {
            get
            {
                return !projectTMGuid.Equals(Guid.Empty) && resources.Single(r => r.ResourceGuid.Equals(projectTMGuid)).ImportResource;
            }
        }

        public bool ImportProjectTB
        {
            get
            {
                return  !projectTBGuid.Equals(Guid.Empty) && resources.Single(r => r.ResourceGuid.Equals(projectTBGuid)).ImportResource;
            }
        }

        /// <summary>
        /// Returns false both before InitializeControl has run and for a package with nothing
        /// listed.
        /// </summary>
        public bool PackageContainsResources { get { return resources != null && resources.Count > 0; } }

        #region WizardPageControl
        public override string DescriptionLine1 { get { return RentaZoResourceManager.Instance.GetString("CreateSP.WizardHeader.PR1"); } }
        public override string DescriptionLine2 { get { return RentaZoResourceManager.Instance.GetString("CreateSP.WizardHeader.PR2"); } }

        public override string Title
        {
            get { return RentaZoResourceManager.Instance.GetString("CreateSP.PageTitles.PackageResources"); }
        }

        /// <summary>
        /// Maps the wizard's visibility straight onto the control's own Visible property.
        /// </summary>
        public override bool IsVisible { get { return base.Visible; } set { base.Visible = value; } }

        /// <summary>
        /// Nothing is held by this page that needs releasing.
        /// </summary>
        public override void CleanupPage()
        {
        }

        public override void FocusPage()
        {
            this.Focus();
        }

        /// <summary>
        /// All setup happens in InitializeControl, which the host calls with the check result.
        /// </summary>
        public override void InitializePage()
        {
        }

        /// <summary>
        /// Any combination of ticks, including none, lets the wizard move on.
        /// </summary>
        public override bool ValidatePage()
        {
            return true;
        }
        #endregion
    }
}
