/*
 * Represents a package node in the server translations list, or the placeholder node for documents
 * that belong to no package. The details constructor copies the name and id from
 * ServerProjectPackageDetails and gives the details to the base as its model, which Details casts
 * back. The parameterless constructor uses a localized placeholder name, a null model and
 * Guid.Empty. DocumentSizeTooltip chooses a localized format by the user's progress calculation
 * mode and weighted-count setting, and fills it with counts from the base class.
 */
using System;
using System.Windows.Controls;
using RentaZo.Common;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Controls.WPF;
using RentaZo.CoreStructures;
using RentaZo.Networking.Common.ServerProject.Package;

namespace RentaZo.Project.TranslationsTab.Online.ViewModel
{
    internal class ServerTranslationPackageViewModel : ServerTranslationItemViewModelBase, ITranslationPackageViewModel
    {
        /// <summary>
        /// Read once, when the class is first initialized, then shared by every placeholder
        /// instance.
        /// </summary>
        private static readonly string NotFromPackageName = RentaZoResourceManager.Instance.GetTrickyString("NodeTypes.NotFromPackage.Text");

        /// <summary>
        /// Guid.Empty marks the placeholder; the details constructor replaces it with the package's
        /// id.
        /// </summary>
        public Guid PackageId { get; } = Guid.Empty;

        public ServerTranslationPackageViewModel(): base(NotFromPackageName, NotFromPackageName, false, NodeTypeEnum.Package, null, "")
        {
        }

        public ServerTranslationPackageViewModel(ServerProjectPackageDetails details)
            : base(details.PackageName, details.PackageName, false, NodeTypeEnum.Package, details, "")
        {
            PackageId = details.PackageId;
        }

        public static ServerTranslationPackageViewModel NotFromPackage
        {
           get
            {
                // A new object on each read, so callers comparing two reads by reference get
                // different instances.
                return new ServerTranslationPackageViewModel();
            }
        }

        /// <summary>
        /// Null for the placeholder, because its model is null, and null if the model is any other
        /// type.
        /// </summary>
        public ServerProjectPackageDetails Details => model as ServerProjectPackageDetails;

        public override bool BindDocumentSizeColumn
        {
            get { return true; }
        }
        public override bool BindProgressColumn
        {
            get { return true; }
        }

        public override string DocumentSizeTooltip
        {
            get
            {
                // Only SegmentNumber and WordNumber have their own branches; every other mode
                // reports characters.
                if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.SegmentNumber)
                {
                    return string.Format(RentaZoResourceManager.Instance.GetTrickyString("SegmentNumber.Package.Tooltip"), GetSegmentNumber());
                }
                else if (UserApplicationData.Instance.ProgressCalculationMode == ProgressCalculationMode.WordNumber)
                {
                    if (UserApplicationData.Instance.UseWeightedCounts)
                    {
                        WeightedCountsAccumulator weightedCounts = GetWeightedCounts();
                        // If any weighted value is missing, the tooltip shows "?". Otherwise the
                        // "0" format rounds to a whole number, so 87.5 weighted words shows as 88.
                        return string.Format(RentaZoResourceManager.Instance.GetTrickyString("WeightedWordNumber.Package.Tooltip"), weightedCounts.HasMissingValue ? "?" : weightedCounts.WeightedWords.ToString("0"));
                    }
                    else
                    {
                        return string.Format(RentaZoResourceManager.Instance.GetTrickyString("WordNumber.Package.Tooltip"), GetWordNumber());
                    }
                }
                else
                {
                    if (UserApplicationData.Instance.UseWeightedCounts)
                    {
                        WeightedCountsAccumulator weightedCounts = GetWeightedCounts();
                        // The character branch follows the same rule: "?" when a value is missing,
                        // otherwise the rounded weighted character count.
                        return string.Format(RentaZoResourceManager.Instance.GetTrickyString("WeightedCharacterNumber.Package.Tooltip"), weightedCounts.HasMissingValue ? "?" : weightedCounts.WeightedChars.ToString("0"));
                    }
                    else
                    {
                        return string.Format(RentaZoResourceManager.Instance.GetTrickyString("CharacterNumber.Package.Tooltip"), GetCharacterNumber());
                    }
                }
            }
        }
    }
}
