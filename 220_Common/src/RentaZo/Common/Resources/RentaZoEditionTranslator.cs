/*
 * Maps an activation edition to its display name from the main string table. A null edition and
 * any edition type not listed here both fall back to the "None" text, and each listed type has its
 * own key.
 */
using RentaZo.Activator.Common;
using RentaZo.Common;

namespace RentaZo.Common.Resources
{
    public class RentaZoEditionTranslator
    {
        public static string GetEditionString(Edition ed)
        {
            if (ed == null)
            {
                return RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.None");
            }
            else
            {
                if (ed.EditionType == Edition.EditionTypes.Unknown)
                {
                    return RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Unknown");
                }
                else if (ed.EditionType == Edition.EditionTypes.Demo)
                {
                    return RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Demo");
                }
                else if (ed.EditionType == Edition.EditionTypes.WebIntegration)
                {
                    // The WebIntegration edition type is shown with the Corporate text.
                    return RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Corporate");
                }
                else if (ed.EditionType == Edition.EditionTypes.Freelance)
                {
                    return RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Freelance");
                }
                else if (ed.EditionType == Edition.EditionTypes.Network)
                {
                    return RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Network");
                }
                else
                {
                    return RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.None");
                }
            }
        }
    }
}
