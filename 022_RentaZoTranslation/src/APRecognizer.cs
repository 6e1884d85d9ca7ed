/*
 * Collects the raw AutoPick hits for one source segment by running the tag, URL, acronym and
 * number recognizers in that order, each only when its ImmersiveEditorSettings switch is on. All
 * results go into one untyped list. No filtering is done here; APHitProcessor reads Hits,
 * SourceSegment and TargetLang afterwards.
 */
using System.Collections.Generic;

using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.TranslationEnvironment.Common.Numbers;
using RentaZo.TranslationMemory.Common;
using RentaZo.Termbase.Common;
using RentaZo.Controls.Application;
using RentaZo.Controls.Application.UserSettings;
using RentaZo.Common;

using Bridarix.Utils;

using Microsoft.Extensions.DependencyInjection;
using Segment = RentaZo.CoreStructures.Segment;

namespace RentaZo.Translation
{
	/// <summary>
	/// This class recognizes all the things that can be used in AutoPick.
	/// The recognized items are in the APHitType enum. 
	/// This class doesn't filter hits. It just collects them.
	/// </summary>
	public class APRecognizer
	{
		public const int MaxSourceLength = 6000;

		/// <summary>
		/// Holds hits of several unrelated types, which is why it is typed as object; consumers
		/// test the type of each element.
		/// </summary>
		private List<object> hits = new List<object>();

		public List<object> Hits { get { return this.hits; } }
		public Segment SourceSegment { get; private set; }
		public string TargetLang { get; private set; } // lang code! 

		public APRecognizer( Segment sourceSegment, string sourceLangCode, string targetLangCode, 
			INumberRecognizerFactory numberRecognizerFactory = null )
		{
			this.SourceSegment = sourceSegment;
			this.TargetLang = targetLangCode;

			// Over the limit the hit list stays empty, but SourceSegment and TargetLang are still
			// set.
			if( sourceSegment.FinalPlainText.Length > MaxSourceLength )
			{
				return;
			}
			if( ImmersiveEditorSettings.Instance.APRecTags )
			{
				hits.AddRange( TagRecognizer.Lookup( sourceSegment ) );
			}
			if( ImmersiveEditorSettings.Instance.APRecURLs )
			{
				hits.AddRange( URLRecognizer.Lookup( sourceSegment, true ) ); // also performed on the original view in case of change tracking
			}
			if( ImmersiveEditorSettings.Instance.APRecUpper )
			{
				hits.AddRange( AcronymRecognizer.Lookup( sourceSegment, true ) );
			}
			if( ImmersiveEditorSettings.Instance.APRecNumbers )
			{
				// Numbers are normalized with the source language's default settings and looked up
				// with the target language's override.
				ImmersiveNumberSettings lookupSettings = ImmersiveEditorSettings.Instance.GetNumberFormatOverride( targetLangCode );
				ImmersiveNumberSettings normalizeSettings = ImmersiveEditorSettings.Instance.GetDefaultNumberSettings( sourceLangCode );

				// Without an injected factory, the one registered in the dependency container is
				// used. GetRequiredService throws if none is registered.
				if( numberRecognizerFactory == null )
				{
					numberRecognizerFactory = MSDependencyContainer.Instance.ServiceProvider.GetRequiredService<INumberRecognizerFactory>();
				}
				INumberRecognizer numberRecognizer = numberRecognizerFactory.CreateForLookup( true );
				hits.AddRange( numberRecognizer.Lookup( sourceSegment, normalizeSettings, lookupSettings ) );
			}
		}
	}

}
