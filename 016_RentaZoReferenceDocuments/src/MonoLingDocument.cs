using System;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;
using GenuineChannels.Exceptions;
using RentaZo.ApplicationFramework;
using RentaZo.Common;
using RentaZo.Common.Application;
using RentaZo.Common.GUI;
using RentaZo.DocConverters.XML;
using RentaZo.DocConverterFramework;
using RentaZo.Project;
using RentaZo.ReferenceDocuments.Common;
using RentaZo.ReferenceDocuments.CorpusManager;
using System.Collections.Generic;
using Log = Bridarix.Utils.Log;
using RentaZo.Languages;
using Segment = RentaZo.CoreStructures.Segment;
using Bridarix.Utils.Delegates;
using RentaZo.ReferenceDocuments.GUI;
using RentaZo.CoreStructures;

namespace RentaZo.ReferenceDocuments.Legacy
{
	/// <summary>
	/// Doc header info.
	/// </summary>
	[ Serializable ]
	public class MonoLingDocument: CorpusDocumentBase { // the older IPreviewDataProvider (PreviewPath, _source, ...) is in no part: its members stay public
		#region Data members

		/// <summary>
		/// Set in OnOpenDocument from the document and corpus info; OnSaveDocument skips saving
		/// when it is true.
		/// </summary>
		bool readOnly;
        private List<MonoLingRowData> data;
        private string previewFolder;
        private ReplaceRange replaceRange;
        private DateTime lastChanged = DateTime.MinValue;
        /// <summary>
        /// Keeps the last requested row, so a jump asked for before the control exists can be done
        /// when it is created; -1 means none.
        /// </summary>
        internal int postponedGotoRow = -1;
		private bool editMode;
        private SimpleDelegate fillPreviewSegmentsDelegate;
        private SimpleDelegateIntIntParam fillPreviewSegmentRangeDelegate;

        public DateTime LastChanged {
            get {
                return this.lastChanged;
            }
            set {
                this.lastChanged = value;
            }
        }

        /// <summary>
        /// LastChanged only ever moves forward; an older time leaves it unchanged.
        /// </summary>
        private void ActualizeChanged(DateTime time) {
            this.LastChanged = time > this.LastChanged ? time : this.LastChanged;
        }

		#endregion

		#region Constructor

		/// <summary>
		/// Just an empty ctor.
		/// </summary>
		public MonoLingDocument() { }

        /// <summary>
        /// Creates the object from existing document info.
        /// </summary>
        public MonoLingDocument(RefDocInfo docInfo) {
            // Only monolingual info is accepted, and the info is linked back to this object so
            // that it can find its open document.
            if(docInfo.DocType != RefDocType.Monolingual)
                throw new ArgumentException("DocType is not Monolingual");
            this.DocInfo = docInfo;
            this.Name = docInfo.Name;
            docInfo.Document = this;
        }
		#endregion

		#region IDocument Members

		/// <summary>
		/// Nothing to do on new document.
		/// </summary>
		/// <param name="name">Name of new document.</param>
		override public bool OnNewDocument(string name) {
            this.Name = name;
            return true;
		}

        internal ToolStripItem[] DocStatusStripItems {
            get {
                return statusStripItems;
            }
            set {
                statusStripItems = value;
            }
        }

        protected new MonoLingDocumentControl DocumentControl {
            get {
                return (MonoLingDocumentControl) documentControl;
            }
        }

        /// <summary>
        /// Called when a document is closed.
        /// </summary>
		override public void OnCloseDocument() {
            // The link from the info is cleared first, so the info no longer points at a closed
            // document even if later cleanup fails.
            if (this.DocInfo != null)
                this.DocInfo.Document = null;
            try {
			    if (this.DocumentStorageService != null) {
				    // The handler is removed before Dispose so that a late timeout cannot reach a
				    // closed document.
				    this.DocumentStorageService.OnEditSessionTimeout -= onEditSessionTimeout;
				    this.DocumentStorageService.Dispose();
				    this.DocumentStorageService = null;
			    }
            } catch(Exception e) {
                // Errors while closing the service are logged and not rethrown, so
                // base.OnCloseDocument always runs.
                Log.WriteWarning("Exception eaten when closing a document", e);
            }
            base.OnCloseDocument();
		}

		public bool EditMode {
			get { return editMode; }
			set { editMode = value; }
		}

