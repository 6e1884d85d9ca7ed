using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;

namespace RentaZo
{
    namespace ApplicationFramework
    {
        /// <summary>
        /// Enables low-level access to our keyboard.
        /// </summary>
        public static class KeyboardController
        {
            /// <summary>
            /// Preserves left Shift keypressed
            /// </summary>
            static bool leftShiftwasUsed = true;

            /// <summary>
            /// <para>The keybd_event function synthesizes a keystroke. The system can
            /// use such a synthesized keystroke to generate a WM_KEYUP or WM_KEYDOWN
            /// message. The keyboard driver's interrupt handler calls the keybd_event
            /// function.</para>
            /// <para>An application can simulate a keystroke by using
            /// keybd_event. An application can also use the MapVirtualKey and SendInput
            /// functions to synthesize keyboard input.</para>
            /// </summary>
            /// <param name="bVk">
            /// <para>Specifies a virtual-key code. The code must be a value in the range
            /// 1 to 254. For a complete list, see Virtual-Key Codes.</para>
            /// </param>
            /// <param name="bScan">
            /// <para>Specifies a hardware scan code for the key. The scan code can be a
            /// value in the range 0 to 255.</para>
            /// </param>
            /// <param name="dwFlags">
            /// <para>Specifies various aspects of function operation. This
            /// parameter can be one or more of the following values.</para>
            /// <para>KEYEVENTF_EXTENDEDKEY The scan code is preceded by a prefix byte
            /// having the value 0xE0 (224) when translating the scan code to a virtual-key
            /// code.</para>
            /// <para>KEYEVENTF_KEYUP If specified, the key is being released. If not
            /// specified, the key is being pressed.</para>
            /// </param>
            /// <param name="dwExtraInfo">
            /// <para>Specifies an additional 32-bit value associated with the key stroke.
            /// </para>
            /// </param>
            [DllImport("user32.dll", SetLastError = true)]
            [SecuritySafeCritical]
            public static extern void keybd_event(byte bVk, byte bScan, uint dwFlags, uint dwExtraInfo);

            /// <summary>
            /// In the returned short, the high bit (0x8000) is set while the key is held down.
            /// </summary>
            [DllImport("User32")]
            [SecuritySafeCritical]
            static extern short GetKeyState(int vk);
 
            private const byte KEYEVENTF_EXTENDEDKEY = 0x01;
            private const uint KEYEVENTF_KEYUP = 0x0002;
            private const byte VK_SHIFT = 16;
            private const byte VK_CONTROL = 17;
            private const byte VK_LCONTROL = 162;
            private const byte VK_RCONTROL = 163;
            private const byte VK_RETURN = 13;
            private const byte VK_RSHIFT = 161;
            private const byte VK_RMENU = 165;
            private const byte VK_MENU = 18;	// ALT key
            private const byte VK_X = 88;
            private const byte VK_C = 67;
            private const byte VK_V = 86;
            private const byte VK_DELETE = 46;
            private const byte VK_SCROLL = 145;
            private const byte SCAN_SCROLLLOCK = 69;

