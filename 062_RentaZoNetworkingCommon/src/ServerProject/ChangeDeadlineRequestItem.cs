/*
 * Defines two serializable request types. One holds a project guid, a deadline and an array of
 * items. The other is the item type, which names a document or division, its name, a language code
 * and a role id. Both expose read-only fields set only through their constructors.
 */
using System;
using RentaZo.Common;
using Bridarix.Utils.Serialization;

namespace RentaZo.Networking.Common.ServerProject
{
	[Serializable]
	public class BatchChangeDeadlineRequest
	{
		public readonly Guid ProjectGuid;
		public readonly DateTime Deadline;
		public readonly BatchChangeDeadlineRequestItem[] Items;

		/// <summary>
		/// The parameterless constructor leaves all fields at their defaults, including a null
		/// Items array.
		/// </summary>
		public BatchChangeDeadlineRequest()
		{}

		public BatchChangeDeadlineRequest( Guid projectGuid, DateTime deadline, BatchChangeDeadlineRequestItem[] items )
		{
			ProjectGuid = projectGuid;
			Deadline = deadline;
			Items = items;
		}
	} // BatchChangeDeadlineRequest

	[Serializable]
	public class BatchChangeDeadlineRequestItem
	{
		public readonly Guid DocumentOrDivisionGuid;
		public readonly string DocumentName;
		public readonly string LanguageCode;
		public readonly ushort RoleId;

		public BatchChangeDeadlineRequestItem()
		{}

		public BatchChangeDeadlineRequestItem( Guid documentOrDivisionGuid, string documentName, string languageCode, ushort roleId )
		{
			DocumentOrDivisionGuid = documentOrDivisionGuid;
			DocumentName = documentName;
			LanguageCode = languageCode;
			RoleId = roleId;
		}
	} // BatchChangeDeadlineRequestItem
}
