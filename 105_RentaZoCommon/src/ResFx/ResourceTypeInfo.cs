using System;
using System.Xml.Serialization;
using RentaZo.Activator.Common;
using RentaZo.Common.Security;

namespace RentaZo.Common.ResFx
{
	/// <summary>
	/// Static description of a resource type; the constructor fills in ResourceInfoType and
	/// InstalledDefaultSelector from the language mode when they are not given.
	/// </summary>
	public class ResourceTypeInfo
	{
		public readonly string Name;
		public readonly LanguageMode LanguageMode;
		public readonly ResourceSharingMode ResourceSharingMode;
		public readonly ResourceAssociationType AssociationType;
		public readonly ResourceAssociationMultiplicity AssociationMultiplicity;
		public readonly bool ProjectSpecific;
		public readonly bool HasDefaultsInstalled;
		public readonly Func<string, Predicate<ResourceInfo>> InstalledDefaultSelector;
		public Predicate<string> MustHaveDefaultForObject;

		public readonly Type ResourceInfoType;
		public readonly RentaZoVersion DataVersion = new RentaZoVersion("1.0");
		public readonly bool SupportsCreateNew;
		public readonly byte NumericId;

		public readonly string PropertyFormHelpId;

		/// <summary>
		/// A language-independent type that no project association covers.
		/// </summary>
		public ResourceTypeInfo(string name, ResourceSharingMode resourceSharingMode = ResourceSharingMode.Atomic)
			: this(name, resourceSharingMode, LanguageMode.None, null, null, true, ResourceAssociationType.None,
				ResourceAssociationMultiplicity.NotApplicable, false, false, null, DefaultDataVersion, 0)
		{
		}

		/// <summary>
		/// The form 177's IgnoreListResourceHandler names its arguments in. The document extension and filter, the file-open
		/// filter, the task-node and dialog flags and the lock duration are not kept: no member of this class carries them.
		/// </summary>
		public ResourceTypeInfo(string resTypeName, ResourceSharingMode ssMode, LanguageMode lmMode, string resDocExtension, string resDocFilter,
			bool supportsChangeSet, ResourceAssociationType associationType, ResourceAssociationMultiplicity associationMultiplicity,
			bool canBeUsedOnTaskNode, bool displayOnDialog, Func<string> fileOpenFilterCreator, string dataVersion, long maxSingularLockDurationInMinutes)
			: this(resTypeName, ssMode, lmMode, (Type)null, null, true, associationType, associationMultiplicity, false, false, null, dataVersion, (byte)0)
		{
		}

		/// <summary>
		/// The form 016's CorpusSettingsResourceHandler names its flags in (last param long so no positional call rebinds).
		/// Server-object and delete flags are not kept (no member carries them); a type that can't be cloned creates nothing new.
		/// </summary>
		public ResourceTypeInfo(string name, ResourceSharingMode resourceSharingMode, LanguageMode languageMode, Type resourceInfoType, string propertyFormHelpId,
			bool mustHaveServerObjectIfShared, ResourceAssociationType projectAssociation, ResourceAssociationMultiplicity associationMultiplicity, bool canNotDelete,
			bool canNotClone, Func<string, Predicate<ResourceInfo>> installedDefaultSelector, string dataVersion, long numericId)
			: this(name, resourceSharingMode, languageMode, resourceInfoType, propertyFormHelpId, !canNotClone, projectAssociation, associationMultiplicity,
				false, false, installedDefaultSelector, dataVersion, (byte)numericId)
		{
		}

