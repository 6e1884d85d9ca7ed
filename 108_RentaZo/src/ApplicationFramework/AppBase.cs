using System;
using RentaZo.Common;
using RentaZo.Common.ResFx;
using RentaZo.Common.Application;
using RentaZo.Common.Interfaces;
using RentaZo.Controls;
using RentaZo.Framework;
using System.Diagnostics;
using RentaZo.Activator.Common;

namespace RentaZo.ApplicationFramework
{
	/// <summary>
	/// Base class for shared variables, methods and events
	/// that are needed in both client only (mQ) and client
	/// server (mQCS) applications
	/// </summary>
    public abstract class AppBase
    {
        /// <summary>
        /// Fixed at construction; no setter exists, so the import/export location cannot change for
        /// the lifetime of the instance.
        /// </summary>
        private bool serverSideImportExport;

        /// <summary>
        /// Singleton instance that can be accessed thru
        /// this member.
        /// If it is not set accessors throw exception, use <see cref="IsInstanceSet"/>
        /// </summary>
        public static AppBase Instance
        {
            get
            {
                // Null until SetInstance runs, so callers that may run earlier must check
                // IsInstanceSet first instead of catching this.
                if ( instance == null )
                {
                    throw new Exception( "The application singleton instance can be accessed only after creating the instance." );
                }
                return instance;
            }
        }

        /// <summary>
        /// Sets the singleton instance.
        /// Throws exception if it is already set.
        /// </summary>
        /// <param name="app">Application to be set as singleton.</param>
        public static void SetInstance( AppBase app )
        {
            // Only one application object may ever be registered; a second call throws rather than
            // silently replacing the first.
            if ( instance != null )
            {
                throw new Exception( "The application singleton instance already exists." );
            }
            instance = app;
        }

        /// <summary>
        /// Returns whether the instance is set.
        /// </summary>
        /// <returns>Returns true if the instance is set.</returns>
        public static bool IsInstanceSet()
        {
            return instance != null;
        }

        /// <summary>
        /// Never reset to null by the shown code, so after SetInstance the same object is returned
        /// for the rest of the process.
        /// </summary>
        private static AppBase instance;

        /// <summary>
        /// Contructor initializes variables and
        /// creates the doctype manager
        /// </summary>
        /// <param name="serverSideImportExport">import export should be done on server side or not</param>
        public AppBase( bool serverSideImportExport )
        {
            // Assigned before CreateDocTypeManager runs, so an override can already read
            // ServerSideImportExport.
            this.serverSideImportExport = serverSideImportExport;
            GlobalApplicationData.ServerSideImportExport = serverSideImportExport;

            // create the doctype manager
            docTypeManager = CreateDocTypeManager();
        }

        /// <summary>
        /// Set once in the constructor and exposed read-only afterwards.
        /// </summary>
        private DocTypeManager docTypeManager;
        /// <summary>
        /// Creates the doctype manager.
        /// Virtual factory method called from the constructor.
        /// </summary>
        /// <returns>The doctype manager of the application.</returns>
        protected abstract DocTypeManager CreateDocTypeManager();


        /// <summary>
        /// Gets the doctype manager.
        /// </summary>
        public DocTypeManager DocTypeManager
        {
            [DebuggerStepThrough]
            get { return docTypeManager; }
        }


        /// <summary>
        /// Tells callers whether import and export run on the server side (true) or in the client.
        /// </summary>
        public bool ServerSideImportExport
        {
            get { return serverSideImportExport; }
        }
    }
}
