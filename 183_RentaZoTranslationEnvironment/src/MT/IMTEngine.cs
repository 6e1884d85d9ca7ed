using System;
using System.Drawing;

using RentaZo.CoreStructures;
using RentaZo.MTInterfaces;

namespace RentaZo.TranslationEnvironment.MT
{
	/* The interface the app uses to for machine translation.
	 * Instead of connecting directly to the machine translation services, it connects to MTPlugins providing the above interface. The plugin developer can use preexisting or custom .net or COM components to implement this interface, then help other developers use the MT system by implementing the IMTPlugin interface.
	 *SettingKeys.Description:
	 *The settings store a set of key-value pairs.
	 *The keys are predefined and MUST have a value (at least an 'empty' string) for every instance of MTEngine.
	 *Any additional key-value pair may be passed in to the MT engine straight from the Settings file, however it makes only sense if the MT engine is webCodeProc type of engine. 
	*/
	public interface IMTEngine : IDisposable
	{ 
		IMTPlugin Plugin { get; }
		
		/// <summary>
		/// When true, the engine can correct fuzzy TM matches.
		/// </summary>
		bool SupportsFuzzyCorrection { get; }

		Image SmallIcon { get; }
		/// <summary>
		/// Settings are key-value strings. Predefined keys must have at least an empty value.
		/// </summary>
		void SetProperty(string key, string value);

		/// <summary>
		/// Every lookup goes through a session created by the engine.
		/// </summary>
		ISession CreateLookupSession();

		/// <summary>
		/// Creates a session for storing translations.
		/// </summary>
		ISessionForStoringTranslations CreateStoreTranslationSession();

        /// <summary>
        /// Rich sessions serve the asynchronous batch lookups of the bundles.
        /// </summary>
        IRichSession CreateRichLookupSession();

        /// <summary>
        /// Max degree of parallelism of MT operations.
        /// Without a custom value passed with <seealso cref="SetProperty"/> we fall back to a magic number of 32, maxDOP is equal to this number.
        /// </summary>
        int MaxDegreeOfParallelism { get; }

        /// <summary>
        /// Sets the max degree of parallelism for the current engine's MT operations.
        /// Some of the quavaFen engines prefer the usage of this method over the <seealso cref="SetProperty"/> with a key corresponding to <seealso cref="RentaZo.Addins.Common.MTWeb.WebMTConstants.CustomMaxDop"/> since DOP is an integer.
        /// (A property can only contain a string.)
        /// </summary>
        void SetCustomMaxDegreeOfParallelism(int value);
    }
}
