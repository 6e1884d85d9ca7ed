/*
 * Serializable, readonly minutes override for one document, activity and user. Minutes is
 * nullable, so an override can carry no value.
 */
using System;
using RentaZo.Networking.Common.ServerProject.LanguageTerminal;

namespace RentaZo.Networking.Common.LanguageTerminal.UC3
{
	[Serializable]
	public class LTTimeOverride
	{
		public readonly Guid DocumentGuid;
		public readonly UC3ProjectActivities Activity;
		public readonly Guid UserId;
		public readonly int? Minutes;

		public LTTimeOverride(Guid documentGuid, UC3ProjectActivities activity, Guid userId, int? minutes)
		{
			DocumentGuid = documentGuid;
			Activity = activity;
			UserId = userId;
			Minutes = minutes;
		}
	}
}
