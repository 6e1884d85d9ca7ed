using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RentaZo.Common
{
  /// <summary>
  /// This class hooks the mouse events of the current thread
  /// and raises the MouseWheel event for wheel messages. To use the
  /// event simply access the static <b>Instance</b> property.
  /// </summary>
  public class MouseWheelHook : IDisposable
  {
    #region Shared Members
    private static MouseWheelHook	instance	= null;
    private static IntPtr			  hHook		= IntPtr.Zero;
    /// <summary>
    /// Held in a static field so the delegate given to native code stays reachable and is not
    /// collected while the hook is installed.
    /// </summary>
    private static HookProc			 hookProc	= null;
    private delegate IntPtr HookProc(int code, IntPtr wParam, IntPtr lParam);
    #endregion

    #region Structs
    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
      public int x;
      public int y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct MOUSEHOOKSTRUCTEX 
    {
      public POINT pt;
      public IntPtr hwnd;
      public uint wHitTestCode;
      public IntPtr dwExtraInfo;
      public IntPtr dwMouseData;
    }

    // values from Winuser.h in Platform SDK.
    const int WH_MOUSE = 7;
    const int HC_ACTION	= 0;

    //see WinUser.h
    public const int WM_MOUSEWHEEL = 0x020A;
    #endregion

    #region DLL imports
    [DllImport("user32.dll")]
    private static extern IntPtr SetWindowsHookEx(int code, HookProc func, IntPtr hInstance, int threadID);

    [DllImport("user32.dll")]
    private static extern bool UnhookWindowsHookEx(IntPtr hhook);

    [DllImport("user32.dll")]
    private static extern IntPtr CallNextHookEx(IntPtr hhook, int code, IntPtr wParam, IntPtr lParam);  
    #endregion

    /// <summary>
    /// Upper 16 bits of l; the wheel delta sits in the high word of the mouse data.
    /// </summary>
    public static UInt16 HIWORD(int l) { return (UInt16)((l >> 16) & 0xffff); }

    #region Singleton
    /// <summary>
    /// The singleton instance of the MouseHook.
    /// </summary>
    public static MouseWheelHook Instance
    {
      get 
      {
        // Not thread-safe; the first access creates and installs the hook on the calling thread.
        if(instance == null)
        {
          instance = new MouseWheelHook();
        }
        return instance;
      }
    }

    ///<summary>
    /// event to get intercepted mouse events
    ///</summary>
    public event MouseEventHandler MouseWheel;

    /// <summary>
    /// Default constructor.
    /// </summary>
    private MouseWheelHook()
    {
      // Must be assigned before Install, which passes hookProc to SetWindowsHookEx.
      hookProc = CoreHookProc;
      Install();
    }
    #endregion

    private static IntPtr CoreHookProc(int code, IntPtr wParam, IntPtr lParam)
     {
      // A negative code means the hook must pass the message on without handling it.
      if (code < 0)
      {
        return CallNextHookEx(hHook, code, wParam, lParam);
      }

      if(code == HC_ACTION)
      {
        if (wParam == (IntPtr) WM_MOUSEWHEEL)
        {
          // lParam points to the hook struct for this mouse message; only wheel messages are read.
          MOUSEHOOKSTRUCTEX mh = (MOUSEHOOKSTRUCTEX)Marshal.PtrToStructure(lParam, typeof(MOUSEHOOKSTRUCTEX));
          // mouseData is a 32-bit field, so only 4 bytes are read at its offset.
          int mouseData = Marshal.ReadInt32(lParam, Marshal.OffsetOf(typeof(MOUSEHOOKSTRUCTEX), "dwMouseData").ToInt32());
          // Delta is passed as a signed word, so downward turns arrive as negative values.
          MouseEventArgs args = new MouseEventArgs(
                                               MouseButtons.None
                                              ,0
                                              ,mh.pt.x
                                              ,mh.pt.y
                                              ,(short)HIWORD(mouseData));

          if(instance != null && instance.MouseWheel != null) 
          {
            instance.MouseWheel(instance, args);
          }
        }
      }

      // Always chained so other hooks on the thread still see the message.
      return CallNextHookEx(hHook, code, wParam, lParam);
    }

    private static void Install()
    {
      // Only one hook is kept at a time; an earlier one is removed first.
      if(hHook != IntPtr.Zero)
      {
        //Uninstall any hooks that might already be installed.
        Uninstall();
      }
      
      // Thread-local hook: only mouse messages of the installing thread are seen.
      int threadId = AppDomain.GetCurrentThreadId();
      //install this thread as a hook
      hHook = SetWindowsHookEx(WH_MOUSE, hookProc, IntPtr.Zero, threadId);

      // Fails loudly rather than leaving a hook that never fires.
      if(hHook == IntPtr.Zero)
      {
        throw new ApplicationException("Failed to install MouseWheelHook, unable to create handle.");
      }
    }

    private static void Uninstall()
    {
      bool returnCode = UnhookWindowsHookEx(hHook);

      if(!returnCode)
      {
        throw new ApplicationException("Failed to uninstall MouseWheelHook, unable to destroy handle.");
      }
      hHook = IntPtr.Zero;
    }

    /// <summary>
    /// Cleans up resources. Called from the destructor, if used.
    /// </summary>
    ~MouseWheelHook()
    {
      Dispose(false);
    }

    /// <summary>
    /// Cleans up resources.
    /// </summary>
    /// <param name="disposing">If false, Dispose was called from the destructor.</param>
    public void Dispose(bool disposing)
    {
      // The finalizer path does nothing, so the hook is removed only by an explicit Dispose.
      if(disposing == false) return;
      if(hHook != IntPtr.Zero)
      {
        //uninstall the hook
        Uninstall();
        hHook = IntPtr.Zero;
      }
    }

    public void Dispose()
    {
      Dispose(true);
      if(instance == this)
      {
        instance = null;
      }
    }
  }
}
