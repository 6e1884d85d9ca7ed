/*
 * Maps a license edition to a localized display label by picking a fixed resource key for each
 * known edition type and looking it up through the shared resource manager.
 */
using RentaZo.Activator.Common;

namespace RentaZo.ActivatorGUI
{
	public class RentaZoEditionTranslator
	{
		public static string GetEditionString(Edition ed)
		{
			// A null edition gets the same "None" label as an unmatched type; ReferenceEquals
			// compares references without calling any overloaded equality operator on Edition.
			if (object.ReferenceEquals(ed, null))
			{
				return Common.RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.None");
			}
			if (ed.EditionType == Edition.EditionTypes.edUnknown)
			{
				return Common.RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Unknown");
			}
			if (ed.EditionType == Edition.EditionTypes.edRentaZoDemo)
			{
				return Common.RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Demo");
			}
			if (ed.EditionType == Edition.EditionTypes.edRentaZoCorporate)
			{
				return Common.RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Corporate");
			}
			if (ed.EditionType == Edition.EditionTypes.edRentaZoFreelance)
			{
				return Common.RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Freelance");
			}
			if (ed.EditionType == Edition.EditionTypes.edRentaZoNetwork)
			{
				return Common.RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Network");
			}
			// Any other EditionTypes value falls back to the None label, not the Unknown one.
			return Common.RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.None");
		}
	}
}
