using RentaZo.Common.ResFx;

namespace RentaZo.Networking.BLL.ResFx
{
	/// <summary>
	/// In no part of the first commit: written from its one implementer, ImportResourceContainerForOnServerImport
	/// (nothing built reads it yet): the deployed default export path rules for files and folders.
	/// </summary>
	public interface IExportPathRulesProvider
	{
		ResourceRef GetDeployedDefaultFolderPathRule();

		ResourceRef GetDeployedDefaultFilePathRule();
	}
}
