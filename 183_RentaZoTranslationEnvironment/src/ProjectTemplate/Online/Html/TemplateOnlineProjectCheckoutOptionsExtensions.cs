/*
 * Builds grouped, localized option rows describing the checkout and packaging settings of an
 * online project template. The first group always lists the checkout flags. When
 * packageResourcesIndependently is true, which is the default, a second group shows one include
 * mode per resource kind, each worked out by GetPackageResourceIncludeTypeString. Otherwise at
 * most one summary row is added, picked from three combined conditions. The result therefore holds
 * one or two groups.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using RentaZo.Common;
using RentaZo.TranslationEnvironment.ProjectTemplate.Html;

namespace RentaZo.TranslationEnvironment.ProjectTemplate.Online.Html
{
    internal static class TemplateOnlineProjectCheckoutOptionsExtensions
    {
        public static List<TemplateOptionGroup> GetOptionsAsHtml(this TemplateOnlineProjectCheckoutOptions settings, bool packageResourcesIndependently = true)
        {
            List<TemplateOptionGroup> optionGroups = new List<TemplateOptionGroup>();

            var resources = RentaZoResourceManager.Instance;

            // DisableCheckout is negated so the row reads as "checkout allowed", matching its key.
            List<TemplateOptionAsHtml> options = new List<TemplateOptionAsHtml>() {
                TemplateOptionAsHtml.WithTrickyLocalization("OnlineProjectSettings.CreateOfflineTMTBCopies", settings.CreateOfflineTMTBCopies),
                TemplateOptionAsHtml.WithTrickyLocalization("OnlineProjectSettings.AllowCheckOut", !settings.DisableCheckout),
                TemplateOptionAsHtml.WithTrickyLocalization("OnlineProjectSettings.CanSplitJoin", settings.CanSplitJoin),
                TemplateOptionAsHtml.WithTrickyLocalization("OnlineProjectSettings.IncludeSkeletonForFinalExport", settings.IncludeSkeletonForFinalExport),
                TemplateOptionAsHtml.WithTrickyLocalization("OnlineProjectSettings.IncludePreiviewInLocalCopy", settings.IncludePreviewInLocalCopy),
                TemplateOptionAsHtml.WithTrickyLocalization("OnlineProjectSettings.EnableBilingualExportInLocalCopy", settings.EnableBilingualExportInLocalCopy),
                TemplateOptionAsHtml.WithTrickyLocalization("OnlineProjectSettings.AllowSourceEditing", settings.AllowSourceEditing),
                TemplateOptionAsHtml.WithTrickyLocalization("OnlineProjectSettings.SegmentLockingAllowed", settings.SegmentLockingAllowed),
            };

            optionGroups.Add(new TemplateOptionGroup("OnlineProjectSettings.Checkout", options));

            if (packageResourcesIndependently)
            {
                // TM and termbase rows both use the TMTB type, so with no flag set both fall back
                // to filtered-for-project. LiveDocs passes no project flag, so projectResource
                // stays false for it.
                options = new List<TemplateOptionAsHtml>() {
                    TemplateOptionAsHtml.WithTrickyLocalization("OnlineProjectSettings.PackageOptions.TranslationMemories", GetPackageResourceIncludeTypeString(PackageResourceType.TMTB, settings.IncludeCopyOfTM, settings.LinkRemoteTM, settings.IncludeProjectTM)),
                    TemplateOptionAsHtml.WithTrickyLocalization("OnlineProjectSettings.PackageOptions.Termbases", GetPackageResourceIncludeTypeString(PackageResourceType.TMTB, settings.IncludeCopyOfTB, settings.LinkRemoteTB, settings.IncludeProjectTB)),
                    TemplateOptionAsHtml.WithTrickyLocalization("OnlineProjectSettings.PackageOptions.QTerms", GetPackageResourceIncludeTypeString(PackageResourceType.QTerm, settings.IncludeCopyOfQTerm, settings.LinkRemoteQTerm, settings.IncludeProjectQTerm)),
                    TemplateOptionAsHtml.WithTrickyLocalization("OnlineProjectSettings.PackageOptions.LiveDocs", GetPackageResourceIncludeTypeString(PackageResourceType.LiveDocs, settings.IncludeCopyOfLiveDocs, settings.LinkRemoteLiveDocs)),
                };

                optionGroups.Add(new TemplateOptionGroup("OnlineProjectSettings.PackageOptions", options));
            }
            else
            {
                string text = null;

                // Conditions are tried in order and the first match wins. For example, if all
                // three copy flags and both project flags are true, the include-copies text is
                // used. A mixed setting, such as a TM copy without a termbase copy and no full
                // project or link set, matches none.
                if (settings.IncludeCopyOfLiveDocs && settings.IncludeCopyOfTB && settings.IncludeCopyOfTM)
                {
                    text = resources.GetTrickyString("OnlineProjectSettings.IncludeCopiesOfHeaveyResources", null);
                }
                else if (settings.IncludeProjectTB && settings.IncludeProjectTM)
                {
                    text = resources.GetTrickyString("OnlineProjectSettings.CreateAndIncludeRemoteHeaveyResources", null);
                }
                else if (settings.LinkRemoteLiveDocs && settings.LinkRemoteTB && settings.LinkRemoteTM)
                {
                    text = resources.GetTrickyString("OnlineProjectSettings.LinkRemoteHeavyResources", null);
                }

                // When no condition matched, text is still null and no group is added, so the
                // caller gets only the checkout group.
                if (!string.IsNullOrEmpty(text))
                {
                    options = new List<TemplateOptionAsHtml>() {
                        TemplateOptionAsHtml.WithTrickyLocalization("OnlineProjectSettings.PackageOptions", text)
                    };

                    // This group is built without a name key, unlike the two groups above.
                    optionGroups.Add(new TemplateOptionGroup(options));
                }
            }

            return optionGroups;
        }

        /// <summary>
        /// Precedence is project-filtered first, then entire copy, then remote link, then a
        /// per-type fallback. For example, a TM with copy and remote both true gives IncludeEntire.
        /// A QTerm with every flag false gives LinkRemote.
        /// </summary>
        private static string GetPackageResourceIncludeTypeString( PackageResourceType type, bool copyEntireResource, bool remoteResource, bool projectResource = false)
        {
            if (projectResource)
            {
                return RentaZoResourceManager.Instance.GetString("Project.Handoff.PackageResourceIncludeType.IncludeFilteredForProject");
            }

            if (copyEntireResource)
            {
                return RentaZoResourceManager.Instance.GetString("Project.Handoff.PackageResourceIncludeType.IncludeEntire");
            }

            if (remoteResource)
            {
                return RentaZoResourceManager.Instance.GetString("Project.Handoff.PackageResourceIncludeType.LinkRemote");
            }

            // Reached only when no flag is set; each type has its own fallback text.
            switch (type)
            {
                case PackageResourceType.TMTB:
                    return RentaZoResourceManager.Instance.GetString("Project.Handoff.PackageResourceIncludeType.IncludeFilteredForProject");

                case PackageResourceType.QTerm:
                    return RentaZoResourceManager.Instance.GetString("Project.Handoff.PackageResourceIncludeType.LinkRemote");

                case PackageResourceType.LiveDocs:
                    return RentaZoResourceManager.Instance.GetString("Project.Handoff.PackageResourceIncludeType.IncludeEntire");

                default:
                    return RentaZoResourceManager.Instance.GetString("Project.Handoff.PackageResourceIncludeType.IncludeFilteredForProject");
            }
        }

        /// <summary>
        /// Used only to choose the fallback text in GetPackageResourceIncludeTypeString.
        /// </summary>
        private enum PackageResourceType
        {
            TMTB,
            QTerm,
            LiveDocs
        }
    }
}
