/*
 * Holds the currently shown package details and replaces them with a type-specific view model, SDL
 * or handoff, chosen by pattern matching on the local or server model passed to Apply.
 */
using RentaZo.Project.LogicAndData.Package;
using RentaZo.Controls.WPF.Common;
using RentaZo.Networking.Common.ServerProject.Package;
using System;

namespace RentaZo.Project.TranslationsTab.Details {
    internal class PackageDetailsViewModel : ViewModelBase {
        private DetailsViewModel details;

        /// <summary>
        /// Common base for the type-specific view models, so Details can hold either kind.
        /// </summary>
        public abstract class DetailsViewModel : ViewModelBase {}

        public DetailsViewModel Details {
            get {
                return details;
            }
            set {
                // Set updates the field and raises PropertyChanged for Details so bound views pick
                // up the new instance.
                Set(ref details, value, nameof(Details));
            }
        }

        public void Apply(ProjectPackageDetails model) {
            // A null model matches no type pattern and falls to default, like any unlisted
            // subtype; the throw leaves Details unchanged.
            switch (model) {
                case ProjectSDLPackageDetails SDLModel:
                    Details = new SDLPackageDetailsViewModel(SDLModel);
                    break;

                case ProjectHandoffPackageDetails handoffModel:
                    Details = new HandoffPackageDetailsViewModel(handoffModel);
                    break;

                default:
                    throw new ApplicationException("Unknown package details type.");
            }
        }

        public void Apply(ServerProjectPackageDetails model) {
            switch (model) {
                case ServerProjectSDLPackageDetails SDLModel:
                    Details = new SDLPackageDetailsViewModel(SDLModel);
                    break;

                case ServerProjectHandoffPackageDetails handoffModel:
                    Details = new HandoffPackageDetailsViewModel(handoffModel);
                    break;

                default:
                    throw new ApplicationException("Unknown package details type.");
            }
        }
    }
}
