/*
 * Manages where indexes live on disk and how an Indexer is opened, created, enumerated and
 * disposed. Open and Create both construct an Indexer over a directory and a combined code,
 * differing only in the boolean passed to the constructor. getAbsolutePath turns a combined code
 * into a "<code>.files" folder name, and EnumerateIndexes reverses that naming when scanning a
 * directory, using GetCorrupt to split the results into healthy and corrupt codes. CommitStarts
 * makes every registered lookup session drop its tokens while holding the sessions write lock.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Xml.XPath;
using System.Collections.Generic;
using System.Reflection.Emit;

using RentaZo.CoreStructures;
using RentaZo.TranslationMemory.Common;
using RentaZo.Common;
using RentaZo.Languages;


using Bridarix.Utils;
using Bridarix.Utils.Threading;
#pragma warning disable 109

namespace RentaZo.Indexing
{
	public partial class Indexer : IDisposable
	{
		protected unsafe virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Resources are released only on the explicit Dispose path; a call with false does
				// nothing here.
				ReleaseResources();
				return;
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
			GC.KeepAlive(this);
		}

		private unsafe static void getAbsolutePath(string path, string combinedCode, NativeStringBuffer* absolutePathImpl)
		{
			// Colons become dots, so "en:fr" maps to "en.fr.files" under path, the form
			// EnumerateIndexes parses back.
			string string2 = combinedCode.Replace(':', '.');
			string2 += ".files";
			string2 = Path.Combine(path, string2);
			NativeModule.AssignString(string2, absolutePathImpl);
		}

		internal unsafe void CommitStarts()
		{
			// The write lock keeps m_LookupSessions from changing while it is iterated.
			using (new WriteLockScope(m_LookupSessionsLock, 500))
			{
				bool flag = false;
				for (int i = 0; i != m_LookupSessions.Count; i++)
				{
					LookupSession lookupSession = m_LookupSessions[i];
					try
					{
						lookupSession.DropTokens();
					}
					catch (Exception ex)
					{
						Log.WriteError("Lookup session failed to drop tokens", ex);
						// The failure is recorded instead of rethrown so that every remaining
						// session still drops its tokens; one exception is raised after the loop.
						flag = true;
					}
				}
				if (flag)
				{
					throw new InvalidProgramException("At least one lookup session failed to drop tokens");
				}
			}
			GC.KeepAlive(this);
		}

		public unsafe static void InitModule(CustomConfig options)
		{
			s_LastUsageRefreshMins = options.LastUsageRefreshMins;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static bool IsCriticalError(int code)
		{
			return NativeModule.IsCriticalError(code);
		}

		public unsafe static Indexer Open(string path, string combinedCode)
		{
			return new Indexer(path, combinedCode, false);
		}

		public unsafe static Indexer Create(string path, string combinedCode)
		{
			return new Indexer(path, combinedCode, true);
		}

		public unsafe static void EnumerateIndexes(string path, out string[] healthyIndexes, out string[] corruptIndexes)
		{
			List<string> list = new List<string>();
			List<string> list2 = new List<string>();
			if (Directory.Exists(path))
			{
				string[] directories = Directory.GetDirectories(path);
				int i = 0;
				// This guard is needed because the do-while body would otherwise index into an
				// empty array.
				if (0 != directories.Length)
				{
					do
					{
						string text = directories[i];
						text = Path.GetFileName(text);
						char[] array = new char[1] { '.' };
						string[] array2 = text.Split(array);
						// "en.files" yields code "en", and "en.fr.files" is rebuilt as "en:fr";
						// folder names of any other shape are skipped.
						if (array2.Length == 2 && array2[1] == "files")
						{
							if (GetCorrupt(path, array2[0]))
							{
								list2.Add(array2[0]);
							}
							else
							{
								list.Add(array2[0]);
							}
						}
						else if (array2.Length == 3 && array2[2] == "files")
						{
							string text2 = array2[1];
							string text3 = array2[0] + ":" + text2;
							if (GetCorrupt(path, text3))
							{
								list2.Add(text3);
							}
							else
							{
								list.Add(text3);
							}
						}
						i++;
					}
					while (i != directories.Length);
				}
			}
			healthyIndexes = list.ToArray();
			corruptIndexes = list2.ToArray();
		}

		private static SegmentXml s_SegmentXml = new SegmentXml();

		/// <summary>
		/// Stays 240 until InitModule copies LastUsageRefreshMins from the options.
		/// </summary>
		private static int s_LastUsageRefreshMins = 240;
	}
}
