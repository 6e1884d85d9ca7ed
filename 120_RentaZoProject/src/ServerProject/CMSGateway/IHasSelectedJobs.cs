/*
 * Exposes the currently selected translation jobs as an array.
 */
using RentaZo.Networking.Common.CMSGateway;

namespace RentaZo.Project.ServerProject.CMSGateway
{
    public interface IHasSelectedJobs
    {
        CGTranslationJob[] SelectedJobs { get; }
    }
}
