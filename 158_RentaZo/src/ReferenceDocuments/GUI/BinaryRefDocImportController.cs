using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.ApplicationFramework;
using RentaZo.ReferenceDocuments;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using RentaZo.TranslationEnvironment.Common;
using RentaZo.Controls;
using Language = RentaZo.Languages.Language;

namespace RentaZo.ReferenceDocuments.GUI
{
	/// <summary>
	/// Imports the files a user picks in the reference document dialog into a corpus as binary
	/// reference documents, one result entry per file.
	/// </summary>
	public class BinaryRefDocImportController: Object
	{
		List<Language> languages = new List<Language>();
		string srcLang;
		List<string> keyWords;
		protected RefDocImportResult[] importResult;

		/// <summary>
		/// With no project, every known language is offered and the first one becomes the
		/// preselected source language, so that list must not be empty.
		/// </summary>
		public BinaryRefDocImportController(ProjectSettingInfos activeProjectInfos)
		{
			if(null != activeProjectInfos)
	        {
		        this.srcLang = activeProjectInfos.SourceLangCode;
		        this.languages.Add(new Language(activeProjectInfos.SourceLangCode));
		        foreach(string lc in activeProjectInfos.TargetLangCodes)
			    {
				    this.languages.Add(new Language(lc));
			    }
	        }
	        else
	        {
		        foreach(string lc in RentaZo.Languages.LanguageData.Languages)
			    {
				    this.languages.Add(new Language(lc));
			    }

		        this.srcLang = this.languages[0].LangCode;
	        }
		}

		/// <summary>
		/// Opens a dialog to let the user select reference documents to upload.
		/// If the user hits "OK", the list of selected reference documents will
		/// be returned. 
		/// </summary>
		protected string[] getFileNamesFromUser()
        {
	        OpenFileDialogRefDocExtender dialog = new
                OpenFileDialogRefDocExtender(RefDocImportModeEnum.EducatedGuess, languages, null);
	        // Only the source language is preset; no target language is passed.
	        dialog.SelectLanguages(srcLang, null);
	        if(dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK || dialog.FileNames.Length == 0)
	        {
		        return null;
	        }
	        // The last used folder is taken from the first selected file and becomes the dialog's
	        // starting folder next time.
	        if(dialog.FileNames.Length > 0)
		        RentaZo.Common.Application.UserApplicationData.Instance.DocumentPath = System.IO.Path.GetDirectoryName(dialog.FileNames[0]);

			// Source language and keywords are read after the dialog closes and apply alike to
			// every selected file.
			this.srcLang = dialog.SourceLanguage.LangCode;
	        this.keyWords = dialog.KeyWords;
	        return dialog.FileNames;
        }

		/// <summary>
		/// Opens a dialog to let the user import files as reference docs.
		/// The user may specify the language of the file and the key words.
		/// If the user gives the go-ahead, then all of the selected binary
		/// documents are added to the current corpus. The language is used
		/// as a constant on all files.
		/// </summary>
		public bool ImportFiles(CorpusInfo ci)
		{
			string[] fileNames = getFileNamesFromUser();
			if(null == fileNames)
				return false;

            // One entry per selected file, indexed like fileNames, so results line up with the
            // files.
            this.importResult = new RefDocImportResult[fileNames.Length];
            // Every file goes through the same adder, and Finish is called once after the loop.
            IDocumentAdder da = CorpusFunctions.GetCorpus(ci).GetDocumentAdder();
			try
			{
			for (int i=0; i<fileNames.Length; i++)
			{
				RefDocInfo refDocInfo = new RefDocInfo();
				refDocInfo.ID = Guid.NewGuid();
				refDocInfo.Name = System.IO.Path.GetFileNameWithoutExtension(fileNames[i]);
				refDocInfo.KeyWords = this.keyWords;
				refDocInfo.DocType = RefDocType.Binary;
				refDocInfo.SourceLangCode = this.srcLang;
				refDocInfo.OriginalExtension = System.IO.Path.GetExtension(fileNames[i]);
				// Only IOException is caught and recorded, so the other files still get imported;
				// any other exception leaves the loop, and Finish still runs.
				try 
				{
					da.AddDocument(refDocInfo, fileNames[i]);
					this.importResult[i].RefDocInfo = refDocInfo;
					this.importResult[i].Success = true;
				} 
				catch (System.IO.IOException ex) 
				{
					this.importResult[i].Exception = ex;
                    this.importResult[i].Success = false;
				}                
			}
			}
			finally
			{
				// Reached even when every file failed, so the method still returns true.
				da.Finish();
			}
			return true;
		}
		
	}
}
