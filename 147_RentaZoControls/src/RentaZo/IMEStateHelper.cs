/*
 * Keeps one static flag saying whether text input should use the IME's native conversion mode, and
 * pushes that choice onto a Windows Forms text box through Imm32 calls. HandleIMEChange is fed WPF
 * input method state-change events. It ignores any change whose call stack contains key, mouse or
 * focus handlers, updates the flag from the event, then opens or closes the box's IME context to
 * match. GetCurrentIMEContext hands out the flag's current value, so it reflects whichever box
 * last saw an accepted change.
 */
using RentaZo.Controls.EditBox;
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Input;

namespace RentaZo
{
    public static class IMEStateHelper
    {
        [DllImport("Imm32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr ImmGetContext(IntPtr hWnd);

        [DllImport("Imm32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr ImmAssociateContext(IntPtr hWnd, IntPtr hIMC);

        [DllImport("Imm32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr ImmReleaseContext(IntPtr hWnd, IntPtr context);

        [DllImport("Imm32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr ImmGetConversionStatus(IntPtr hIMC, out ConversionMode dwConversion, out uint dwSentence);

        [DllImport("Imm32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr ImmSetConversionStatus(IntPtr hIMC, ConversionMode dwConversion, uint dwSentence);

        [DllImport("Imm32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr ImmSetOpenStatus(IntPtr hIMC, int fOpen);

        /// <summary>
        /// Only the lowest bit is used: 0 asks ImmSetConversionStatus for alphanumeric input, 1 for
        /// native.
        /// </summary>
        [Flags]
        private enum ConversionMode : uint
        {
            IME_CMODE_ALPHANUMERIC = 0x00, // false
            IME_CMODE_NATIVE = 0x01, // true
        }

        /// <summary>
        /// Shared by every text box passed in; it starts false, so GetCurrentIMEContext reports
        /// non-native until an accepted change says otherwise.
        /// </summary>
        private static bool isNative = false;

        public static ImeContext GetCurrentIMEContext()
        {
            var context = new ImeContext(isNative);
            return context;
        }

        public static void HandleIMEChange(TextBox textBox, InputMethod inputMethod, InputMethodStateChangedEventArgs e)
        {
            if (inputMethod == null) return;

            var stackTrace = new StackTrace();

            // The stack is captured once here and reused for the Japanese check below.
            if (!IsIMEChangeFromUserAction(stackTrace)) return;

            if (e.IsImeConversionModeChanged)
            {
                if (inputMethod.ImeConversionMode.HasFlag(ImeConversionModeValues.Native)) // Native - on
                {
                    isNative = true;
                }
                else
                {
                    isNative = false;
                }
            }

            // Checked after the conversion-mode branch, so when both flags change the on/off state
            // decides: conversion Native with state Off leaves the flag false.
            if (e.IsImeStateChanged)
            {
                if (inputMethod.ImeState == InputMethodState.On)
                {
                    isNative = true;
                }
                else
                {
                    isNative = false;
                }
            }

            if (isNative)
            {
                SetConversionModeToNative(textBox);
            }
            else
            {
                SetConverisonModeToAlphanumeric(textBox);
            }

            // Continues only when the on/off state changed and the conversion mode did not.
            if (!e.IsImeStateChanged || e.IsImeConversionModeChanged) return;

            //workaround for Japanese keyboard last character issue
            if (inputMethod.ImeState == InputMethodState.Off && inputMethod.ImeConversionMode.HasFlag(ImeConversionModeValues.Native)) // Native - on
            {
                // Reached when the IME was switched off while still reporting native conversion;
                // the extra alphanumeric reset is applied only when the three-letter language name
                // is "jpn".
                var twoLetterISOLanguageName = InputLanguage.CurrentInputLanguage.Culture.ThreeLetterISOLanguageName;
                if (twoLetterISOLanguageName != "jpn") return;
                if (!IsIMEChangeFromUserAction(stackTrace)) return;
                SetConverisonModeToAlphanumeric(textBox);
            }
        }

        private static void SetConversionModeToNative(TextBox textBox)
        {
            var ptrIMEContext = ImmGetContext(textBox.Handle);
            ImmAssociateContext(textBox.Handle, ptrIMEContext);
            ImmSetOpenStatus(ptrIMEContext, 1);
            // The current conversion value is read and discarded; only the sentence mode is kept
            // and passed back unchanged.
            ImmGetConversionStatus(ptrIMEContext, out ConversionMode conversion, out uint sentence);
            ImmSetConversionStatus(ptrIMEContext, ConversionMode.IME_CMODE_NATIVE, sentence);
            // Mirrors the native choice into the WPF input method so both views agree.
            InputMethod.Current.ImeConversionMode = ImeConversionModeValues.Native;
            InputMethod.Current.ImeState = InputMethodState.On;
            // Every context got from ImmGetContext is released before returning.
            ImmReleaseContext(textBox.Handle, ptrIMEContext);
        }

        private static void SetConverisonModeToAlphanumeric(TextBox textBox)
        {
            var ptrIMEContext = ImmGetContext(textBox.Handle);
            ImmAssociateContext(textBox.Handle, ptrIMEContext);
            ImmSetOpenStatus(ptrIMEContext, 0);
            ImmGetConversionStatus(ptrIMEContext, out ConversionMode conversion, out uint sentence);
            ImmSetConversionStatus(ptrIMEContext, ConversionMode.IME_CMODE_ALPHANUMERIC, sentence);
            // Unlike the native path, the WPF ImeState is left as it was.
            System.Windows.Input.InputMethod.Current.ImeConversionMode = ImeConversionModeValues.Alphanumeric;
            ImmReleaseContext(textBox.Handle, ptrIMEContext);
        }

        private static bool IsIMEChangeFromUserAction(StackTrace stackTrace)
        {
            var stackFrames = stackTrace.GetFrames();
            // Case-insensitive substring match on each frame's method name, so names such as
            // OnKeyDown or SetFocus both count.
            var onKeyMethodCount = stackFrames.Count(f => f.GetMethod().Name.ToLower().Contains("onkey"));
            var onMouseMethodCount = stackFrames.Count(f => f.GetMethod().Name.ToLower().Contains("onmouse"));
            var setFocusMethodCount= stackFrames.Count(f => f.GetMethod().Name.ToLower().Contains("setfocus"));

            // True only when no frame matched any of the three patterns; a single matching frame
            // makes HandleIMEChange ignore the event.
            if (onKeyMethodCount == 0 && onMouseMethodCount == 0 && setFocusMethodCount == 0) return true;

            return false;
        }
    }
}
