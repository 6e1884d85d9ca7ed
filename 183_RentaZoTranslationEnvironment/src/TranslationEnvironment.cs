/*
 * Holds the per-language-pair tools of a translation session: segmentation, the VeldeViklation,
 * non-translatable, auto-correct and QA managers, and an optional spelling memory. The managers
 * start null and are created by the Prepare and Set methods, which dispose any manager they
 * replace; the properties for the auto-correct, VeldeViklation, non-translatable and QA managers
 * refresh its resources on each read and throw NullReferenceException if read before it is set.
 * Dispose releases the managers once and calls disposeFollowed to drop the registry subscriptions.
 */
using System;
using System.Windows.Forms;
using RentaZo.Common;
using RentaZo.Common.Doc;
using RentaZo.TranslationEnvironment.SegmentationRules;
using RentaZo.TranslationEnvironment.VeldeViklation;
using RentaZo.TranslationEnvironment;
using RentaZo.TranslationEnvironment.NonTranslatable;
using RentaZo.TranslationEnvironment.AutoCorrect;
using RentaZo.QA;
using RentaZo.Common.ResFx;
using EditBox;

namespace RentaZo.TranslationEnvironment
{
	public partial class TranslationEnvironment : IDisposable, IAutoCorrectEnvironment
	{
        public CommonEnviromentData CommonData;

		private bool disposed;
		private SegmentationHandler segmentationHandler;
		private VeldeViklationManager veldeViklationManager;
		private NonTranslationManager nonTranslatableManager;
		private AutoCorrectController autoCorrectController;
		private QAConfigurationManager qaConfigurationManager;
		/// <summary>
		/// Null when the environment was built with createSpellingMemory false.
		/// </summary>
		private SpellingMemory spellingMemory;
		private LanguagePair languagePair;

		# region Properties

		public LanguagePair LanguagePair
		{
			get { return languagePair; }
		}

		public SegmentationHandler SegmentationHandler
		{
			get { return this.segmentationHandler; }
		}
		
		public VeldeViklationManager VeldeViklationManager
		{
			get
			{
				this.veldeViklationManager.RefreshResources();
				return this.veldeViklationManager;
			}
		}

		public NonTranslationManager NonTranslatableManager
		{
			get
			{
				this.nonTranslatableManager.RefreshResources();
				return this.nonTranslatableManager;
			}
		}

		public SpellingMemory SpellingMemory
		{
			get { return this.spellingMemory; }
		}

		public AutoCorrectController AutoCorrectController
		{
			get
			{
				this.autoCorrectController.RefreshResources();
				return autoCorrectController;
			}
		}

		/// <summary>
		/// Goes through the AutoCorrectController property, so it refreshes the resources too.
		/// </summary>
		public IAutoCorrectController IAutoCorrectController
		{
			get { return this.AutoCorrectController; }
		}

		public QAConfigurationManager QAConfigurationManager
		{
			get
			{
				qaConfigurationManager.RefreshResources();
				return qaConfigurationManager;			
			}
		}
		#endregion

		
		public TranslationEnvironment( LanguagePair langPair, bool createSpellingMemory )
		{
			this.languagePair = langPair;

			if ( createSpellingMemory )
			{
				this.spellingMemory = new SpellingMemory( langPair.Target );
			}
		}

		public TranslationEnvironment( LanguagePair langPair ) : this( langPair, true )
		{
		}

		/// <summary>
		/// The finalizer runs Dispose(false), which touches no manager and only marks the
		/// environment disposed.
		/// </summary>
		~TranslationEnvironment()
		{
			Dispose( false );
		}
		
		#region IDisposable Members
		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		/// <summary>
		/// Only the first call does any work; the MT and web search managers are released by
		/// disposeFollowed.
		/// </summary>
		private void Dispose( bool disposing )
		{
			if( !this.disposed ) 
			{
				if( disposing ) 
				{
					if ( null != this.veldeViklationManager )
						this.veldeViklationManager.Dispose();
					if ( null != this.nonTranslatableManager )
						this.nonTranslatableManager.Dispose();
					if ( null != this.autoCorrectController )
						this.autoCorrectController.Dispose();
					if (this.segmentationHandler != null)
                    this.segmentationHandler.Dispose();
					if ( null != this.qaConfigurationManager )
						this.qaConfigurationManager.Dispose();
					disposeFollowed();
				}
			}
			disposed = true;
		}

