/*
 * Holds the options of the confirm-and-update automated action and supports copying and comparing
 * them. The constructors fill in defaults. Clone copies every field onto a new instance with the
 * same scope, and IsTheSame compares those same fields after the base comparison passes.
 */
using System;
using System.Runtime.Serialization;
using RentaZo.Common;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	[Serializable]
	public class ConfirmAndUpdateSettings : AutomatedActionSettingsBase
	{
		public ConfirmAndUpdateEnums.Statuses Status;
		public ConfirmAndUpdateEnums.UserNameBehaviors UserNameBehavior;
		public UInt16 DocumentRoleToUse;
		public String DefaultUserName;
		public Boolean UpdateTMRepository;
		//Property is Null sometimes in the MultiDocumentStepDefinition class so let's add this so this would never be null.
		[OptionalField]
		public ConfirmAndUpdateEnums.UpdateTMBehaviors UpdateTMBehavior;

		/// <summary>
		/// Null means no role is set. It stays null through both constructors, and Clone copies it
		/// as it is.
		/// </summary>
		public ushort? RoleForConfirmation = null;

		public ConfirmAndUpdateSettings()
			: this(AutomatedActionScopes.Documents)
		{
		}

		public ConfirmAndUpdateSettings(AutomatedActionScopes scope)
			: base(scope)
		{
			Status = ConfirmAndUpdateEnums.Statuses.NewStatus;
			// These defaults apply to both constructors because the parameterless one chains here
			// with the Documents scope. Fields not set here keep their type defaults, for example
			// UpdateTMRepository false and DefaultUserName null.
			DocumentRoleToUse = 1000;
		}

		public override AutomatedActionSettingsBase Clone()
		{
			return new ConfirmAndUpdateSettings(Scope)
			{
				Status = this.Status,
				UserNameBehavior = this.UserNameBehavior,
				DocumentRoleToUse = this.DocumentRoleToUse,
				DefaultUserName = this.DefaultUserName,
				UpdateTMRepository = this.UpdateTMRepository,
				UpdateTMBehavior = this.UpdateTMBehavior,
				RoleForConfirmation = this.RoleForConfirmation
			};
		}

		public override bool IsTheSame(AutomatedActionSettingsBase originalData)
		{
			// A null argument, or one of another type, makes the as cast yield null, so the method
			// returns false before any field is read.
			var originalSettings = originalData as ConfirmAndUpdateSettings;

			if (originalSettings == null || !base.IsTheSame(originalData))
				return false;

            // The casts to int? make two nulls compare equal and a null against any value compare
            // unequal; for example, null against 5 gives false.
            return this.Status == originalSettings.Status
                && this.UserNameBehavior == originalSettings.UserNameBehavior
                && this.DocumentRoleToUse == originalSettings.DocumentRoleToUse
                && this.DefaultUserName == originalSettings.DefaultUserName
                && this.UpdateTMRepository == originalSettings.UpdateTMRepository
                && this.UpdateTMBehavior == originalSettings.UpdateTMBehavior
                && (int?)this.RoleForConfirmation == (int?)originalSettings.RoleForConfirmation;
        }

		public override bool IsEmpty
		{
			get
			{
				return false; // confirm and update is never considered empty
			}
		}
	}
}