            /// <summary>
            /// Recognize a keystroke.
            /// </summary>
            /// <param name="keys">Keys we recognized.</param>
            /// <param name="scanCode">Scan code we recognized.</param>
            /// <returns>True if we recognized an action for the keystroke.</returns>
            public static bool HandleKeyDown(Keys keys, byte scanCode)
            {
                // Split the key value into its modifier flags and its bare key code, so each can
                // be compared separately.
                Keys mods = keys & Keys.Modifiers;
                Keys keyCode = keys & Keys.KeyCode;
                //Save wich shift key was pressed. We need this because it is not always possible 
                //to determine which shift key is pressed. (WinKey.Lshift and WinKey.Rshift anomaly )
                //Might not work for non US versions of Os

                if (keyCode == Keys.ShiftKey)
                {
                    // The scan code tells the left and right Shift apart. Any other scan code
                    // leaves the stored value unchanged.
                    if (scanCode == 42) leftShiftwasUsed = true;
                    if (scanCode == 54) leftShiftwasUsed = false;
                }

                bool altGrUsed = false;
                if (mods == (Keys.Control | Keys.Alt))
                {
                    //Both Ctrl and Alt was used -> AltGr was used and should be handled at system level
                    // we must check which key is pressed e.g Left or Right Control-Left or Right Alt
                    // because for example Left Alt+ 0 doesn't work in Console

                    bool rAltIsDown = (GetKeyState(VK_RMENU) & 0x8000) == 0x8000;
                    // Only right Alt together with left Control counts as AltGr. Other Ctrl+Alt
                    // combinations still go to the shortcut handler.
                    bool lcontrolIsDown = (GetKeyState(VK_LCONTROL) & 0x8000) == 0x8000;
                    altGrUsed = rAltIsDown && lcontrolIsDown;
                }

                bool commandRecognized = false;
                if (!altGrUsed)
                {
                    // Registered command shortcuts take priority over the clipboard key mappings
                    // below.
                    commandRecognized = CommandManager.Instance.CommandShortcutManager.HandleKeyDown(keys);
                }
                if (commandRecognized) return true;

                // Shift+Delete is turned into Ctrl+X. Shift is released first so the target sees
                // Ctrl+X and not Ctrl+Shift+X.
                if (mods == Keys.Shift && keyCode == Keys.Delete)
                {
                    
                    if (leftShiftwasUsed ) keybd_event(VK_SHIFT, 0, KEYEVENTF_KEYUP, 0);
                    else keybd_event(VK_SHIFT, 0, KEYEVENTF_KEYUP | KEYEVENTF_EXTENDEDKEY, 0);
                    
                    keybd_event(VK_CONTROL, 0, 0, 0);
                    keybd_event(VK_X, 0, 0, 0);
                    keybd_event(VK_X, 0, KEYEVENTF_KEYUP, 0);
                    keybd_event(VK_CONTROL, 0, KEYEVENTF_KEYUP, 0);

                    // Shift is pressed again so that the real key still being held matches the
                    // system key state. The extended flag selects the right Shift.
                    if (leftShiftwasUsed) 
                        keybd_event(VK_SHIFT, 0, 0, 0);
                    else 
                        keybd_event(VK_RSHIFT, 0, KEYEVENTF_EXTENDEDKEY, 0);

                    return true;
                }

                // Ctrl+Insert becomes Ctrl+C. Only C is sent, because the user is still holding
                // Control.
                if (mods == Keys.Control && keyCode == Keys.Insert)
                {
                    keybd_event(VK_C, 0, 0, 0);
                    keybd_event(VK_C, 0, KEYEVENTF_KEYUP, 0);

                    return true;
                }

                // Shift+Insert becomes Ctrl+V, with the same Shift release and re-press as the cut
                // case.
                if (mods == Keys.Shift && keyCode == Keys.Insert)
                {
                    if (leftShiftwasUsed) keybd_event(VK_SHIFT, 0, KEYEVENTF_KEYUP, 0);
                    else keybd_event(VK_SHIFT, 0, KEYEVENTF_KEYUP | KEYEVENTF_EXTENDEDKEY, 0);

                    keybd_event(VK_CONTROL, 0, 0, 0);
                    keybd_event(VK_V, 0, 0, 0);
                    keybd_event(VK_V, 0, KEYEVENTF_KEYUP, 0);
                    keybd_event(VK_CONTROL, 0, KEYEVENTF_KEYUP, 0);

                    if (leftShiftwasUsed) 
                        keybd_event(VK_SHIFT, 0, 0, 0);
                    else 
                        keybd_event(VK_RSHIFT, 0, KEYEVENTF_EXTENDEDKEY, 0); 
                   
                    return true;
                }

                return false;
            }

            /// <summary>
            /// If set to false, SimulatePressScrollLock won't do anything.
            /// </summary>
            public static bool RealScrollLockPress
            {
                get
                {
                    return realScrollLockPress;
                }
                set
                {
                    realScrollLockPress = value;
                } // set
            }
            private static bool realScrollLockPress = true;

            /// <summary>
            /// Simulates one press of the Scroll Lock button by sending the corresponding
            /// keydown and keyup events to the OS.
            /// </summary>
            public static void SimulatePressScrollLock()
            {
                // Both key down and key up are sent, so the Scroll Lock state toggles once per
                // call.
                if (!realScrollLockPress)
                    return;
                keybd_event(VK_SCROLL, SCAN_SCROLLLOCK,
                     0, 0);
                keybd_event(VK_SCROLL, SCAN_SCROLLLOCK,
                     KEYEVENTF_KEYUP, 0);
                realScrollLockPress = false;
            }
        } // class KeyboardController
    } // ApplicationFramework namespace
} // RentaZo namespace