        /// <summary>
		/// Sets the new editmode of the document.
		/// </summary>
		/// <returns>True if edit mode was successfully set.</returns>
		/// <param name="value">New value.</param>
		public bool SetEditMode(bool value) {
            if (value) {
				if (!this.editMode) {
					try {
						// We are now switching to edit mode.
						if(!this.DocumentStorageService.BeginEditMode(LastChanged)) {
							reloadDocument(true);
							if (!this.DocumentStorageService.BeginEditMode(LastChanged)) {
                                return false;
							}
						} 
					} catch {
                        // Any exception counts as a failure to enter edit mode; the flag stays
                        // false.
                        return false;
					}

					this.editMode = true;

					return true;
				}
				// Already in edit mode: the call succeeds without contacting the server.
				return true;
			} else {
				if (this.editMode) {
					try {
						// We are now switching out of edit mode.
						this.DocumentStorageService.EndEditMode();
					} catch (Exception e) {
						// An unreachable server is only logged; other failures go to the global
						// exception handler. In both cases the local flag is cleared.
						if (ClientCorpusManager.IsServerUnavailableException(e)) {
							Log.WriteError("EndEditMode() failed because server is not available.", e);
						} else {
						    RentazoAppException eInner = new RentazoAppException("EndEditMode() failed", e);
						    RentaZo.Common.Application.ExceptionHandler.Instance.Process(eInner);
						}
					}

					this.editMode = false;

					// Switching edit mode off always returns false, whether or not it was on
					// before.
					return false;
				}

				return false;
			}
		}

		/// <summary>
		/// Opens a document. This method typically loads major data. Later on it will not be called,
		/// so the major data should be kept in memory.
		/// </summary>
		/// <param name="openParam">Opening parameters.</param>
		override public void OnOpenDocument(object openParam) {
			CorpusDocumentOpenParam param = (CorpusDocumentOpenParam) openParam;

            this.DocInfo = param.DocumentInfo;
            this.Name = this.DocInfo.Name;
			this.DocumentStorageService = param.DocumentStorageService;
            // Subscribed here and removed in OnCloseDocument, so every open must be paired with a
            // close.
            this.DocumentStorageService.OnEditSessionTimeout += new EditSessionTimeoutDelegate(onEditSessionTimeout);
			
			try {
                this.Data = new List<MonoLingRowData>();
                DocumentRow[] rows = this.DocumentStorageService.RetrieveDocument();
                for (int i = 0; i != rows.Length; i++) {
                    var rowData = new MonoLingRowData(rows[i]);
                    // LastChanged ends up as the newest row time, which BeginEditMode uses to
                    // check the copy is current.
                    ActualizeChanged(rowData.RowTag.LastChanged);
                    this.Data.Add(rowData);
                }

                // Jump to a specific row if needed.
				if (param.RowIndex != -1)
					GotoRow(param.RowIndex);

                this.previewFolder = this.DocumentStorageService.GetPreviewFolder();
            } catch {
				// BeginEditMode() call has already succeeded, so if we exit now because of a failure,
				// EndEditMode() will be never called.
				if (this.editMode) {
					try {
						this.DocumentStorageService.EndEditMode();
					} catch { }
				}
				throw;
			}

			// Edit mode starts off and is taken only for writable local documents, when BeginEditMode
			// grants it.
			this.editMode = false;
			this.readOnly = this.DocInfo.MyCorpusInfo.ReadOnly || this.DocInfo.ReadOnly;

			if(!this.DocInfo.MyCorpusInfo.ReadOnly && !this.DocInfo.ReadOnly && this.DocumentStorageService.IsLocalDocument) {
				this.editMode = this.DocumentStorageService.BeginEditMode(LastChanged);
			}
		}

		override public void OnCleanup(string workingDirectory) {
		}

		/// <summary>
		/// Performs post-import checks or creation of additional data.
		/// </summary>
		override public void OnAfterImport() { }

		/// <summary>
		/// Document is about to be or should be saved.
		/// </summary>
		/// <param name="onlyDirty">Only dirty data should be saved; it is a simple forced save.</param>
		public void SaveDocument(bool onlyDirty) {
			// onlyDirty is ignored; a full save is always performed.
			OnSaveDocument("");
		}

