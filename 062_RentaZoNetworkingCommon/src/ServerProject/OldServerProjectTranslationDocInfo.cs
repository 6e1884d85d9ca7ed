using System;
using RentaZo.CoreStructures;

namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// A project document in the older listing form: its document info only.
	/// </summary>
	[Serializable]
	public class OldServerProjectTranslationDocInfo
	{
		public DocumentInfo DocumentInfo;
	}
}
