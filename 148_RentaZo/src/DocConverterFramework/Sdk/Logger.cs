/*
 * Forwards logging calls to Log only on Windows. Initialize calls Log.Initialize and sets the
 * Windows flag there. Every Write method checks that flag first, so on other systems, or before
 * Initialize, each call does nothing. IsInitialized becomes true after Initialize on any system.
 */
using System;
using System.Diagnostics;
using Bridarix.Utils;
using System.Runtime.InteropServices;

namespace RentaZo.DocConverterFramework.Sdk
{
    /// <summary>
    /// Logger is not a thread safe implementation.
    /// Therefore it should be used only in a main thread!
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// Set only by Initialize. While false, every forwarding method returns without logging.
        /// </summary>
        private static bool isWindowsOS;

        /// <summary>
        /// True after Initialize even when logging stays off on a non-Windows system, so it cannot
        /// tell whether messages will be recorded.
        /// </summary>
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Private so no instance is made; all members are static.
        /// </summary>
        private Logger() { }

        /// <summary>
        /// Calling again re-runs Log.Initialize on Windows; no member resets either flag.
        /// </summary>
        public static void Initialize(string defaultSender, string appNameForEventLoggingOnly)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                Log.Initialize(defaultSender, appNameForEventLoggingOnly);
                isWindowsOS = true;
            }
            IsInitialized = true;
        }

        /// <summary>
        /// Passes every argument on unchanged, including throwsInvalidOE and addCallStack, whose
        /// handling is left to Log.
        /// </summary>
        public static void Write(TraceLevel level, string message, string sender = null, string username = null, bool throwsInvalidOE = true, Exception exception = null, bool addCallStack = false)
        {
            if (isWindowsOS)
            {
                Log.Write(level, message, sender, username, throwsInvalidOE, exception, addCallStack);
            }            
        }

        public static void Write(string message)
        {
            if (isWindowsOS)
            {
                Log.Write(message);
            }            
        }
         
        public static void Write(string message, string source, string username)
        {
            if (isWindowsOS)
            {
                Log.Write(message, source, username);
            }
        }

        /// <summary>
        /// The WriteInfo, WriteError, WriteVerbose and WriteWarning overloads each forward to the
        /// Log method of the same name with the same arguments.
        /// </summary>
        public static void WriteInfo(string message)
        {
            if (isWindowsOS)
            {
                Log.WriteInfo(message);
            }
        }
         
        /// <summary>
        /// Only this overload defaults username to null, so a call with just a message and a source
        /// lands here.
        /// </summary>
        public static void WriteInfo(string message, string source, string username = null)
        {
            if (isWindowsOS)
            {
                Log.WriteInfo(message, source, username);
            }
        }
         
        public static void WriteInfo(string message, Exception exc, string source, string username)
        {
            if (isWindowsOS)
            {
                Log.WriteInfo(message, exc, source, username);
            }
        }
         
        public static void WriteInfo(string message, Exception exc)
        {
            if (isWindowsOS)
            {
                Log.WriteInfo(message, exc);
            }
        }
         
        /// <summary>
        /// Forwards to Log's call-stack variant. On other systems no stack is captured either.
        /// </summary>
        public static void WriteErrorWithCallStack(string message)
        {
            if (isWindowsOS)
            {
                Log.WriteErrorWithCallStack(message);
            }
        }

        public static void WriteError(string message)
        {
            if (isWindowsOS)
            {
                Log.WriteError(message);
            }
        }
         
        public static void WriteError(string message, string source, string username)
        {
            if (isWindowsOS)
            {
                Log.WriteError(message, source, username);
            }
        }
         
        public static void WriteError(string message, Exception exc, string source, string username)
        {
            if (isWindowsOS)
            {
                Log.WriteError(message, exc, source, username);
            }
        }
        
        public static void WriteError(string message, Exception exc)
        {
            if (isWindowsOS)
            {
                Log.WriteError(message, exc);
            }
        }
         
        public static void WriteVerbose(string message, Exception exc, string source, string username)
        {
            if (isWindowsOS)
            {
                Log.WriteVerbose(message, exc, source, username);
            }
        }

        public static void WriteVerbose(string message)
        {
            if (isWindowsOS)
            {
                Log.WriteVerbose(message);
            }
        }
         
        public static void WriteVerbose(string message, string source, string username)
        {
            if (isWindowsOS)
            {
                Log.WriteVerbose(message, source, username);
            }
        }
         
        public static void WriteVerbose(string message, Exception exc)
        {
            if (isWindowsOS)
            {
                Log.WriteVerbose(message, exc);
            }
        }

        /// <summary>
        /// The warning overloads match the error and verbose ones one for one: message only, with
        /// source and user, with exception, or with all three.
        /// </summary>
        public static void WriteWarning(string message)
        {
            if (isWindowsOS)
            {
                Log.WriteWarning(message);
            }
        }
         
        public static void WriteWarning(string message, Exception exc, string source, string username)
        {
            if (isWindowsOS)
            {
                Log.WriteWarning(message, exc, source, username);
            }
        }
        
        public static void WriteWarning(string message, string source, string username)
        {
            if (isWindowsOS)
            {
                Log.WriteWarning(message, source, username);
            }
        }
         
        public static void WriteWarning(string message, Exception exc)
        {
            if (isWindowsOS)
            {
                Log.WriteWarning(message, exc);
            }
        }

        /// <summary>
        /// Forwards to Log.Flush on Windows only. Logger itself buffers nothing, so on other
        /// systems there is nothing to flush.
        /// </summary>
        public static void Flush()
        {
            if (isWindowsOS)
            {
                Log.Flush();
            }
        }
    }
}
