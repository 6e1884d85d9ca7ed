namespace RentaZo.Security {
	using RentaZo.Common;
	using System;
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// Egy szótár, amely meghatározza, hogy a megadott szervereken milyen felhasználóneveket és jelszavakat kell 
	/// használni.
	/// </summary>
	[Serializable]
	public class ServerInfoDictionary : SortedList<string, ServerInfo> {
	}
}