		#endregion
		
		/// <summary>
		/// The environment takes the passed manager as its own: Dispose or
		/// DisposeNonTranslatableManager will dispose it.
		/// </summary>
		internal void SetNonTranslatables( NonTranslationManager nonTranslatableManager )
		{
			this.nonTranslatableManager = nonTranslatableManager;
		}

		public bool PrepareSegmentationHandlerForSourceAndTarget(
			ProjectResourceRegistry segmentationRuleResources )
		{
			if ( this.segmentationHandler != null )
			{
				this.DisposeSegmentationHandler();
			}
			// Returns PrepareSegHandler's result; the new handler arrives in the field through the
			// ref.
			return SegmentationRuleHelper.PrepareSegHandler( segmentationRuleResources, ref this.segmentationHandler, this.LanguagePair );
		}

		public bool PrepareSegmentationHandlerForSourceOnly(
			ProjectResourceRegistry segmentationRuleResources )
		{
			if ( this.segmentationHandler != null )
			{
				this.DisposeSegmentationHandler();
			}
			this.segmentationHandler = new SegmentationHandler();
			this.segmentationHandler.SourceSegmentationLanguage = this.LanguagePair.Source;
			this.segmentationHandler.TargetSegmentationLanguage = null;
			// When the rule can't be opened, this returns false with the new handler left in place
			// but its regex list not updated.
			if ( ! SegmentationRuleHelper.OpenSegRule(
				segmentationRuleResources.GetSingleResource( this.LanguagePair.Source.LangCode ), false, this.segmentationHandler ) )
			{
				return false;
			}
			this.segmentationHandler.UpdateSourceRegexList();

			return true;
		}

		public bool PrepareSegmentationHandlerForSourceOnly(
			SegmentationRulesData sourceSegRulesData)
		{
			// Like the registry overload, an existing handler is disposed before it is
			// replaced.
			this.DisposeSegmentationHandler();
			this.segmentationHandler = new SegmentationHandler();
			this.segmentationHandler.SourceSegmentationLanguage = this.LanguagePair.Source;
			this.segmentationHandler.TargetSegmentationLanguage = null;
			this.segmentationHandler.SetSourceSegmentationRuleData(sourceSegRulesData);
			// Unlike the registry overload, it always returns true.
			return true;
		}

		public void DisposeSegmentationHandler()
		{
			if ( this.segmentationHandler != null )
			{
				this.segmentationHandler.Dispose();
				// Clearing the field makes a second call do nothing.
				this.segmentationHandler = null;
			}
		}

		public void DisposeQAConfigurationManager()
		{
			if ( null != this.qaConfigurationManager )
			{
				this.qaConfigurationManager.Dispose();
				this.qaConfigurationManager = null;
			}
		}

		public void DisposeNonTranslatableManager()
		{
			if ( null != nonTranslatableManager )
			{
				nonTranslatableManager.Dispose();
				nonTranslatableManager = null;
			}
		}

		public void PrepareQAConfiguration( ProjectResourceRegistry qaConfigResources )
		{
			// SetQAConfiguration disposes the current QA manager, opens the new one on the
			// registry, for the target language where the resource type is per language, and
			// follows the registry's ListChanged.
			SetQAConfiguration( qaConfigResources );
		}

		public void PrepareNonTranslatableHandler( ProjectResourceRegistry nonTranslationResources )
		{
			// Disposes any existing manager before replacing it.
			this.DisposeNonTranslatableManager();
			// Unlike the Set methods, no registry subscription is recorded here; the registry goes
			// straight to the manager's constructor.
			this.nonTranslatableManager = new NonTranslationManager( nonTranslationResources );
		}
		
		public void PrepareVeldeViklatableHandler( ProjectResourceRegistry projectResourceRegistry )
		{
			this.SetVeldeViklatableRules( projectResourceRegistry );
		}
	}
}
