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
using RentaZo.TranslationEnvironment.NonTranslatable;
using RentaZo.TranslationEnvironment.SegmentationRules;
using RentaZo.TranslationEnvironment.VeldeViklation;
using RentaZo.TranslationEnvironment.WebSearch;
using EditBox;

namespace RentaZo.TranslationEnvironment
{
	/// <summary>
	/// The translation environment of one language pair of a project: its segmentation, non-translatables,
	/// VeldeViklation rules, auto-correct, QA, MT and web search settings, LQA model, spelling memory and MT handler.
	/// Each resource manager opens the resources of its registry (those of the target language where the resource type is
	/// assigned per language) and follows the registry's changes.
	/// </summary>
	public class TranslationEnvironment : IDisposable, IAutoCorrectEnvironment
	{
		/// <summary>
		/// Shared by the environments of a project; not created in this class.
		/// </summary>
		public CommonEnviromentData CommonData;

		private readonly LanguagePair languagePair;
		private readonly SpellingMemory spellingMemory;
		private SegmentationHandler segmentationHandler;
		private VeldeViklationManager veldeViklationManager;
		private NonTranslationManager nonTranslatableManager;
		private AutoCorrectController autoCorrectController;
		private QAConfigurationManager qaConfigurationManager;
		private MTSettingsManager mtSettingsManager;
		private LQAManager lqaManager;
		private WebSearchManager webSearchManager;
		private bool disposed;

		public TranslationEnvironment(LanguagePair langPair, bool createSpellingMemory)
		{
			languagePair = langPair;
			// Without spelling memory the SpellingMemory property returns null.
			if (createSpellingMemory)
				spellingMemory = new SpellingMemory(langPair.Target);
		}

		public TranslationEnvironment(LanguagePair langPair) : this(langPair, true)
		{
		}

		public LanguagePair LanguagePair => languagePair;

		public SegmentationHandler SegmentationHandler => segmentationHandler;

		public SpellingMemory SpellingMemory => spellingMemory;

		public IMTHandler MTHandler { get; set; }

		/// <summary>The project's LQA model manager, shared by its environments (null until SetLQAModel).</summary>
		public LQAManager LQAManager => lqaManager;

		// The managers' getters reload the resources that changed before handing them on.
		public VeldeViklationManager VeldeViklationManager { get { veldeViklationManager?.RefreshResources(); return veldeViklationManager; } }

		public NonTranslationManager NonTranslatableManager { get { nonTranslatableManager?.RefreshResources(); return nonTranslatableManager; } }

		public QAConfigurationManager QAConfigurationManager { get { qaConfigurationManager?.RefreshResources(); return qaConfigurationManager; } }

		public MTSettingsManager MTSettingsManager => mtSettingsManager;

		public IAutoCorrectController IAutoCorrectController => autoCorrectController;

		public WebSearchManager WebSearchManager => webSearchManager;

		#region Segmentation
		/// <summary>
		/// Opens the segmentation rules of the source and the target language (resources assigned to the language
		/// codes) as 074's helper does: false, with the error reported, if either cannot be opened.
		/// </summary>
		public bool PrepareSegmentationHandlerForSourceAndTarget(ProjectResourceRegistry segmentationRuleResources)
		{
			DisposeSegmentationHandler();
			return SegmentationRuleHelper.PrepareSegHandler(segmentationRuleResources, ref segmentationHandler, languagePair);
		}

		/// <summary>
		/// Opens the source language's rules only: a handler without target language segments source text only.
		/// </summary>
		public bool PrepareSegmentationHandlerForSourceOnly(ProjectResourceRegistry segmentationRuleResources)
		{
			ResourceRef source = segmentationRuleResources.GetSingleResource(languagePair.Source.LangCode);
			DisposeSegmentationHandler();
			segmentationHandler = new SegmentationHandler { SourceSegmentationLanguage = languagePair.Source };
			if (source == null)
				return false;
			try { segmentationHandler.OpenSourceSegmentationRule(source); }
			catch (Exception ex)
			{
				// Reported as 074's helper reports a rule that cannot be opened.
				RentaZo.Common.Application.ExceptionHandler.Instance.ProcessException(new RentaZo.Common.Application.RentazoAppException(RentaZoResourceManager.Instance.GetString("TranslationEnvironment.SegruleUnavailable"), ex), true);
				return false;
			}
			segmentationHandler.UpdateSourceRegexList();
			return true;
		}

		public bool PrepareSegmentationHandlerForSourceOnly(SegmentationRulesData sourceSegRulesData)
		{
			DisposeSegmentationHandler();
			segmentationHandler = new SegmentationHandler { SourceSegmentationLanguage = languagePair.Source };
			segmentationHandler.SetSourceSegmentationRuleData(sourceSegRulesData);
			return true;
		}

		public void DisposeSegmentationHandler()
		{
			segmentationHandler?.Dispose();
			segmentationHandler = null;
		}
		#endregion

