/*
 * Turns a product and an edition into localized display text by looking up resource keys through
 * RentaZoResourceManager. GetELMProdString joins the product's name with the edition label from
 * EditionToString, except for one product/edition pair that has its own resource string. Edition
 * labels collapse into six keys. Unknown, Demo, Corporate, Freelance and Network each have their
 * own key, and the remaining listed types all share the Standard key.
 */
using RentaZo.Activator.Common;

namespace RentaZo.Common.Activation;

public static class ELMFunctions
{
	public static string GetELMProdString(Product prod, RentaZoVersion ver, Edition ed)
	{
		// A concordance server with a PROJECTTERM edition returns the customer-portal string on
		// its own, with no edition suffix.
		if (prod.ProductType == Product.ProductTypes.CONCORDANCESERVER && ed.EditionType == Edition.EditionTypes.PROJECTTERM)
		{
			return RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Product.CustomerPortal");
		}
		string text = RentaZoResourceManager.Instance.GetString(prod.ProductTypeNameKey());
		// Formats the result as the name followed by the edition in parentheses. For example, a
		// product resolving to "Server" with a FULL_NETWORK edition gives "Server (" plus the
		// network label plus ")". If EditionToString returns null, C# concatenation treats it as
		// empty and the result ends in " ()".
		return text + " (" + EditionToString(ed) + ")";
	}

	public static string EditionToString(Edition ed)
	{
		// Stays null for any edition type not matched below, so a new EditionTypes value needs its
		// own branch here to get a label.
		string result = null;
		if (ed.EditionType == Edition.EditionTypes.UNKNOWN)
		{
			result = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Unknown");
		}
		else if (ed.EditionType == Edition.EditionTypes.DEMO)
		{
			result = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Demo");
		}
		else if (ed.EditionType == Edition.EditionTypes.FULL_CORPORATE)
		{
			result = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Corporate");
		}
		else if (ed.EditionType == Edition.EditionTypes.FULL_FREELANCE)
		{
			result = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Freelance");
		}
		else if (ed.EditionType == Edition.EditionTypes.FULL_NETWORK)
		{
			result = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Network");
		}
		else if (ed.EditionType == Edition.EditionTypes.WGS_DESKTOP)
		{
			// From here on, every listed type maps to the same Standard key. Each type has a
			// separate branch, so a new type that should read Standard needs a branch like these.
			result = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Standard");
		}
		else if (ed.EditionType == Edition.EditionTypes.WGS_MULTI)
		{
			result = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Standard");
		}
		else if (ed.EditionType == Edition.EditionTypes.WGS_SERVER)
		{
			result = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Standard");
		}
		else if (ed.EditionType == Edition.EditionTypes.CONCORDANCESERVER)
		{
			result = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Standard");
		}
		else if (ed.EditionType == Edition.EditionTypes.CONCORDANCESERVER_NAMED)
		{
			result = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Standard");
		}
		else if (ed.EditionType == Edition.EditionTypes.CONCORDANCESERVER_NAMED_NO_DESKTOP)
		{
			result = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Standard");
		}
		else if (ed.EditionType == Edition.EditionTypes.WGSVIEW)
		{
			result = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Standard");
		}
		else if (ed.EditionType == Edition.EditionTypes.WGSDELIVER)
		{
			result = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Standard");
		}
		else if (ed.EditionType == Edition.EditionTypes.WGSFORMATCONV)
		{
			result = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Standard");
		}
		else if (ed.EditionType == Edition.EditionTypes.WGSVIEW_WINDOWS)
		{
			result = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Standard");
		}
		else if (ed.EditionType == Edition.EditionTypes.ID_TLS)
		{
			result = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Standard");
		}
		else if (ed.EditionType == Edition.EditionTypes.ADM_CLIENT)
		{
			result = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Standard");
		}
		else if (ed.EditionType == Edition.EditionTypes.ADM_SRV)
		{
			result = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Standard");
		}
		else if (ed.EditionType == Edition.EditionTypes.API)
		{
			result = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Standard");
		}
		else if (ed.EditionType == Edition.EditionTypes.TERM_SRV)
		{
			result = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Standard");
		}
		else if (ed.EditionType == Edition.EditionTypes.WGSFORMATCONV_WEBSERVICE)
		{
			result = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Standard");
		}
		else if (ed.EditionType == Edition.EditionTypes.DELIVER_API)
		{
			result = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Standard");
		}
		else if (ed.EditionType == Edition.EditionTypes.API_ADD_ON)
		{
			result = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Standard");
		}
		else if (ed.EditionType == Edition.EditionTypes.PROJECTTERM)
		{
			// PROJECTTERM gets the Standard label here, even though GetELMProdString intercepts it
			// for concordance server products before calling this method.
			result = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Standard");
		}
		else if (ed.EditionType == Edition.EditionTypes.ARTIFICIALINTELLIGENCE)
		{
			result = RentaZoResourceManager.Instance.GetString("Project.ActivationForm.Edition.Standard");
		}
		// Returns the localized label, or null when the edition type matched none of the branches
		// above.
		return result;
	}
}
