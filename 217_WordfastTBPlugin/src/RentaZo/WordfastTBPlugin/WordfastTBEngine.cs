/*
 * Holds a language pair and hands it to each new termbase session; the engine keeps no other
 * state, so Dispose has nothing to release.
 */
using RentaZo.Addins.Common.DataStructures;
using RentaZo.WordfastCommon;
using RentaZo.TBInterfaces;


namespace RentaZo.WordfastTBPlugin {
	class WordfastTBEngine: EngineBase {
		readonly string targetLangCode;
		readonly string sourceLangCode;

		
		public WordfastTBEngine (string sourceLangCode, string targetLangCode) {
			this.sourceLangCode = sourceLangCode;
			this.targetLangCode = targetLangCode;
		}

		
		public override ISession CreateSession () {
			return new WordfastTBSession (sourceLangCode, targetLangCode);
		}

		public override void Dispose() {
		}
	}
}
