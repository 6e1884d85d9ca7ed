/*
 * Runs machine-translation lookups on the client and reports their results through events.
 * SyncLookupSingle takes an MTLookupSession, marks its options as an interactive lookup and calls
 * the Lookup override. It forwards every returned or thrown exception to LookupError and raises
 * ConcordanceHitReady or HitReady only for a single non-null hit. The session's FinishedWaitHandle
 * is set on every exit, so a thread waiting on it is released. The Lookup override also passes
 * each exception to the application exception handler before it returns or rethrows.
 */
using System;
using RentaZo.TranslationEnvironment.MT.Common;
using RentaZo.CoreStructures;
using RentaZo.TranslationEnvironment.MT.Handlers;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Controls.ResFx;

namespace RentaZo.TranslationEnvironment.MT.Managers.Local {
	using MTLookupSession = RentaZo.TranslationEnvironment.MT.Handlers.MTLookupSession; // 210's older MT/MTLookupSession.cs (internal, RentaZo.TranslationEnvironment.MT) is built beside it for the older MTManager
	public delegate void MTConcordanceHitDelegate(Segment segment, ManualMachineTranslatableHit hit, long lookupSessionId);

	public class ClientMTManager : MTManagerBase, IClientMTManager {

		public event MT.MTConcordanceHitDelegate ConcordanceHitReady;

		public event MTLookupHitDelegate HitReady;
		public event MTLookupErrorDelegate LookupError;
		public event MTLookupEndDelegate LookupEnded;
		public event MTLookupDelegate LookupStarted;

		public ClientMTManager(IMTRegistry mtRegistry)
			: base(mtRegistry) {
		}

		#region private implementation
		public void SyncLookupSingle(object param) {

			MTLookupSession session = param as MTLookupSession;
			MTLookupOptions mtLookupOptions = session.MTLookupOptions;
			// When setup fails the handle is set here, because this return comes before the try
			// whose finally would otherwise set it.
			if (!checkSetup()) {
				session.FinishedWaitHandle.Set();
				return;
			}
			mtLookupOptions.LookupUseCase = MTLookupOptionsCommon.MTLookupUseCase.InteractiveLookup;
			try {
				Exception[] exception;
				MachineTranslatableHit[] hits = Lookup(mtLookupOptions, out exception);
				if (exception != null) {
					foreach (Exception ex in exception) {
						if (LookupError != null)
							LookupError(ex);
					}
				}

				// Zero, several or null hits raise no hit event; the finally still sets the wait
				// handle on this return.
				if (hits == null || hits.Length != 1 || hits[0] == null)
					return;

				if (mtLookupOptions.IsConcordance) {
					// Concordance results are wrapped in a ManualMachineTranslatableHit, and the
					// segment reported is the first source segment.
					if (ConcordanceHitReady != null)
						ConcordanceHitReady(mtLookupOptions.SourceSegments[0], new ManualMachineTranslatableHit(hits[0]), mtLookupOptions.LookupSessionId);
				} else {
					if (HitReady != null)
						HitReady(mtLookupOptions.SourceSegments[0], hits[0], mtLookupOptions.LookupSessionId);
				}
			} catch (Exception ex) {
				if (LookupError != null)
					LookupError(ex);
			} finally {
				session.FinishedWaitHandle.Set();
			}
		}

		protected override MTSettingsData GetMTSettingsData(Guid resourceGuid) {
			try {
				ClientResourceManager.Instance.OpenResource(null, "MTSettings", resourceGuid);
				return (MTSettingsData)ClientResourceManager.Instance.GetData(null, "MTSettings", resourceGuid);
			} finally {
				// Closing in finally releases the opened resource even when GetData throws or the
				// cast fails.
				ClientResourceManager.Instance.CloseResource(null, resourceGuid);
			}
		}

		public override MachineTranslatableHit[] Lookup(MTLookupOptions lookupOptions, out Exception[] exceptions) {
			try {
				MachineTranslatableHit[] result = base.Lookup(lookupOptions, out exceptions);
				if (exceptions != null && exceptions != null) {
					foreach (Exception exception in exceptions) {
						Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(exception, false);
					}
				}
				return result;
			} catch (Exception ex) {
				Bridarix.Utils.Application.ExceptionHandler.Instance.ProcessException(ex, false);
				// The bare throw rethrows with the original stack trace after the exception has
				// been logged.
				throw;
			}
		}

		#endregion

		#region IMTHandler Members
		    
		void IClientMTManager.Setup(RentaZo.Common.LanguagePair languagePair, MTSettingsData mtSettingsData, Guid? resourceGuid) {
			base.Setup(languagePair, mtSettingsData, resourceGuid);
		}
		#endregion
	}
}
