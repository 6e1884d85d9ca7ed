/*
 * Serializable time log key made of a document Guid and a UInt16 role. There is no Equals
 * override, so two instances compare by reference.
 */
using System;

namespace RentaZo.Networking.Common.ServerProject.LanguageTerminal.TimeLogging
{
	[Serializable]
	public class LTTimelogID
	{
		public readonly Guid DocumentGuid;
		public readonly UInt16 Role;
		
		public LTTimelogID(Guid documentGuid, UInt16 role)
		{
			this.DocumentGuid = documentGuid;
			this.Role = role;
		}
	}
}
