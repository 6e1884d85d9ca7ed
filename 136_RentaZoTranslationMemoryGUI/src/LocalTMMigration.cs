/*
 * Migrates a local translation memory to version 5 in place and records the new version, reporting
 * progress from a second thread while the work runs. Convert opens a Migrater on the memory's
 * directory, starts refreshMigrationProgress with a MigrationData bundle, and runs Migrate on the
 * calling thread. Its finally aborts the poller and disposes the Migrater. A non-legacy
 * TMVersionException is handled as a memory that is already converted. The same file holds a
 * generated resource accessor that loads the info bitmap through one shared, lazily created
 * ResourceManager.
 */
using System;
using System.IO;
using Bridarix.Utils;

using RentaZo.TranslationMemory.Common;
using RentaZo.TranslationMemory.GUI;
using RentaZo.Common.ResFx;
using RentaZo.TMEngineWrapper;
using TMVersionException = RentaZo.TMEngineWrapper.TMVersionException;
using RentaZo.Common;
using Bridarix.Utils.Delegates;
using System.Threading;

namespace RentaZo.TranslationMemory.GUI {
	public class LocalTMMigration {
		/// <summary>
		/// Bundles the Migrater and the progress callbacks so they can travel through the single
		/// object argument of a parameterized thread start.
		/// </summary>
		private struct MigrationData {
			public Migrater Migrater;
			public Bridarix.Utils.Delegates.SimpleDelegateIntParam SetMaxProgress;
			public Bridarix.Utils.Delegates.SimpleDelegateIntParam SetProgress;

			public MigrationData( Migrater migrater, SimpleDelegateIntParam setMaxProgress,
				SimpleDelegateIntParam setProgress ) {
				this.Migrater = migrater;
				this.SetMaxProgress = setMaxProgress;
				this.SetProgress = setProgress;
			}
		}
		
		public static bool Convert( TMInfo tminfo, SimpleDelegateIntParam setMaxProgress,
			SimpleDelegateIntParam setProgress ) {
			Log.WriteVerbose( "Try to convert TM: " + tminfo.Name + ", " + tminfo.Guid.ToString() );

			TMGlobalInfo gInfo = TMFunctions.Registry.GetInfo(tminfo.Guid, 0);
			// Version 5 is the target, so a memory already at that version returns at once,
			// without opening the directory or starting a thread.
			if (tminfo.Version == 5) {
				Log.WriteVerbose("TM has already been converted.");
				return true;
			}
			Migrater migrater = null;
			Thread refreshProgressThread = null;
			try {
				try {
					migrater = new Migrater( tminfo.Directory );
				}
				catch ( TMVersionException ) { throw; }
				catch ( Exception ex ) {
					throw new FailedToOpenTMForMigrationException( ex );
				}

				refreshProgressThread = new Thread(refreshMigrationProgress);
				refreshProgressThread.Start(new MigrationData(migrater, setMaxProgress, setProgress));

				migrater.Migrate();
                // Waits at most one second after Migrate returns, about two 500 ms poll cycles, so
                // the poller can pass on a late progress value; the poller has no exit of its own,
                // so the finally ends it.
                refreshProgressThread.Join( 1000 );
				
			} catch (TMVersionException vex) {
				// A legacy memory cannot be converted, so the exception goes to the caller; any
				// other version error records version 5 and reports success.
				if (vex.Legacy) {
					Log.WriteVerbose("TM is not converted, unsupported legacy.");
					throw;
				} else {
					TMFunctions.UpdateTMVersion(tminfo.Guid, 5);
					Log.WriteVerbose("TM has been already converted (detected by exception).");
					return true;
				}
			} finally {
				// Runs on success, on the early return in the catch and on any exception, so the
				// poller never outlives the Migrater it queries.
				if (refreshProgressThread != null) refreshProgressThread.Abort();
				if (migrater != null) migrater.Dispose();
			}
			TMFunctions.UpdateTMVersion(tminfo.Guid, 5);
			Log.WriteVerbose("TM converted.");
			return true;
		}

		static void refreshMigrationProgress( object o ) {
			MigrationData migrationData = (MigrationData) o;
			// The counter never advances, so this polls every 500 ms until Convert aborts the
			// thread.
			for ( int i = 0; i < 100; ) {
				Thread.Sleep( 500 );
				int step;
                step = migrationData.Migrater.GetProgress();
				if ( migrationData.SetProgress != null )
					migrationData.SetProgress( step );
			}
		}

        [Serializable]
        public class FailedToOpenTMForMigrationException : Exception {
            public FailedToOpenTMForMigrationException(Exception innerException)
                : base("Failed to open TM for migration", innerException) { }

          #region Serialization Constructor

          protected FailedToOpenTMForMigrationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
             : base(info, context) { }

          #endregion

        }
        
	}
}

#pragma warning disable CS1591, CS0612, CS3021

namespace RentaZo.TranslationMemory.GUI.Properties {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Created on first access and reused afterwards; the base name must match the
                // embedded resource name.
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("RentaZo.TranslationMemory.GUI.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap info {
            get {
                // A null resourceCulture lets the ResourceManager fall back to the current UI
                // culture.
                object obj = ResourceManager.GetObject("info", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
#pragma warning restore CS1591, CS0612, CS3021
