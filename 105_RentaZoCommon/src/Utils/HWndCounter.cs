/*
 * Tracks window creation and destruction in the process through a LocalCbtHook installed by the
 * static constructor. Each created window is logged as "CREA" to hook.txt and stored with a
 * textual call stack, keyed by its handle, and each destroyed one is logged as "DEST" and removed.
 * FlushExistingHandles writes the windows still recorded, with their call stacks, to existing.txt.
 * GetWindowHandlesForCurrentProcess separately asks Windows for the process's GDI and USER object
 * counts.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Security;
using System.Runtime.InteropServices;
using System.Diagnostics;

#endregion Using Directives

namespace RentaZo.Common.Utils
{
	/// <summary>
	/// Counts the Windows handles used by the current process.
	/// This could be useful to check for possible resource leaks.
	/// </summary>
	public class HWndCounter
	{
		/// <summary>
		/// Opened when the class is first used, relative to the current directory, and overwrites
		/// any previous hook.txt.
		/// </summary>
		static StreamWriter swr = new StreamWriter( @".\hook.txt", false );

		sealed class StoredItem
		{
			public MsdnMag.CbtEventArgs e;
			public string callStack;
			public StoredItem( MsdnMag.CbtEventArgs e, string callStack )
			{
				this.e = e;
				this.callStack = callStack;
			}
		}
		static MsdnMag.LocalCbtHook cbtHook = new MsdnMag.LocalCbtHook();
		/// <summary>
		/// Keys are handle values; a second creation with the same handle, if no destroy was seen,
		/// makes Dictionary.Add throw.
		/// </summary>
		static Dictionary<long, StoredItem> existingHandles = new Dictionary<long, StoredItem>();
		static HWndCounter()
		{
			cbtHook.Install();
			cbtHook.WindowCreated += new MsdnMag.LocalCbtHook.CbtEventHandler( cbtHook_WindowCreated );
			cbtHook.WindowDestroyed += new MsdnMag.LocalCbtHook.CbtEventHandler( cbtHook_WindowDestroyed );
		}

		static void cbtHook_WindowDestroyed( object sender, MsdnMag.CbtEventArgs e )
		{
			string s = "DEST ";
			s += e.Handle.ToString() + " ";
			s += e.ClassName;

			swr.WriteLine( s );
			swr.Flush();

			// Removing a handle that was never recorded is a no-op.
			existingHandles.Remove( e.Handle.ToInt64() );
		}

		static void cbtHook_WindowCreated( object sender, MsdnMag.CbtEventArgs e )
		{
			string s = "CREA ";
			s += e.Handle.ToString() + " ";
			s += e.ClassName;
			swr.WriteLine( s );
			swr.Flush();

			string ret = "";
			StackTrace stackTrace = new StackTrace();
			StackFrame[] stackFrames = stackTrace.GetFrames();
			// Builds one "Type.Method" line per frame, ending with the hook callback's callers.
			foreach( StackFrame stackFrame in stackFrames )
			{
				ret += stackFrame.GetMethod().DeclaringType.Name + "." + stackFrame.GetMethod().Name + "\r\n";
			}

			existingHandles.Add( e.Handle.ToInt64(), new StoredItem( e, ret ) );
		}

		[DllImport( "kernel32.dll", CharSet = CharSet.Auto )]
		static extern IntPtr GetCurrentProcess();
		private enum ResourceType
		{
			/// <summary>
			/// These values match the GetGuiResources flags GR_GDIOBJECTS and GR_USEROBJECTS.
			/// </summary>
			Gdi = 0,
			User = 1
		};
		[DllImport( "user32.dll", CharSet = CharSet.Auto )]
		static extern uint GetGuiResources( IntPtr hProcess, uint uiFlags );
		public static int GetWindowHandlesForCurrentProcess( out uint gdi, out uint user )
		{
			// GetCurrentProcess returns a pseudo-handle, which needs no closing.
			IntPtr hCurrentProcess = GetCurrentProcess();

			uint gdiHandles = GetGuiResources( hCurrentProcess, (uint)ResourceType.Gdi );
			uint userHandles = GetGuiResources( hCurrentProcess, (uint)ResourceType.User );
			gdi = gdiHandles;
			user = userHandles;
			// Convert.ToInt32 throws OverflowException if the sum exceeds int.MaxValue.
			return Convert.ToInt32( gdiHandles + userHandles );
		}

		public static void FlushExistingHandles()
		{
			// Local writer, distinct from the static hook.txt writer, that overwrites existing.txt
			// on each call.
			StreamWriter swr = new StreamWriter( @".\existing.txt", false );
			foreach( KeyValuePair<long, StoredItem> item in existingHandles )
			{
				string s = "";
				s += item.Value.e.Handle.ToString() + " ";
				s += item.Value.e.ClassName;

				swr.WriteLine( s );
				swr.WriteLine( item.Value.callStack );
				swr.WriteLine( " -------------------------------- " );
			}
			swr.Flush();
			swr.Close();
		}
	}
}