		/// <summary>The full form without a numeric id (214's ExportPathResourceHandler).</summary>
		public ResourceTypeInfo(string name, ResourceSharingMode resourceSharingMode, LanguageMode languageMode, Type resourceInfoType, string propertyFormHelpId,
			bool supportsCreateNew, ResourceAssociationType projectAssociation, ResourceAssociationMultiplicity associationMultiplicity, bool projectSpecific,
			bool hasDefaultsInstalled, Func<string, Predicate<ResourceInfo>> installedDefaultSelector, string dataVersion)
			: this(name, resourceSharingMode, languageMode, resourceInfoType, propertyFormHelpId, supportsCreateNew, projectAssociation, associationMultiplicity,
				projectSpecific, hasDefaultsInstalled, installedDefaultSelector, dataVersion, 0)
		{
		}

		public ResourceTypeInfo(string name, ResourceSharingMode resourceSharingMode, LanguageMode languageMode, Type resourceInfoType, string propertyFormHelpId,
			bool supportsCreateNew, ResourceAssociationType projectAssociation, ResourceAssociationMultiplicity associationMultiplicity, bool projectSpecific,
			bool hasDefaultsInstalled, Func<string, Predicate<ResourceInfo>> installedDefaultSelector, string dataVersion, byte numericId)
		{
			if (name == null) throw new ArgumentNullException("name");
			// A given info type must derive from ResourceInfo; ResourceInfo itself is rejected
			// because IsSubclassOf is false for the same type.
			if (resourceInfoType != null && !resourceInfoType.IsSubclassOf(typeof(ResourceInfo)))
				throw new ArgumentException("resourceInfoType has to be a subclass of ResourceInfo");

			this.Name = name;
			this.ResourceSharingMode = resourceSharingMode;
			this.LanguageMode = languageMode;
			this.AssociationType = projectAssociation;
			this.AssociationMultiplicity = associationMultiplicity;
			this.ProjectSpecific = projectSpecific;
			this.HasDefaultsInstalled = hasDefaultsInstalled;
			this.NumericId = numericId;

			this.ResourceInfoType = resourceInfoType;
			// Replaces the field initializer's "1.0" with the passed data version.
			this.DataVersion = new RentaZoVersion(dataVersion);

			switch (languageMode)
			{
				case LanguageMode.None:
					this.ResourceInfoType = this.ResourceInfoType ?? typeof(ResourceInfo);
					// With no languages, the default selector returns a null predicate for every
					// key.
					this.InstalledDefaultSelector = installedDefaultSelector ?? (resKey => null);
					break;
				case LanguageMode.Language:
					this.ResourceInfoType = this.ResourceInfoType ?? typeof(ResourceInfoWithLang);
					// Default selector matches a resource whose language code equals the key; it
					// casts, so the resources must be ResourceInfoWithLang.
					this.InstalledDefaultSelector = installedDefaultSelector ??
						(resKey => (ResourceInfo resInfo) => ((ResourceInfoWithLang)resInfo).LanguageCode == resKey);
					break;
				case LanguageMode.LanguagePair:
					this.ResourceInfoType = this.ResourceInfoType ?? typeof(ResourceInfoWithLangPair);

					// Language pairs have no default selector, so installed defaults require one
					// to be supplied.
					if (hasDefaultsInstalled && installedDefaultSelector == null)
						throw new ArgumentException();
					else
						this.InstalledDefaultSelector = installedDefaultSelector;

					break;
				default:
					throw new ArgumentOutOfRangeException("languageMode");
			}

			// inconveniently, this can't be a static resource in rentaZoClientCommon
			// because the constructor is invoked during static init, which can cause
			// *all* form inits to fail
			this.PropertyFormHelpId = propertyFormHelpId ?? String.Empty;

			this.SupportsCreateNew = supportsCreateNew;
		}

		public void SetGuiInfos(Type resourceInfoGuiType)
		{
		}

		public override string ToString()
		{
			return String.Format("Name: {0}, LanguageMode: {1}, ResourceSharingMode: {2}, ResourceInfoType: {3}, PropertyFormHelpId: {4}",
				Name, LanguageMode, ResourceSharingMode, ResourceInfoType, PropertyFormHelpId);
		}

		public static readonly string DefaultDataVersion = "1.0";
	}
}
