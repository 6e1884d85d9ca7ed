/*
 * Opens translation memories by directory, pairs each engine handle with its metadata and settings
 * in a TM record, and keeps these in a list for enumeration until Dispose closes them all. The
 * batch Open parses settings text once and shares the result across every TM it opens. Static
 * helpers check directories and language pairs without opening anything, and turn named string
 * meta values into typed custom properties according to a TM's meta scheme.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;

using Bridarix.Utils;
using RentaZo.Common.ResFx;
using RentaZo.TMEngineWrapper;
using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory;
using Language = RentaZo.Languages.Language;


namespace RentaZo.ClientService.Implementation
{
	/// <summary>
	/// A more user-friendly API for opening TMs that takes care of retrieving TM metadata and deals only with high-level types.
	/// Don't forget to Dispose it when you're done with it.
	/// </summary>
	internal class TMHandler : IDisposable, IEnumerable<TMHandler.TM>
	{
		/// <summary>
		/// Every TM opened through this handler, in open order; Dispose closes each one and empties
		/// the list.
		/// </summary>
		private readonly List<TM> _tms = new List<TM>();

		#region Creating
		/// <summary>
		/// Null or empty input returns null, which Open then replaces with defaults. Otherwise the
		/// text is written as UTF-8 into memory and loaded from after its resource header.
		/// </summary>
		private static TMSettings parseTMSettings(string tmSettingsResource)
		{
			// parse the passed-in TM settings
			if (!string.IsNullOrEmpty(tmSettingsResource))
			{
				var tmSettingsResourceHandler = new TMSettingsResourceHandler();
				using (var tmSettingsStream = new System.IO.MemoryStream())
				{
					using (var sw = new System.IO.StreamWriter(tmSettingsStream, Encoding.UTF8))
					{
						sw.Write(tmSettingsResource);
						sw.Flush();

						// Writing left the position at the end, so without this rewind the loader
						// would read nothing.
						tmSettingsStream.Position = 0;
						// With throwIfHeaderNotFound false, content without a resource header is
						// still accepted.
						ResourceManager.Instance.SetPositionAfterHeaderInStream(tmSettingsStream, throwIfHeaderNotFound: false);

						return (TMSettings)tmSettingsResourceHandler.LoadDataContent(tmSettingsStream, null);
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Opens the specified TM.
		/// </summary>
		/// <param name="tmDirectory"></param>
		/// <param name="tmSettings"></param>
		/// <returns></returns>
		public TM Open(string tmDirectory, TMSettings tmSettings = null)
		{
			if (tmDirectory == null) throw new ArgumentNullException("tmDirectory");
			if (tmSettings == null) tmSettings = TMSettings.CreateNewWithDefaults();			

			// Reading the info first means an invalid directory throws before the engine opens the
			// TM, so nothing is added to the list.
			var info = TMOperationsHelper.GetInfoFromEngineBasedOnDir(tmDirectory, true);
			var localTM = RentaZo.TMEngineWrapper.TranslationMemory.Open(tmDirectory);

			var tm = new TM(localTM, info, tmSettings);
			// Tracked so that Dispose closes it; callers should not dispose TMObject themselves.
			_tms.Add(tm);
			return tm;
		}

		/// <summary>
		/// Opens the specified TMs.
		/// </summary>
		/// <param name="tmDirectories"></param>
		/// <param name="tmSettingsResource"></param>
		public void Open(string[] tmDirectories, string tmSettingsResource = null)
		{
			// A null array is rejected; an empty array opens nothing.
			if (tmDirectories == null) throw new ArgumentNullException("tmDirectories");		

			// parse the passed-in TM settings
			var tmSettings = parseTMSettings(tmSettingsResource);

			// open TMs one by one
			foreach (var tmDir in tmDirectories)
			{
				// If one directory throws, TMs opened earlier stay in the list and are still
				// closed by Dispose.
				Open(tmDir, tmSettings);
			}
		}
		#endregion

		#region IEnumerable<TM> Members
		/// <summary>
		/// Gets an enumerator.
		/// </summary>
		/// <returns></returns>
		public IEnumerator<TM> GetEnumerator()
		{
			return _tms.GetEnumerator();
		}

		/// <summary>
		/// Gets an enumerator.
		/// </summary>
		/// <returns></returns>
		IEnumerator IEnumerable.GetEnumerator()
		{
			return _tms.GetEnumerator();
		}
		#endregion

		#region IDisposable Members
		/// <summary>
		/// Closes everything.
		/// </summary>
		public void Dispose()
		{
			foreach (var tm in _tms)
			{
				tm.TMObject.TryDispose();
			}
			// Clearing makes a second Dispose do nothing and leaves enumeration empty.
			_tms.Clear();
		}
		#endregion

		/// <summary>
		/// Stops at the first directory whose info cannot be read.
		/// </summary>
		internal static void VerifyTMsValid(params string[] tmDirectories)
		{
			if (tmDirectories == null) throw new ArgumentNullException("tmDirectories");

			foreach (var tmDir in tmDirectories)
			{
				TranslationMemory.TMOperationsHelper.GetInfoFromEngineBasedOnDir(tmDir, true);	// may throw exception
			}
		}

		internal static void VerifyLangs(string sourceLang, string targetLang, bool allowReverseTM, params string[] tmDirectories)
		{
			foreach (var tmDir in tmDirectories)
			{
				var info = TranslationMemory.TMOperationsHelper.GetInfoFromEngineBasedOnDir(tmDir, true);

				// Example: a TM en→de with documents de→en fails this direct check, and passes the
				// reversed one below only if allowReverseTM is true and the TM allows reverse
				// lookup.
				var matchingLangs = Language.Similar(info.LangCodePair.SourceLangCode, sourceLang) && Language.Similar(info.LangCodePair.TargetLangCode, targetLang);

				if (!matchingLangs)
				{
					if (allowReverseTM && info.AllowReverseLookup)
					{
						matchingLangs = Language.Similar(info.LangCodePair.SourceLangCode, targetLang) && Language.Similar(info.LangCodePair.TargetLangCode, sourceLang);
					}

				}

				// Throws at the first mismatching directory, so later ones are not checked.
				if (!matchingLangs) throw new Exception(String.Format("TM at '{0}' has different source or target language than the documents.", tmDir));
			}
		}

		internal static TMEntryMetadata GetCustomMetas(TMMetaValue[] metas, TMMetaScheme tmScheme)
		{
			if (metas == null) throw new ArgumentNullException("metas");
			if (tmScheme == null) throw new ArgumentNullException("tmScheme");

			var tmMetaData = new TMEntryMetadata();
			foreach (var meta in metas)
			{
				// These three checks sit outside the try, so their messages reach the caller
				// without wrapping.
				if (String.IsNullOrEmpty(meta.FieldName)) throw new Exception("TM custom meta value with empty name.");
				if (meta.Value == null) throw new Exception(String.Format("No value specified for custom meta field {0}.", meta.FieldName));
				if (!tmScheme.IsDefined(meta.FieldName)) throw new Exception(String.Format("TM meta scheme does not define field with name {0}, cannot determine type of value.", meta.FieldName));

				try
				{
					switch (tmScheme[meta.FieldName].PropertyType)
					{
						case TMPropertyTypes.DateTime:
							// Only the round-trip "o" format parses, e.g.
							// "yyyy-MM-ddTHH:mm:ss.fffffffK"; other formats fail and are rewrapped
							// below.
							tmMetaData.Add(new TMCustomProperty(TMPropertyTypes.DateTime, meta.FieldName, DateTime.ParseExact(meta.Value, "o", null)), true);
							break;
						case TMPropertyTypes.Text:
							tmMetaData.Add(new TMCustomProperty(TMPropertyTypes.Text, meta.FieldName, meta.Value), true);
							break;
						case TMPropertyTypes.Number:
							tmMetaData.Add(new TMCustomProperty(TMPropertyTypes.Number, meta.FieldName, int.Parse(meta.Value)), true);
							break;
						case TMPropertyTypes.List:
							// Example: "a;;b;" becomes the list ["a","b"], since empty entries are
							// dropped.
							tmMetaData.Add(new TMCustomProperty(TMPropertyTypes.List, meta.FieldName, meta.Value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries).ToList()), true);
							break;
						case TMPropertyTypes.Bool:
							// Stored as the given string without parsing.
							tmMetaData.Add(new TMCustomProperty(TMPropertyTypes.Bool, meta.FieldName, meta.Value), true);
							break;
						default:
							// An unknown property type is rewrapped below like any parse failure.
							throw new NotSupportedException();
					}
				}
				catch (Exception ex)
				{
					// The message names the field and its expected type, and the original error
					// stays as the inner exception.
					throw new Exception(String.Format("Cannot parse custom meta value for field {0}, type expected is {1}.", meta.FieldName, tmScheme[meta.FieldName].PropertyType), ex);
				}
			}
			return tmMetaData;
		}

		/// <summary>
		/// Represents an opened TM.
		/// </summary>
		internal class TM
		{
			/// <summary>
			/// The TM object.
			/// </summary>
			public readonly RentaZo.TMEngineWrapper.TranslationMemory TMObject;

			/// <summary>
			/// info
			/// </summary>
			public readonly TMInfo Info;

			/// <summary>
			/// settings
			/// </summary>
			public readonly TMSettings Settings;

			/// <summary>
			/// ctor
			/// </summary>
			/// <param name="localTM"></param>
			/// <param name="info"></param>
			/// <param name="settings"></param>
			public TM(RentaZo.TMEngineWrapper.TranslationMemory localTM, TMInfo info, TMSettings settings)
			{
				// Stores the references as given, without null checks.
				TMObject = localTM;
				Info = info;
				Settings = settings;
			}
		}
	}


}
