using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.IO;

using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.XML;
using Bridarix.Utils;

namespace RentaZo.DocConverters.MIF
{
	internal class TextFlow
	{
	    readonly IFileSystem fileSystem;
		
		/// <summary>
		///Path to the <code>TextFlow</code>'s value file.
		/// </summary>
		public string textFlowValPath;
		
		/// <summary>
		///Stream writer to the value file.
		/// </summary>
		private StreamWriter swTextFlowVal;
		
		///Name of the page that was read from the text file of the first textRect.
		public string pageName;
		
		/// <summary>
		/// Stores the ids of the textRects connected in the TextFlow
		/// </summary>
		public ArrayList textRectIDs;
		
		/// <summary>
		/// <code>true</code> if two types occurred in the TextFlow.
		/// </summary>
		public bool twoTypesErrorOccured;
		
		/// <summary>
		/// Stores wether the textFlow was removed from RentaZo attributes.
		/// </summary>
		public bool removed;
		
		//=========================================================================================================================================

		/// <summary>
		/// Constructor if there is no copy of the TextFlow file, so only generates a file with no content to TempPath catalog.
		/// </summary>
		/// <param name="textFlowPathCatalog">Reference to the text flow files catalog.</param>
		public TextFlow(List<string> textFlowPathCatalog)
		{
		    fileSystem = DocConverterFileSystem.Default;
		    // Each flow gets its own temp file, which is recorded in the shared catalog so the
		    // file can be found and removed later.
		    textFlowValPath = TempPathHelper.GetTempFileNameC();
		
			//Add the path of this TextFlow to the static list
			textFlowPathCatalog.Add(textFlowValPath);
		
			//Open the file stream.
			swTextFlowVal = new StreamWriter(fileSystem.File.Create(textFlowValPath));
		
			pageName = null;
			textRectIDs = new ArrayList();
			twoTypesErrorOccured = false;
			removed = false;
		}
		
		/// <summary>
		/// Constructor if there is a backup of the TextFlow.
		/// </summary>
		/// <param name="textFlowValPath">Path to the valfile.</param>
		/// <param name="pageName">Name of the page the textRects of the textFlow are on.</param>
		/// <param name="textRectIDs">ID-s of the textRects on the page.</param>
		/// <param name="er">The <code>twoTypeErrorOccured</code> attributum.</param>
		/// <param name="removed">Weather this textFlow was removed from the mem attributes.</param>
		/// <param name="textFlowPathCatalog">Reference to the textFlow catalog.</param>
		public TextFlow(String textFlowValPath, String pageName, ArrayList textRectIDs, bool er, bool removed, List<string> textFlowPathCatalog)
		{
            fileSystem = DocConverterFileSystem.Default;
			// The backup is copied to a fresh temp path, so the source file is never written to.
			// This constructor opens no writer, so Append and Close on this instance would fail.
			this.textFlowValPath = TempPathHelper.GetTempFileNameC();
		
			//Add the path of this TextFlow to the static list
			textFlowPathCatalog.Add(this.textFlowValPath);
		
			fileSystem.File.Copy(textFlowValPath, this.textFlowValPath, true);
		
			this.pageName = pageName;
			this.textRectIDs = textRectIDs;
			twoTypesErrorOccured = er;
			this.removed = removed;
		
			//If the rentaZo attribums must be removed from the document.
			if (removed)
			{
				//Remove temporary backup files from the temp directory.
                IOHelper.DeleteFileRetry(this.textFlowValPath);
			}
		}
		
		//=========================================================================================================================================
		
		internal void Append(string p)
		{
			this.swTextFlowVal.Write(p);
		}
		
		internal void Close()
		{
			this.swTextFlowVal.Close();
		}
	}
}
