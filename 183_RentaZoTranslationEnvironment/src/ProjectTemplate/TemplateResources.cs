/*
 * Defines the serializable records a project template keeps for its linked resources: a basic
 * reference (URL, id, name), subtypes that add a language or a primary flag, filter configuration
 * entries, and a container that holds them in lists and single slots. Every record has Clone,
 * which builds a new object field by field, and IsTheSame, which compares field values. The
 * container's Clone and HasChanges apply these to each list and slot, and HasChanges takes an
 * earlier copy as its baseline. XML elements that match no member are collected into the arrays
 * marked XmlAnyElement.
 */
using RentaZo.TranslationMemory.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace RentaZo.TranslationEnvironment.ProjectTemplate
{
	/// <summary>
	/// A filter configuration entry pairs a resource reference with a path or file name rule and
	/// two import flags.
	/// </summary>
	[Serializable]
	public class TemplateFilterConfigResourceInfo
	{
		public static Guid AutoPickedXmlConfigGuid = new Guid("8AA54827-C2C2-4F14-B770-E311240B1652");

		public System.Xml.XmlElement[] __forwardCompatibleElements;

		/// <summary>
		/// XmlSerializer places any XML child elements it cannot map to a member in this array, and
		/// NonSerialized keeps the array out of formatter-based serialization.
		/// </summary>
		[NonSerialized]
		[XmlAnyElement]
		public System.Xml.XmlElement[] forwardCompatibleElements;

		private TemplateLightResourceInfo filterConfig;

		private string pathOrFileNameRule;

		/// <summary>
		/// OptionalField lets formatter streams written without this field still deserialize.
		/// </summary>
		[OptionalField]
		private bool importEmbeddedImages = true;

		[OptionalField]
		private bool importEmbeddedObjects = true;

		public TemplateLightResourceInfo FilterConfig
		{
			get
			{
				return filterConfig;
			}
			set
			{
				filterConfig = value;
			}
		}

		public string PathOrFileNameRule
		{
			get
			{
				return pathOrFileNameRule;
			}
			set
			{
				pathOrFileNameRule = value;
			}
		}

		public bool ImportEmbeddedImages
		{
			get
			{
				return importEmbeddedImages;
			}
			set
			{
				importEmbeddedImages = value;
			}
		}

		public bool ImportEmbeddedObjects
		{
			get
			{
				return importEmbeddedObjects;
			}
			set
			{
				importEmbeddedObjects = value;
			}
		}

		/// <summary>
		/// Copies the nested reference through its virtual Clone, so a language or primary-flag
		/// subtype keeps its type in the copy. FilterConfig must be non-null, or the call throws.
		/// </summary>
		public TemplateFilterConfigResourceInfo Clone()
		{
			return new TemplateFilterConfigResourceInfo
			{
				filterConfig = filterConfig.Clone(),
				pathOrFileNameRule = pathOrFileNameRule,
				importEmbeddedImages = importEmbeddedImages,
				importEmbeddedObjects = importEmbeddedObjects
			};
		}

		/// <summary>
		/// The nested reference is compared through its virtual IsTheSame, so subtype fields count.
		/// Then the rule string and both flags are compared by value. Both objects must hold a
		/// non-null FilterConfig, and originalData must be non-null.
		/// </summary>
		public bool IsTheSame(TemplateFilterConfigResourceInfo originalData)
		{
			return filterConfig.IsTheSame(originalData.filterConfig) && pathOrFileNameRule == originalData.pathOrFileNameRule && importEmbeddedImages == originalData.importEmbeddedImages && importEmbeddedObjects == originalData.importEmbeddedObjects;
		}
	}
	/// <summary>
	/// A resource reference bound to a language, which takes part in both cloning and comparison.
	/// </summary>
	[Serializable]
	public class TemplateLangDependentLightResourceInfo : TemplateLightResourceInfo
	{
		private string language;

		public string Language
		{
			get
			{
				return language;
			}
			set
			{
				language = value;
			}
		}

		/// <summary>
		/// The object initializer can set the protected base fields directly because this class
		/// derives from the base.
		/// </summary>
		public override TemplateLightResourceInfo Clone()
		{
			return new TemplateLangDependentLightResourceInfo
			{
				url = url,
				resourceId = resourceId,
				resourceName = resourceName,
				language = language
			};
		}

		/// <summary>
		/// The type test runs first, so comparing against a plain reference returns false instead
		/// of throwing. The language must match before the base fields are compared.
		/// </summary>
		public override bool IsTheSame(TemplateLightResourceInfo originalData)
		{
			return originalData is TemplateLangDependentLightResourceInfo && language == (originalData as TemplateLangDependentLightResourceInfo).language && base.IsTheSame(originalData);
		}
	}
	/// <summary>
	/// A minimal resource reference. The subtypes override Clone and IsTheSame to carry their extra
	/// field.
	/// </summary>
	[Serializable]
	public class TemplateLightResourceInfo
	{
		public System.Xml.XmlElement[] __forwardCompatibleElements;

		[NonSerialized]
		[XmlAnyElement]
		public System.Xml.XmlElement[] forwardCompatibleElements;

		protected string url;

		protected Guid resourceId;

		protected string resourceName;

		public string Url
		{
			get
			{
				return url;
			}
			set
			{
				url = value;
			}
		}

		public Guid ResourceId
		{
			get
			{
				return resourceId;
			}
			set
			{
				resourceId = value;
			}
		}

		public string ResourceName
		{
			get
			{
				return resourceName;
			}
			set
			{
				resourceName = value;
			}
		}

		public virtual TemplateLightResourceInfo Clone()
		{
			return new TemplateLightResourceInfo
			{
				url = url,
				resourceId = resourceId,
				resourceName = resourceName
			};
		}

		/// <summary>
		/// Compares id, name and URL by value. String == compares contents, so two null names count
		/// as equal. originalData must be non-null.
		/// </summary>
		public virtual bool IsTheSame(TemplateLightResourceInfo originalData)
		{
			return originalData.resourceId == resourceId && originalData.resourceName == resourceName && originalData.url == url;
		}
	}
	/// <summary>
	/// Holds every resource a template links to. Per-language and multi-valued kinds are lists, and
	/// single-valued kinds are nullable slots.
	/// </summary>
	[Serializable]
	public class TemplateLightResources
	{
		public System.Xml.XmlElement[] __forwardCompatibleElements;

		[NonSerialized]
		[XmlAnyElement]
		public System.Xml.XmlElement[] forwardCompatibleElements;

		/// <summary>
		/// The lists start empty rather than null because Clone and HasChanges enumerate and count
		/// every list. Assigning null through a setter makes those calls throw.
		/// </summary>
		private List<TemplateLangDependentLightResourceInfo> segmentationRules = new List<TemplateLangDependentLightResourceInfo>();

		private List<TemplateLangDependentLightResourceInfo> qaSettings = new List<TemplateLangDependentLightResourceInfo>();

		private List<TemplateLangDependentLightResourceInfo> veldeVikRules = new List<TemplateLangDependentLightResourceInfo>();

		private List<TemplateLightResourceWithPrimaryInfo> nonTranslatableLists = new List<TemplateLightResourceWithPrimaryInfo>();

		/// <summary>
		/// The single-valued slots may be null, meaning the resource is not set. Clone and
		/// HasChanges both handle null here.
		/// </summary>
		private TemplateLightResourceInfo tmSettings;

		private TemplateLightResourceInfo corpusSettings;

		private TemplateLightResourceInfo lqaSettings;

		private TemplateLightResourceInfo fontSubstitution;

		private TemplateLightResourceInfo fileExportPathRule;

		private TemplateLightResourceInfo folderExportPathRule;

		private List<TemplateFilterConfigResourceInfo> filterConfigurations = new List<TemplateFilterConfigResourceInfo>();
		
		/// <summary>
		/// Added as OptionalField so that formatter streams lacking this list can still
		/// deserialize.
		/// </summary>
		[OptionalField]
		private List<TemplateLangDependentLightResourceInfo> ignoreLists = new List<TemplateLangDependentLightResourceInfo>();

		[OptionalField]
		private List<TemplateLangDependentLightResourceInfo> mtSettings = new List<TemplateLangDependentLightResourceInfo>();

		public List<TemplateLangDependentLightResourceInfo> SegmentationRules
		{
			get
			{
				return segmentationRules;
			}
			set
			{
				segmentationRules = value;
			}
		}

		public List<TemplateLangDependentLightResourceInfo> QASettings
		{
			get
			{
				return qaSettings;
			}
			set
			{
				qaSettings = value;
			}
		}

		public List<TemplateLangDependentLightResourceInfo> MTSettings
		{
			get
			{
				return mtSettings;
			}
			set
			{
				mtSettings = value;
			}
		}

		public List<TemplateLangDependentLightResourceInfo> VeldeVikRules
		{
			get
			{
				return veldeVikRules;
			}
			set
			{
				veldeVikRules = value;
			}
		}

		public List<TemplateLightResourceWithPrimaryInfo> NonTranslatableLists
		{
			get
			{
				return nonTranslatableLists;
			}
			set
			{
				nonTranslatableLists = value;
			}
		}

		public TemplateLightResourceInfo TMSettings
		{
			get
			{
				return tmSettings;
			}
			set
			{
				tmSettings = value;
			}
		}

		public TemplateLightResourceInfo CorpusSettings
		{
			get
			{
				return corpusSettings;
			}
			set
			{
				corpusSettings = value;
			}
		}

		public TemplateLightResourceInfo LQASettings
		{
			get
			{
				return lqaSettings;
			}
			set
			{
				lqaSettings = value;
			}
		}

		public TemplateLightResourceInfo FontSubstitution
		{
			get
			{
				return fontSubstitution;
			}
			set
			{
				fontSubstitution = value;
			}
		}

		public TemplateLightResourceInfo FileExportPathRule
		{
			get
			{
				return fileExportPathRule;
			}
			set
			{
				fileExportPathRule = value;
			}
		}

		public TemplateLightResourceInfo FolderExportPathRule
		{
			get
			{
				return folderExportPathRule;
			}
			set
			{
				folderExportPathRule = value;
			}
		}

		public List<TemplateFilterConfigResourceInfo> FilterConfigurations
		{
			get
			{
				return filterConfigurations;
			}
			set
			{
				filterConfigurations = value;
			}
		}

		public List<TemplateLangDependentLightResourceInfo> IgnoreLists
		{
			get
			{
				return ignoreLists;
			}
			set
			{
				ignoreLists = value;
			}
		}

		/// <summary>
		/// Builds an independent copy in which each list is a new list of cloned items and each set
		/// slot is cloned. Later edits to either object therefore do not reach the other.
		/// </summary>
		public TemplateLightResources Clone()
		{
			TemplateLightResources templateLightResources = new TemplateLightResources();
			// Clone is typed to return the base class, so each result is cast back with as. An
			// item whose Clone produced a different type would become null in the copy.
			templateLightResources.ignoreLists = (from r in ignoreLists
				select r.Clone() as TemplateLangDependentLightResourceInfo).ToList();
			templateLightResources.segmentationRules = (from r in segmentationRules
				select r.Clone() as TemplateLangDependentLightResourceInfo).ToList();
			templateLightResources.qaSettings = (from r in qaSettings
				select r.Clone() as TemplateLangDependentLightResourceInfo).ToList();
			templateLightResources.mtSettings = (from r in mtSettings
				select r.Clone() as TemplateLangDependentLightResourceInfo).ToList();
			templateLightResources.veldeVikRules = (from r in veldeVikRules
				select r.Clone() as TemplateLangDependentLightResourceInfo).ToList();
			templateLightResources.nonTranslatableLists = (from r in nonTranslatableLists
				select r.Clone() as TemplateLightResourceWithPrimaryInfo).ToList();
			// A null slot is skipped, and it stays null in the new object.
			if (tmSettings != null)
			{
				templateLightResources.tmSettings = tmSettings.Clone();
			}
			if (corpusSettings != null)
			{
				templateLightResources.corpusSettings = corpusSettings.Clone();
			}
			if (lqaSettings != null)
			{
				templateLightResources.lqaSettings = lqaSettings.Clone();
			}
			if (fontSubstitution != null)
			{
				templateLightResources.fontSubstitution = fontSubstitution.Clone();
			}
			if (fileExportPathRule != null)
			{
				templateLightResources.fileExportPathRule = fileExportPathRule.Clone();
			}
			if (folderExportPathRule != null)
			{
				templateLightResources.folderExportPathRule = folderExportPathRule.Clone();
			}
			// Filter configurations keep their order, because HasChanges compares them position by
			// position.
			templateLightResources.filterConfigurations = filterConfigurations.Select((TemplateFilterConfigResourceInfo r) => r.Clone()).ToList();
			return templateLightResources;
		}

		/// <summary>
		/// Returns true as soon as any list or slot differs from originalData, and false only when
		/// everything matches.
		/// </summary>
		public bool HasChanges(TemplateLightResources originalData)
		{
			// Each list counts as unchanged when every current item has at least one IsTheSame
			// match anywhere in the original list, so order is ignored. Counts must also be equal
			// for ignoreLists, mtSettings, veldeVikRules and nonTranslatableLists. Matching runs
			// one way, so a current [A, A] against an original [A, B] of equal count passes. For
			// each slot, three clauses apply: both null is equal, exactly one null is a change,
			// and both set defers to IsTheSame.
			if (ignoreLists.Count == originalData.ignoreLists.Count && !ignoreLists.Any((TemplateLangDependentLightResourceInfo r) => !originalData.ignoreLists.Any((TemplateLangDependentLightResourceInfo or) => r.IsTheSame(or))) && !segmentationRules.Any((TemplateLangDependentLightResourceInfo r) => !originalData.segmentationRules.Any((TemplateLangDependentLightResourceInfo or) => r.IsTheSame(or))) && !qaSettings.Any((TemplateLangDependentLightResourceInfo r) => !originalData.qaSettings.Any((TemplateLangDependentLightResourceInfo or) => r.IsTheSame(or))) && mtSettings.Count == originalData.mtSettings.Count && !mtSettings.Any((TemplateLangDependentLightResourceInfo r) => !originalData.mtSettings.Any((TemplateLangDependentLightResourceInfo or) => r.IsTheSame(or))) && veldeVikRules.Count == originalData.veldeVikRules.Count && !veldeVikRules.Any((TemplateLangDependentLightResourceInfo r) => !originalData.veldeVikRules.Any((TemplateLangDependentLightResourceInfo or) => r.IsTheSame(or))) && nonTranslatableLists.Count == originalData.nonTranslatableLists.Count && !nonTranslatableLists.Any((TemplateLightResourceWithPrimaryInfo r) => !originalData.nonTranslatableLists.Any((TemplateLightResourceWithPrimaryInfo or) => r.IsTheSame(or))) && (tmSettings != null || originalData.tmSettings == null) && (tmSettings == null || originalData.tmSettings != null) && (tmSettings == null || originalData.tmSettings == null || tmSettings.IsTheSame(originalData.tmSettings)) && (corpusSettings != null || originalData.corpusSettings == null) && (corpusSettings == null || originalData.corpusSettings != null) && (corpusSettings == null || originalData.corpusSettings == null || corpusSettings.IsTheSame(originalData.corpusSettings)) && (lqaSettings != null || originalData.lqaSettings == null) && (lqaSettings == null || originalData.lqaSettings != null) && (lqaSettings == null || originalData.lqaSettings == null || lqaSettings.IsTheSame(originalData.lqaSettings)) && (fontSubstitution != null || originalData.fontSubstitution == null) && (fontSubstitution == null || originalData.fontSubstitution != null) && (fontSubstitution == null || originalData.fontSubstitution == null || fontSubstitution.IsTheSame(originalData.fontSubstitution)) && (fileExportPathRule != null || originalData.fileExportPathRule == null) && (fileExportPathRule == null || originalData.fileExportPathRule != null) && (fileExportPathRule == null || originalData.fileExportPathRule == null || fileExportPathRule.IsTheSame(originalData.fileExportPathRule)) && (folderExportPathRule != null || originalData.folderExportPathRule == null) && (folderExportPathRule == null || originalData.folderExportPathRule != null) && (folderExportPathRule == null || originalData.folderExportPathRule == null || folderExportPathRule.IsTheSame(originalData.folderExportPathRule)))
			{
				// Filter configurations are matched by index, not by content search. IndexOf finds
				// r by reference, since this class does not override Equals, and r is compared
				// with the original item at that index. For example, a current [F1, F2] against an
				// original [F2', F1'] with equal contents reports a change.
				if (filterConfigurations.Count == originalData.filterConfigurations.Count && 
					filterConfigurations.TrueForAll((TemplateFilterConfigResourceInfo r) => r.IsTheSame(originalData.filterConfigurations[filterConfigurations.IndexOf(r)])))
				{
					return false;
				}
				return true;
			}
			return true;
		}
	}
	/// <summary>
	/// A resource reference with a flag marking it as the primary entry. The container uses it for
	/// the non-translatable lists.
	/// </summary>
	[Serializable]
	public class TemplateLightResourceWithPrimaryInfo : TemplateLightResourceInfo
	{
		protected bool isPrimary;

		public bool IsPrimary
		{
			get
			{
				return isPrimary;
			}
			set
			{
				isPrimary = value;
			}
		}

		public override TemplateLightResourceInfo Clone()
		{
			return new TemplateLightResourceWithPrimaryInfo
			{
				url = url,
				resourceId = resourceId,
				resourceName = resourceName,
				isPrimary = isPrimary
			};
		}

		/// <summary>
		/// The base fields are checked first, and &amp;&amp; stops early when they differ, so the
		/// cast runs only after id, name and URL match. If originalData is then not this subtype,
		/// as yields null and reading isPrimary throws NullReferenceException.
		/// </summary>
		public override bool IsTheSame(TemplateLightResourceInfo originalData)
		{
			return base.IsTheSame(originalData) && (originalData as TemplateLightResourceWithPrimaryInfo).isPrimary == isPrimary;
		}
	}
}
