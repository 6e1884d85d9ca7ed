/*
 * Holds the options for one confirm run: which statuses to confirm, how user names and roles are
 * picked, and which TM to update. TMCustomProperties starts as empty metadata.
 */
using RentaZo.Common;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI.Import;

namespace RentaZo.Project.LogicAndData
{
	internal class ConfirmTranslationSettings
	{
		public ConfirmAndUpdateEnums.Statuses Status;
		public ConfirmAndUpdateEnums.UserNameBehaviors UserNameBehavior;
		public ushort DocumentRoleToUse;
		public string DefaultUserName;
		public bool UpdateTMRepository;
		public ConfirmAndUpdateEnums.UpdateTMBehaviors UpdateTMBehavior;
		public ushort? RoleForConfirmation;

		public TMEntryMetadata TMCustomProperties = new TMEntryMetadata();
	}
}