        /// <summary>
		/// Document is about to be or should be saved.
		/// </summary>
		/// <param name="dummy">Ignored, can be empty.</param>
		override public bool OnSaveDocument(string dummy) {
			// Read-only documents are not saved.
			if (this.readOnly)
				return true;

			// Edits still open in the control are written into Data first, otherwise they would
			// not be saved.
			if (this.DocumentControl != null && !this.DocumentControl.IsDisposed)
				this.DocumentControl.FlushAllEditedData();

			// We have to create the rows, if need be.
			if (!this.DocumentStorageService.StorageDocumentExists) {
				DocumentRow[] rows = new DocumentRow[this.Data.Count];
				for (int i = 0; i != rows.Length; i++) {
					rows[i] = this.Data[i].CreateDocumentRow(i);
					if (rows[i].SourceSegModifTime > this.lastChanged)
						this.lastChanged = rows[i].SourceSegModifTime;
					if (rows[i].TagModifTime > this.lastChanged)
						this.lastChanged = rows[i].TagModifTime;

					this.Data[i].Updated = true;
				}
				this.DocumentStorageService.CreateDocument(rows);
			} else {
				// Without a pending split or join, only dirty rows are sent, one at a time.
				if (replaceRange == null) {
					for (int i=0; i<this.Data.Count; i++) {
						if (this.Data[i].Dirty) {
							DocumentRow doc = this.Data[i].CreateDocumentRow(i);
							RowTagBase tag = null;
							try {
								tag = this.DocumentStorageService.SharpUpdateRow(doc, this.Data[i].RowTag.ContextID, i > 0 ? this.Data[i - 1].SourceSegment : null, i < this.Data.Count - 1 ? this.Data[i + 1].SourceSegment : null, null, null);
							}
							catch {
                                // If a row update fails, the server copy is loaded again and local
                                // changes not yet saved are dropped.
                                return reloadDocument(false);
							}
							this.Data [i].RowTag.LastChanged = tag.LastChanged;
							this.ActualizeChanged(tag.LastChanged);
							this.Data[i].RowTag.UserName = tag.UserName;
							this.Data [i].Updated = true;

                            // The preview is refreshed through BeginInvoke when the control
                            // has a window handle.
                            this.UpdatePreviewSegment(i); 
						}						
					}
				}
				else {
					// After a split or join, the rows from pos to pos+newLen replace oldLen rows
					// on the server; a split of row 4 gives pos 4, old 1, new 2.
					DocumentRow[] newDocumentRows = new DocumentRow[replaceRange.newLen];
					for (int i=0; i<replaceRange.newLen; i++) {
						newDocumentRows[i] = this.Data[replaceRange.pos + i].CreateDocumentRow(replaceRange.pos + i);
					}
					RowTagBase[] tags = null;
					try {
						tags = this.DocumentStorageService.ReplaceRows(new StorageDiffRange[] { new StorageDiffRange((uint)replaceRange.pos, (uint)replaceRange.oldLen, newDocumentRows) })[0];
					}
					catch {
                        return reloadDocument(false);
						
					}
					// The returned tags are assumed to match the new rows in order, starting at
					// pos.
					for (int i=0; i<tags.Length; i++) {
						this.Data[replaceRange.pos + i].RowTag.LastChanged = tags[i].LastChanged;
						this.ActualizeChanged(tags[i].LastChanged);
						this.Data[replaceRange.pos + i].RowTag.UserName = tags[i].UserName;
						this.Data[replaceRange.pos + i].Updated = true;
						
						this.UpdatePreviewSegment(replaceRange.pos + i); 
					}
					// Only one split or join can be pending; a second one before saving overwrites
					// this range.
					this.replaceRange = null;
				}
			}

            return true;
		}

