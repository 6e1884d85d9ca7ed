using System.Drawing;
using RentaZo.MTInterfaces;

namespace RentaZo.SystranMT
{
	/// <summary>
	/// Shared base for both interface versions. The language pair and options are fixed at
	/// construction, and every session it creates reuses them.
	/// </summary>
	public abstract class EngineBase : RentaZo.MTInterfaces.EngineBase
	{
		protected readonly string srcLangCode;
		protected readonly string trgLangCode;
		protected readonly RentaZo.SystranMT.Options options;

		/// <summary>
		///
		///		we cannot use DI for this object because we do not have Environment constructor argument. We need it
		///		to persist variables.
		///
		/// </summary>
		/// <param name="srcLangCode">Source language code</param>
		/// <param name="trgLangCode">Target language code</param>
		/// <param name="options">Service settings</param>
		internal EngineBase(string srcLangCode, string trgLangCode, Options options)
		{
			this.srcLangCode = srcLangCode;
			this.trgLangCode = trgLangCode;
			this.options = options;
		}

		public override bool SupportsFuzzyCorrection => true;

		public override Image SmallIcon => null;

		/// <summary>
		/// Property names and values are ignored.
		/// </summary>
		public override void SetProperty(string name, string value)
		{
			// no properties for our MT
		}

		public override void Dispose()
		{
			// no resources to dispose
		}

		/// <summary>
		/// Raising this allows more concurrent lookups, and so more simultaneous requests to the MT
		/// server.
		/// </summary>
		public override int MaxDegreeOfParallelism => 10;
	}

	/// <summary>
	/// 	1.) This class doesn't derive from the 12.6 EngineWithBatchCAL, therefor it doesn't support CAL MT precalculation
	/// in rentaZo 2025. If we would like to switch to this option, this class should inherit from CALEngineBase or the other way around,
	/// CALEngineBase should inherit from EngineWithBatchCAL
	///
	/// 	2.) The public keyword is needed for the rentaZo plugin manager disctionary to register the plugins. It cannot obtain this
	/// as an internal type.
	/// </summary>
	public class Engine_v7 : EngineBase
	{
		internal Engine_v7(string srcLangCode, string trgLangCode, Options options) :
			base(srcLangCode, trgLangCode, options)
		{
		}

		public override ISession CreateLookupSession() =>
			new Session_v7(this.srcLangCode, this.trgLangCode, this.options);

		/// <summary>
		/// Storing translations on the server is not offered for either version; callers must not
		/// ask for a store session.
		/// </summary>
		public override ISessionForStoringTranslations CreateStoreTranslationSession()
		{
			throw new System.NotSupportedException();
		}
	}

	/// <summary>
	/// 	1.) This class doesn't derive from the 12.6 EngineWithBatchCAL, therefor it doesn't support CAL MT precalculation
	/// in rentaZo 2025. If we would like to switch to this option, this class should inherit from CALEngineBase or the other way around,
	/// CALEngineBase should inherit from EngineWithBatchCAL
	///
	/// 	2.) The public keyword is needed for the rentaZo plugin manager disctionary to register the plugins. It cannot obtain this
	/// as an internal type.
	/// </summary>
	public class Engine_v8 : EngineBase
	{
		private readonly System.Net.Http.IHttpClientFactory httpClientFactory;

		internal Engine_v8(string srcLangCode, string trgLangCode, Options options, System.Net.Http.IHttpClientFactory httpClientFactory)
			:
				base(srcLangCode, trgLangCode, options)
		{
			this.httpClientFactory = httpClientFactory;
		}

		/// <summary>
		/// Each session gets a new API client built from the settings read at this moment, so URL
		/// or key changes apply to later sessions.
		/// </summary>
		public override ISession CreateLookupSession()
		{
			// Uses the "SystranMTPlugin" named client, not the "SystranMTPlugin.Interactive" one
			// used when retrieving profiles, so each can be configured separately.
			ApiClient.SystranApiClient apiClient = new(
				httpClientFactory.CreateClient("SystranMTPlugin"),
				this.options.GeneralSettings.Url,
				this.options.SecureSettings.ApiKey
				);

			return new Session_v8(this.srcLangCode, this.trgLangCode, this.options, apiClient);
		}

		public override ISessionForStoringTranslations CreateStoreTranslationSession()
		{
			throw new System.NotSupportedException();
		}
	}
}
