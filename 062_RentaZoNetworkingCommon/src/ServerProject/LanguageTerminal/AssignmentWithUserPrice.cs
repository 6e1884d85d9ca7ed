/*
 * Serializable link between a document, identified by Guid and name, and the user-with-price
 * record for it. Because UserWithPrice is abstract, the held object is a subclass instance, and
 * its Empty, StrategyBased and FlatFeeBased properties report which kind it is.
 */
using System;
using RentaZo.Networking.Common.LanguageTerminal.UC3;
using RentaZo.Networking.Common.LanguageTerminal.Data;
using RentaZo.Security.LT;

namespace RentaZo.Networking.Common.ServerProject.LanguageTerminal
{
	[Serializable]
	public class AssignmentWithUserPrice
	{
		public readonly Guid DocumentGuid;
		public readonly string DocumentName;
		public readonly UserWithPrice UserWithPrice;

		public AssignmentWithUserPrice(
			Guid documentGuid, 
			string documentName, 
			UserWithPrice userWithPrice)
		{
			this.DocumentGuid = documentGuid;
			this.DocumentName = documentName;
			this.UserWithPrice = userWithPrice;
		}
	}
}
