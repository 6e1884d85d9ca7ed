using RentaZo.DocConverterFramework;
using RentaZo.Networking.Common.ServerProject;

namespace RentaZo.Project
{
	/// <summary>
	/// The server project that ServerProjectTranslationDocImportContoller hands to its base (and so to the filters' settings
	/// forms) as the IProjectNameProvider of the files it imports (held by no part; written from that call: 062's
	/// ServerProjectInfo cannot take 082's interface, as 082 stands above 062).
	/// </summary>
	public class ServerProjectNameProvider : IProjectNameProvider
	{
		public readonly ServerProjectInfo ServerProjectInfo;

		public ServerProjectNameProvider(ServerProjectInfo serverProjectInfo)
		{
			ServerProjectInfo = serverProjectInfo;
		}
	}
}
