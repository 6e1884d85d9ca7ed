/*
 * Wraps a direct-edit termbase handler as an application document. Init keeps the given location
 * info and has TBDirectAccessHelper create the handler, and UnInit hands the handler back to it.
 * The info, guid and review properties read from that handler, so they need a successful Init
 * first. Opening a file names the document after its folder, while save, close and cleanup do no
 * work.
 */
using System;
using RentaZo.ApplicationFramework;
using RentaZo.Termbase;
using RentaZo.Termbase.Common;
using RentaZo.Common;
using System.IO;
using System.Windows.Forms;
using RentaZo.Controls;

namespace RentaZo.TBDirectEdit
{
    // This class represents the document that can connect to a direct edit termbase.
	public class TBDirectEditDocument: Document
	{
        private RentaZo.Termbase.Common.ITBDirectEditHandler tbDirectEditHandler;
        private TBGlobalInfo tbInfo; // the info given to Init: its location (Url, Type, OriginalGuid); the handler's Info is the newer TBInfo

        public RentaZo.Termbase.Common.ITBDirectEditHandler TBDirectEditHandler
        {
            get 
            { 
                return tbDirectEditHandler; 
            }
        }

        public RentaZo.Termbase.Common.TBGlobalInfo TBInfo
        {
            get 
            {
                // Merges the handler's current Info with the Url, Type and OriginalGuid kept from
                // Init.
                return TBGlobalInfo.CreateFromTBInfo(((ITBExportHandler)tbDirectEditHandler).Info, tbInfo.Url, tbInfo.Type, tbInfo.OriginalGuid);
            }
        }
		
        public Guid Guid
        {
            get 
            { 
                // The guid comes from the handler's current Info, not from the info stored at
                // Init.
                return ((ITBExportHandler)tbDirectEditHandler).Info.Guid; 
            }
        }

        public bool Reviewable
        {
            get
            {
                return tbDirectEditHandler.IsReviewable;
            }
        }

        public TBDirectEditDocument()
        {
        }

        public override bool OnNewDocument(string name)
        {
            base.Name = name;
            return true;
        }

        public override void OnOpenDocument(object openParam)
        {
            // openParam must be a string path, or this cast throws.
            string tbFileName = (string) openParam;
            WorkingDirectory = Path.GetDirectoryName(tbFileName);

            // For "C:\tb\Main\x.tbx" the directory is "C:\tb\Main", so the name is "Main".
            OnNewDocument(Path.GetFileName(WorkingDirectory));
        }

        // Called when the document is about to be closed.
        public override void OnCloseDocument()
        {
        }

        public override bool OnSaveDocument(string filePath)
        {
            return true;
        }

        public override void OnCleanup(string workingDirectory)
        {
        }

        public bool Init(TBGlobalInfo tbinfo)
        {
            this.tbInfo = tbinfo;
            // tbInfo is kept even when the helper reports failure.
            return TBDirectAccessHelper.InitTBDirectEditHandler(tbinfo, out tbDirectEditHandler);
        }

        public void UnInit()
        {
            // Passes the merged TBInfo, not the stored one, and ref lets the helper replace the
            // handler field.
            TBDirectAccessHelper.UnInitTBDirectEditHandler(this.TBInfo, ref tbDirectEditHandler);
        }

	}
}