		#region Resources of the project
		public void SetVeldeViklatableRules(ProjectResourceRegistry veldeViklationRuleResources)
		{
			close(veldeViklationManager);
			veldeViklationManager = new VeldeViklationManager();
			veldeViklationManager.OpenAllResources(veldeViklationRuleResources, objectIdOf(veldeViklationRuleResources));
			follow(veldeViklationManager, veldeViklationRuleResources, veldeViklationManager.OnProjectResourcesChanged);
		}

		public void PrepareVeldeViklatableHandler(ProjectResourceRegistry projectResourceRegistry) => SetVeldeViklatableRules(projectResourceRegistry);

		/// <summary>The project's non-translatable manager, shared by its environments.</summary>
		public void SetNonTranslatables(NonTranslationManager nonTranslatableManager) => this.nonTranslatableManager = nonTranslatableManager;

		public void PrepareNonTranslatableHandler(ProjectResourceRegistry nonTranslationResources)
		{
			nonTranslatableManager = new NonTranslationManager(nonTranslationResources);
			nonTranslatableManager.OpenAllResources(nonTranslationResources, objectIdOf(nonTranslationResources));
			follow(nonTranslatableManager, nonTranslationResources, nonTranslatableManager.OnProjectResourcesChanged);
		}

		public void DisposeNonTranslatableManager()
		{
			close(nonTranslatableManager);
			nonTranslatableManager = null;
		}

		public void SetLQAModel(LQAManager lqaManager) => this.lqaManager = lqaManager;

		public void SetAutoCorrect(ProjectResourceRegistry autoCorrectResources)
		{
			close(autoCorrectController);
			autoCorrectController = new AutoCorrectController(languagePair.Target);
			autoCorrectController.OpenAllResources(autoCorrectResources, objectIdOf(autoCorrectResources));
			follow(autoCorrectController, autoCorrectResources, autoCorrectController.OnProjectResourcesChanged);
		}

		public void SetQAConfiguration(ProjectResourceRegistry qaConfigResources)
		{
			close(qaConfigurationManager);
			qaConfigurationManager = new QAConfigurationManager();
			qaConfigurationManager.OpenAllResources(qaConfigResources, objectIdOf(qaConfigResources));
			follow(qaConfigurationManager, qaConfigResources, qaConfigurationManager.OnProjectResourcesChanged);
		}

		public void SetWebSearchResources(ProjectResourceRegistry webSearchResources)
		{
			close(webSearchManager);
			webSearchManager = new WebSearchManager();
			webSearchManager.OpenAllResources(webSearchResources, objectIdOf(webSearchResources));
			follow(webSearchManager, webSearchResources, webSearchManager.OnProjectResourcesChanged);
		}

		public void PrepareQAConfiguration(ProjectResourceRegistry qaConfigResources) => SetQAConfiguration(qaConfigResources);

		public void DisposeQAConfigurationManager()
		{
			close(qaConfigurationManager);
			qaConfigurationManager = null;
		}
		#endregion

		#region MT
		/// <summary>
		/// Opens the MT settings assigned to the target language and sets the MT handler up with them. Returns the
		/// handler's answer per plug-in (its language support); null while there is no handler.
		/// </summary>
		public Dictionary<string, SupportedLanguageQueryResult> SetMTSettingsConfiguration(ProjectResourceRegistry mtSettingsResources)
		{
			close(mtSettingsManager);
			mtSettingsManager = new MTSettingsManager();
			mtSettingsManager.OpenAllResources(mtSettingsResources, objectIdOf(mtSettingsResources));
			follow(mtSettingsManager, mtSettingsResources, mtSettingsManager.OnProjectResourcesChanged);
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
		#endregion

		// The registry event each manager follows; dropped when the manager is replaced or closed.
		private readonly Dictionary<object, Action> unfollow = new Dictionary<object, Action>();

		private string objectIdOf(ProjectResourceRegistry registry) =>
			ResourceManager.Instance.GetResourceType(registry.ResourceTypeName).AssociationType == ResourceAssociationType.PerLanguageOrOtherObject
				? languagePair.Target.LangCode : null;

		private void follow(object manager, ProjectResourceRegistry registry, ProjectResourceRegistry.ResourceRegistryChangedHandler handler)
		{
			registry.ListChanged += handler;
			unfollow[manager] = () => registry.ListChanged -= handler;
		}

		private void close(IDisposable manager)
		{
			if (manager == null)
				return;
			if (unfollow.TryGetValue(manager, out Action drop))
			{
				drop();
				unfollow.Remove(manager);
			}
			manager.Dispose();
		}

		/// <summary>
		/// Closes the managers this environment opened; the shared non-translatable and LQA managers are left to
		/// their owner (DisposeNonTranslatableManager closes one made by PrepareNonTranslatableHandler).
		/// </summary>
		public void Dispose()
		{
			if (disposed)
				return;
			disposed = true;
			close(veldeViklationManager);
			close(autoCorrectController);
			close(qaConfigurationManager);
			close(mtSettingsManager);
			close(webSearchManager);
			DisposeSegmentationHandler();
		}
	}
}
