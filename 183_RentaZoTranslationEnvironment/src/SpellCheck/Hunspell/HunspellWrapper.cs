/*
 * Wraps a native Hunspell library behind an abstract base whose relay_ methods are implemented by
 * 32-bit and 64-bit subclasses. LoadLibraryFromPath loads the DLL that matches the process bitness
 * into the shared _library, and CreateWrapper builds the matching subclass for one affix and
 * dictionary file pair. Before each native call the public methods set Utf8Marshaller.Encoding
 * from the session's dictionary encoding. The list-returning calls receive a native string array
 * through a pointer slot, copy it into managed strings and hand it back for freeing. Dispose or
 * the finalizer uninitializes the session once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using Bridarix.Utils;
using Bridarix.Utils.Application;

namespace RentaZo.TranslationEnvironment.SpellCheck.Hunspell
{
	public abstract class HunspellWrapper : IDisposable
	{
		private static string dictionaryPath = Path.Combine(
			Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
			Path.Combine("RentaZo", Path.Combine("Spelling", "Hunspell")));

		/// <summary>
		/// Shared by all instances. It stays zero until a load succeeds, because LoadLibrary
		/// returns zero on failure.
		/// </summary>
		protected static IntPtr _library;

		[SecuritySafeCritical]
		[DllImport("kernel32.dll", EntryPoint = "LoadLibrary")]
		private static extern IntPtr LoadLibrary(string lpFileName);
		protected IntPtr _hunspellSession;

		private bool _isDisposed;

		protected abstract void relay_hunspell_uninitialize(IntPtr hunspellSession);

		protected abstract int relay_hunspell_spell(IntPtr hunspellSession, string word);

		
		public static bool IsLibraryLoaded()
		{
			return _library != IntPtr.Zero;
		}

		public static void LoadLibraryFromPath(string dllPath = "")
		{
			// A second call after a successful load throws, so the library is loaded at most once
			// per process. A failed load leaves _library at zero and the call can be repeated. An
			// empty dllPath leaves just the file name, which Windows then looks up through its
			// normal DLL search.
			if (_library != IntPtr.Zero)
			{
				throw new Exception("Hunspell DLL is already loaded.");
			}

			if (_library == IntPtr.Zero)
			{
				if (Is64BitOS.IsProcess64Bit)
				{
					_library = LoadLibrary(Path.Combine(dllPath, "x64-libhunspell.dll"));
				}
				else
				{
					_library = LoadLibrary(Path.Combine(dllPath, "x86-libhunspell.dll"));
				}
			}
		}

		public static HunspellWrapper CreateWrapper(string dictionaryPath, string affixRulesPath)
		{
			try
			{
				if (Is64BitOS.IsProcess64Bit)
				{
					// The subclasses take the affix path first and the dictionary path second. Any
					// exception during construction makes this method return null.
					return new HunspellWrapper64(affixRulesPath, dictionaryPath);
				}
				else
				{
					return new HunspellWrapper32(affixRulesPath, dictionaryPath);
				}
			}
			catch
			{
				return null;
			}
		}

		#region Destructor and IDisposable interface methods

		~HunspellWrapper()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			// Keeps uninitialize from running twice when both Dispose and the finalizer get here,
			// and SuppressFinalize after an explicit Dispose stops the finalizer from running at
			// all.
			if (_isDisposed) { return; }
			_isDisposed = true;
			relay_hunspell_uninitialize(_hunspellSession);
		}

		#endregion

		#region Public methods
		public bool IsWordSpelledCorrect(string word)
		{
			try
			{
				// Utf8Marshaller.Encoding is set through the type, so it is shared by all
				// sessions, and each call sets it from this session's encoding first.
				Utf8Marshaller.Encoding = Encoding;

				// A native result of 1 means correct. Any exception is swallowed and reported as
				// false, which looks the same as a misspelling.
				return relay_hunspell_spell(_hunspellSession, word) == 1;
			}
			catch (Exception)
			{
			}

			return false;
		}

		public List<string> GetSuggestions(string word)
		{
			try
			{
				Utf8Marshaller.Encoding = Encoding;

				// The native call writes the address of its string array into this pointer-sized
				// slot. The slot is freed once it has been read, the len strings are copied into
				// managed strings, and the native array is released through
				// relay_hunspell_suggest_free. Any exception makes the method return null.
				IntPtr slst = Marshal.AllocHGlobal(IntPtr.Size);
				int len = relay_hunspell_suggest(_hunspellSession, word, slst);
				IntPtr retlist = Marshal.ReadIntPtr(slst); Marshal.FreeHGlobal(slst);
				List<string> retval = Utf8Marshaller.MarshalFromUtf8Array(retlist, len, Encoding);
				relay_hunspell_suggest_free(_hunspellSession, retlist, len);

				return retval;
			}
			catch (Exception)
			{
			}

			return null;
		}

		public List<string> Stem(string word)
		{
			Utf8Marshaller.Encoding = Encoding;

			// Same marshalling and release as GetSuggestions, but exceptions are not caught here.
			IntPtr slst = Marshal.AllocHGlobal(IntPtr.Size);
			int len = relay_hunspell_stem(this._hunspellSession, word, slst);
			IntPtr retlist = Marshal.ReadIntPtr(slst); Marshal.FreeHGlobal(slst);
			List<string> retval = Utf8Marshaller.MarshalFromUtf8Array(retlist, len, Encoding);
			relay_hunspell_suggest_free(_hunspellSession, retlist, len);
			return retval;
		}

		public List<string> Analyze(string word)
		{
			Utf8Marshaller.Encoding = Encoding;

			IntPtr slst = Marshal.AllocHGlobal(IntPtr.Size);
			int len = relay_hunspell_analyze(_hunspellSession, word, slst);
			IntPtr retlist = Marshal.ReadIntPtr(slst); Marshal.FreeHGlobal(slst);
			List<string> retval = Utf8Marshaller.MarshalFromUtf8Array(retlist, len, Encoding);
			relay_hunspell_suggest_free(_hunspellSession, retlist, len);
			return retval;
		}

		public void PutWord(string word)
		{
			Utf8Marshaller.Encoding = Encoding;
			relay_hunspell_add(_hunspellSession, word);
		}
		#endregion

		#region Private methods
		public string Encoding
		{
			get
			{
				// The encoding name is a NUL-terminated byte string held by the native session.
				// Its bytes are counted up to the terminator, copied and decoded as UTF-8, and
				// this happens again on every read.
				IntPtr encodingIntPtr = relay_hunspell_get_dic_encoding(_hunspellSession);
				int len = 0;
				while (Marshal.ReadByte(encodingIntPtr, len) > 0) { len++; }
				byte[] encodingCharArray = new byte[len];
				Marshal.Copy(encodingIntPtr, encodingCharArray, 0, len);
				return System.Text.Encoding.UTF8.GetString(encodingCharArray);
			}
		}

		protected abstract int relay_hunspell_suggest(IntPtr hunspellSession, string word, IntPtr slst);

		protected abstract int relay_hunspell_analyze(IntPtr hunspellSession, string word, IntPtr slst);

		protected abstract void relay_hunspell_suggest_free(IntPtr hunspellSession, IntPtr slst, int len);

		protected abstract int relay_hunspell_stem(IntPtr hunspellSession, string word, IntPtr slst);

		protected abstract int relay_hunspell_add(IntPtr hunspellSession, string word);


		protected abstract IntPtr relay_hunspell_get_dic_encoding(IntPtr hunspellSession);

		#endregion
	}
}