        /// <summary>
        /// Replaces Data with the server copy and shows the first row. On failure the document is
        /// closed and false is returned; silent skips the warning message.
        /// </summary>
        private bool reloadDocument(bool silent) {
            bool success = false;
            try {
                    DocumentRow[] rows = this.DocumentStorageService.RetrieveDocument();
                    if (rows == null)
                        throw new ArgumentNullException();
                    this.Data = new List<MonoLingRowData>();
                    for (int i = 0; i != rows.Length; i++) {
                        var rowData = new MonoLingRowData(rows[i]);
                        ActualizeChanged(rowData.RowTag.LastChanged);
                        this.Data.Add(rowData);
                        // Every row is marked updated so the grid redraws all of them.
                        this.Data[i].Updated = true;
                    }

                    GotoRow(0);
                    // The whole preview is rebuilt, which needs the preview delegates to have been
                    // set and the control to exist.
                    this.DocumentControl.BeginInvoke(this.fillPreviewSegmentsDelegate);
                    success = true;
                }
                catch(Exception exception)
                {
                    String message = "RetrieveDocument() failed.";
                    RentazoAppException eInner = new RentazoAppException(message, exception);
                    RentaZo.Common.Application.ExceptionHandler.Instance.Process(eInner);
                }
            if(success){
                if (!silent) {
                    String message = RentaZoResourceManager.Instance.GetString("ReferenceDocuments.FailedToSaveRetrieveOK.Message");
                    String caption =  RentaZoResourceManager.Instance.GetString("ReferenceDocuments.FailedToSaveRetrieveOK.Caption");
                    MouseCursor.Show();
				    MessageBox.Show(
					    AppModel.Instance.MainWindow, message, caption,
					    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return true;
            }
            // A document that cannot be loaded again is closed rather than left with data that may
            // be wrong.
            MainWindowManager.Instance.OnCloseDocument(this, false);
            return false;

        }

        /// <summary>
        /// Gets or sets <see cref="Data"/> data. This is unfortunately reference data, not value
        /// data. It means that you *always* have to call SaveDocument() afterwards on the PnL 
        /// object if you want to keep anything for yourself.
        /// </summary>
        public List<MonoLingRowData> Data {
            get { return data; }
            set { data = value; }
        }

        /// <summary>
        /// Tries to jump to a specific cell. If the document view is not created yet, will remember the
        /// request and jump later.
        /// </summary>
        /// <param name="rowIndex">Row index.</param>
        override public void GotoRow(int rowIndex) {
            // Remembered even when the control exists.
            postponedGotoRow = rowIndex;

            if (this.DocumentControl != null)
                this.DocumentControl.GotoRow(rowIndex);
        }

        /// <summary>
        /// Returns the reference document type from the descendants.
        /// </summary>
		override public RefDocType RefDocumentType {
			get {
				return RefDocType.Monolingual;
			}
		}

        public void UpdatePreviewSegment(int ix) {
            if (this.DocumentControl == null || this.DocumentControl.IsDisposed || !this.DocumentControl.IsHandleCreated)
                return;
            this.DocumentControl.BeginInvoke(this.fillPreviewSegmentRangeDelegate, ix, 1);
        }

        #endregion
        #region IPreviewDataProvider
        public String PreviewPath {
            get {
                return this.previewFolder;
            }
        }

        public bool IsDynamicView {
            get {
                return false;
            }
        }

        public bool AlignHighLightToTheTop {
            get {
                // The highlight is aligned to the top unless the filter is the v2 XML
                // configuration.
                return this.DocumentStorageService.TagDefinition == null || this.DocumentStorageService.TagDefinition.AlignHighLightToTheTop;
            }
        }

        public bool RawHTMLmode {
            get {
                // Raw HTML mode applies only to filters named "html" or "html-40".
                return this.DocumentStorageService.TagDefinition != null && this.DocumentStorageService.TagDefinition.RawHTMLMode;
            }
        }

        public bool ShowITagsInPreview {
          get {
              return this.DocumentStorageService.TagDefinition == null || this.DocumentStorageService.TagDefinition.ShowITagsInPreview;
          }
        }

        public bool SourceRTL {
          get {
            return LanguageData.IsRTL(this.DocInfo.SourceLangCode); 
          }
        }

        public bool TargetRTL {
          get {
            // Monolingual documents have no target language, so the target uses the source
            // direction.
            return this.SourceRTL; 
          }
        }

        /// <summary>
        /// <see cref="IPreviewDataProvider.ITagPreviewInformationProvider"/>
        /// </summary>
        public IITagPreviewInformationProvider ITagPreviewInformationProvider(String path) {
            // Returns null: the storage keeps no filter configuration now (Corpus.Migrater turned it into the
            // TagDefinition above), so no inline-tag preview filter or converter can be named from it.
            return null;
        }

        #endregion

        #region ISegmentsDataProvider

        public int RowCount {
            get {
                return this.Data.Count;
            }
        }

        /// <summary>
        /// Returns true if there is a segment containing a part with the given part ID in a given row.
        /// </summary>
        public bool HasSegmentPart(int row , int segPartID) {
            foreach(int labelIndex in Data[row].RowTag.StructuralTagLabels) {
                // Negative label indexes mean the part has no label and never match.
                if(labelIndex >= 0 && labelIndex == segPartID) {
                    return true;
                }
            }
            return false;
        }

        public List<int> GetSegmentPartIdxList(int row) {
            return new List<int>(Data[row].RowTag.StructuralTagLabels);
        }

        public List<int> GetSegmentPartIndexesForPreview(int origRowIdx) {
            List<int> l = new List<int>();
            foreach(int ix in this.Data[origRowIdx].RowTag.StructuralTagLabels) {
                if (ix >= 0)
                    l.Add(ix);
            }
            return l;
        }

        public int SegmentCount {
            get {
                return this.Data.Count;
            }
        }

        public Segment _source(int i) {
            return this.Data[i].SourceSegment;
        }

        public Segment _target(int i) {
            // Monolingual rows have no target segment.
            return null;
        }
        public void SetFillPreviewDelegates(SimpleDelegate sd, SimpleDelegateIntIntParam sdii) {
            this.fillPreviewSegmentsDelegate = sd;
            this.fillPreviewSegmentRangeDelegate = sdii;
        }

        public bool SupportsBasicFormatting { get { return true; } }
        #endregion

		#region Segmentation methods
		/// <summary>
		/// Only source splits are supported. A split that does not give exactly two segments
		/// changes nothing and returns false.
		/// </summary>
		public bool SplitSegment(SourceOrTarget column, int rowToBeSplit, int splitPos, int tagNumToPos) {
			Veri.Fy(rowToBeSplit >= 0 && rowToBeSplit < this.Data.Count);
			Veri.Fy(column == SourceOrTarget.Source);
			SegmentSplitResult segments = this.Data[rowToBeSplit].SourceSegment.SplitSegment(splitPos);
			if(segments == null)
				return false;
            // The new second row copies the comment, time and user of the row that was split.
            MonoLingRowTag rowTag = new MonoLingRowTag(this.Data[rowToBeSplit].RowTag.Comment, this.Data[rowToBeSplit].RowTag.ContextID, this.Data[rowToBeSplit].RowTag.LastChanged, this.Data[rowToBeSplit].RowTag.UserName, this.Data[rowToBeSplit].RowTag.FirstStructuralTagLabel, this.Data[rowToBeSplit].RowTag.LastStructuralTagLabel, segments.StartingWS2, this.Data[rowToBeSplit].RowTag.EndingWhitespaces);
			rowTag.Comment = this.Data[rowToBeSplit].RowTag.Comment;
            rowTag.LastChanged = this.Data[rowToBeSplit].RowTag.LastChanged;
            rowTag.UserName = this.Data[rowToBeSplit].RowTag.UserName;
			this.Data[rowToBeSplit].SourceSegment = segments.Part1;
			this.Data[rowToBeSplit].Dirty = true;
			this.Data.Insert(rowToBeSplit + 1, new MonoLingRowData(segments.Part2, rowTag));
			this.Data[rowToBeSplit + 1].Dirty = true;
			// Records the split as one server row replaced by two, to be sent on the next save.
			this.replaceRange = new ReplaceRange(rowToBeSplit, 1, 2);
			return true;
		}

		public bool JoinSegments(int first, int last) {
			if(first == last)
				return true;
			Veri.Fy(first < last);
			// A join needs at least two rows, so first must be before the last row and last must
			// be after row 0.
			Veri.Fy(first >= 0 && first < this.Data.Count - 1);
			Veri.Fy(last > 0 && last <= this.Data.Count - 1);
			SegmentBuilder segments = new SegmentBuilder();
			for(int i = first; i <= last; i++)
				segments.AppendSegment(this.Data[i].SourceSegment);
			// Split positions from the merged parts do not apply to the new segment (the current Segment keeps none).
			this.Data[first].SourceSegment = segments.ToSegment();
			this.Data[first].Dirty = true;
			// Removes rows first+1 to last; joining rows 2 to 4 removes rows 3 and 4.
			this.Data.RemoveRange(first + 1, (last - first + 1) - 1);
			this.replaceRange = new ReplaceRange(first, last - first + 1, 1);
			return true;
		}
		#endregion

        #region Helper classes

		/// <summary>
		/// Helper class that contains information about a row replace that has to be performed.
		/// </summary>
		[ Serializable ]
		internal class ReplaceRange {
			internal int pos;
			internal int oldLen;
			internal int newLen;

			/// <summary>
			/// Call me.
			/// </summary>
			/// <param name="pos">Replace position.</param>
			/// <param name="oldLen">Old length.</param>
			/// <param name="newLen">New length.</param>
			internal ReplaceRange(int pos, int oldLen, int newLen) {
				this.pos=pos;
				this.oldLen=oldLen;
				this.newLen=newLen;
			}
		}
		#endregion

		#region Helper

		/// <summary>
		/// Called when the document loses its edit mode status, because the server cannot refresh
		/// the expiration time and the document changes have to be saved.
		/// </summary>
		private void onEditSessionTimeout() {
			// Only fires while in edit mode; the flag is cleared before anything else so nothing
			// writes under a lost lock.
			Veri.Fy(EditMode);

			this.EditMode = false;

			DocumentControl.ClearEditMode();
            if (reloadDocument(true )) // We have to reload the document, because there may have been
                DocumentControl.UpdateView();// conflicting changes saved.
		}
		#endregion
	}
}
