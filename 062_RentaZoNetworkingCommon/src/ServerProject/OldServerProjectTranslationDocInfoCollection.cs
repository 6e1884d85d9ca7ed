using System;
using System.Collections.Generic;

namespace RentaZo.Networking.Common.ServerProject
{
	/// <summary>
	/// The documents of a server project in the older listing form.
	/// </summary>
	[Serializable]
	public class OldServerProjectTranslationDocInfoCollection : List<OldServerProjectTranslationDocInfo>
	{
	}
}
