using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.QA;
using RentaZo.TranslationEnvironment.AutoCorrect;
using RentaZo.TranslationEnvironment.LQA;
using RentaZo.TranslationEnvironment.MT.Common;
using RentaZo.TranslationEnvironment.MT.Handlers;
using RentaZo.TranslationEnvironment.MT.Managers.MTSettings;
using RentaZo.TranslationEnvironment.VeldeViklation;
using RentaZo.TranslationEnvironment.WebSearch;

namespace RentaZo.TranslationEnvironment
{
	/// <summary>
	/// The half of TranslationEnvironment that 183's TranslationEnvironment.cs (fields, constructors, Dispose, segmentation)
	/// calls and lacks: the resource managers set from the project's registries (each opens the resources of its registry,
	/// those of the target language where the resource type is assigned per language, and follows the registry's changes),
	/// the LQA model, MT and web search.
	/// </summary>
	public partial class TranslationEnvironment
	{
		private MTSettingsManager mtSettingsManager;
		private LQAManager lqaManager;
		private WebSearchManager webSearchManager;

		// The registry event each manager follows; dropped when the manager is replaced or the environment disposed.
		private readonly Dictionary<object, Action> unfollow = new Dictionary<object, Action>();

		public IMTHandler MTHandler { get; set; }

		/// <summary>The project's LQA model manager, shared by its environments (null until SetLQAModel).</summary>
		public LQAManager LQAManager => lqaManager;

		public MTSettingsManager MTSettingsManager => mtSettingsManager;

		public WebSearchManager WebSearchManager => webSearchManager;

		public void SetVeldeViklatableRules(ProjectResourceRegistry veldeViklationRuleResources)
		{
			var m = new VeldeViklationManager();
			veldeViklationManager = replace(veldeViklationManager, m, veldeViklationRuleResources, m.OpenAllResources, m.OnProjectResourcesChanged);
		}

		public void SetLQAModel(LQAManager lqaManager) => this.lqaManager = lqaManager;

		public void SetAutoCorrect(ProjectResourceRegistry autoCorrectResources)
		{
			var m = new AutoCorrectController(languagePair.Target);
			autoCorrectController = replace(autoCorrectController, m, autoCorrectResources, m.OpenAllResources, m.OnProjectResourcesChanged);
		}

		public void SetQAConfiguration(ProjectResourceRegistry qaConfigResources)
		{
			var m = new QAConfigurationManager();
			qaConfigurationManager = replace(qaConfigurationManager, m, qaConfigResources, m.OpenAllResources, m.OnProjectResourcesChanged);
		}

		public void SetWebSearchResources(ProjectResourceRegistry webSearchResources)
		{
			var m = new WebSearchManager();
			webSearchManager = replace(webSearchManager, m, webSearchResources, m.OpenAllResources, m.OnProjectResourcesChanged);
		}

		/// <summary>
		/// Opens the MT settings assigned to the target language and sets the MT handler up with them. Returns the
		/// handler's answer per plug-in (its language support); null while there is no handler.
		/// </summary>
		public Dictionary<string, SupportedLanguageQueryResult> SetMTSettingsConfiguration(ProjectResourceRegistry mtSettingsResources)
		{
			var m = new MTSettingsManager();
			mtSettingsManager = replace(mtSettingsManager, m, mtSettingsResources, m.OpenAllResources, m.OnProjectResourcesChanged);
			return setupMT();
		}

		public void SetMTHandler(IMTHandler handler, bool skipSetupMT)
		{
			MTHandler = handler;
			if (!skipSetupMT)
				setupMT();
		}

		private Dictionary<string, SupportedLanguageQueryResult> setupMT()
		{
			if (MTHandler == null || mtSettingsManager == null)
				return null;
			return MTHandler.Setup(languagePair, mtSettingsManager.Data);
		}

		// Closes the manager being replaced, opens the new one on the registry and follows the registry's changes.
		private T replace<T>(T old, T manager, ProjectResourceRegistry registry, Action<ProjectResourceRegistry, string> openAll,
			ProjectResourceRegistry.ResourceRegistryChangedHandler onChanged) where T : class, IDisposable
		{
			if (old != null)
			{
				if (unfollow.TryGetValue(old, out Action drop))
				{
					drop();
					unfollow.Remove(old);
				}
				old.Dispose();
			}
			openAll(registry, ResourceManager.Instance.GetResourceType(registry.ResourceTypeName).AssociationType == ResourceAssociationType.PerLanguageOrOtherObject
				? languagePair.Target.LangCode : null);
			registry.ListChanged += onChanged;
			unfollow[manager] = () => registry.ListChanged -= onChanged;
			return manager;
		}

		// Called by Dispose: stops following the registries and closes the managers only this half opens.
		private void disposeFollowed()
		{
			foreach (Action drop in unfollow.Values)
				drop();
			unfollow.Clear();
			mtSettingsManager?.Dispose();
			webSearchManager?.Dispose();
		}
	}
}
