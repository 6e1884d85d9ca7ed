/*
 * Exports translated segments back into an XLIFF file by streaming the segmented working file
 * (.mrd) one node at a time and copying each node into a buffer writer. Open tags are passed to
 * WriteOpenTagToBuffer along with the segments and statuses, which is where translated content
 * enters the output. A second reader over the same file runs in step with the first, so that the
 * label ids inside each target can be collected before that target is written. Per-unit state kept
 * in fields is set on open tags and cleared on end tags: labels, current comment, trans-unit id
 * and segment-marker lists. After the main pass, an optional post-processing pass for WorldServer
 * files or for Vanilla match rates rewrites the buffer, and moveExportedFileToExportPath places
 * the result, zipped or plain.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Globalization;
using Bridarix.Utils;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.CoreStructures;
using System.Linq;
using RentaZo.Common;
using RentaZo.Common.Utils;
using RentaZo.Utils.Zip;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.XLIFF
{
	public partial class XLIFFConverter : CharacterBasedConverterBase, IDocumentExaminer
	{
		/// <summary>
		/// Steps run in a fixed order: empty-file shortcut, whitespace fix, zip extraction, info
		/// file, then the streaming pass, post-processing and the final move. Any exception closes
		/// both the writer and the reader, deletes a partial targetPath, removes the temp folder
		/// and the .mrd2 file, and is rethrown with `throw;` so its stack trace is kept.
		/// </summary>
		public override void ExportDocument( ExSegmentCollection segmentedTextRight, ExTranslationStatusCollection statusCollection, string targetPath, DocumentExportInfo docExportInfo, List<TranslationRowImpl> rows = null )
		{
			string tmpExportPath = null;
			string tagsSerializationDestinationPath = null;

			try
			{
				// The path is rebuilt on every call because a zipped input later appends "2" to
				// it.
				segmentedFilePath = workingDirectory + Path.DirectorySeparatorChar + workingFileName + ".mrd";

				// empty files - especially MS Word which has an additional empty row should be simply moved to the corresponding output file without changes
				bool isXMLEmpty = false;
	            // Emptiness is checked before any XML parsing, and an empty working file is moved
	            // (or compressed) to targetPath as it is.
	            using ( FileSystemStream reader = FileSystem.File.OpenRead( segmentedFilePath ) )
		            isXMLEmpty = XmlHelper.IsEmptyFile( reader );

				if ( isXMLEmpty )
				{
					moveExportedFileToExportPath( targetPath, segmentedFilePath );
					return;
				}

				// The parameter is reassigned because the fix may return a new collection, and
				// every later use, including the field set before the loop, must see the fixed
				// segments.
				segmentedTextRight = FixPossibleWhiteSpaceInconsistencies( segmentedTextRight, docExportInfo.LanguagePair );

				// information
				info = new XLIFFInformation();
				info.XliffFlavor = XLIFFFlavors.Vanilla;
				// The index is used at each trans-unit end to look up the status and segment for
				// the match-rate check, so it must start at zero for each export.
				this.lastUsedSegmentForStateInformationIdx = 0;
				this.dispNontranslatedSegmentsMessage = false;

				tmpFolderPath = IOHelper.GetUniqueSubfolder( TempPathHelper.GetTempPathC(), "xlf" );
				this.FileSystem.Directory.CreateDirectory( tmpFolderPath );

				// handle zip
				if ( !ZipIOHelper.ExtractFile( segmentedFilePath, tmpFolderPath ) )
				{
					this.FileSystem.Directory.Delete( tmpFolderPath, true );
					tmpFolderPath = null;
				}
				else
				{
					IOHelper.MoveFileRetry( Path.Combine( tmpFolderPath, workingFileName + ".mrd" ), Path.Combine( workingDirectory, workingFileName + ".mrd2" ) );
					// Appending "2" turns the ".mrd" path into the ".mrd2" path that was just
					// moved into place.
					this.segmentedFilePath += "2";
				}

				// read info file
				bool hasBOM = readInfoFile();

				// folders
				var targetDir = FileSystem.DirectoryInfo.New(Path.GetDirectoryName( targetPath ));
				if ( !targetDir.Exists )
				{
					targetDir.Create();
				}

				// create catalog for marker segments
				segmentMarkerCatalog = new SegmentMarkerCatalog( workingDirectory );

				// drop non-empty I-tags from segments with non-correctly paired tags (not to show in output)
				if( configuration.DropNonEmptyTagsFromSegWithNotCorrectTagsAtExport )
				{
					// This runs before any reader is opened on segmentedFilePath.
					TagPairingChecker.DropNonEmptyTagsFromSegmentsWithNotCorrectlyPairedTags( segmentedFilePath, segmentedTextRight, this.progressListener, configuration );
				}

				// tmp files
				using ( TempPathHelper.GetTempFileForScope( out tagsSerializationDestinationPath ) )
				{
					bool insideSegSource = false;
					bool insideAltTrans = false;
					bool onlyCDATAOrEmpty = false;

					Encoding encoding = null;

					// Encoding example: when the key is -1, UTF-8 is used and the BOM follows
					// hasBOM. When an explicit key gives UTF-8 but the input had no BOM, a
					// BOM-less UTF8Encoding replaces it. Any other code page is used as it is.
					if( configuration.OutputEncodingKey != -1 )
					{
						encoding = Encoding.GetEncoding( configuration.OutputEncodingKey );
						if( encoding.Equals( Encoding.UTF8 ) && !hasBOM ) encoding = new UTF8Encoding( false );
					}
					else
					{
						encoding = new UTF8Encoding( hasBOM );
					}

					// cteate file
					using ( bufferXml = new CloseTagValidatingXmlTextWriter( this.FileSystem.File.Create( tagsSerializationDestinationPath ), encoding ) )
					using ( orig = new XmlTextReader( new StreamReader( this.FileSystem.File.OpenRead( segmentedFilePath ) ) ) )
					using ( var mred = this.FileSystem.File.OpenRead( segmentedFilePath ) )
					using ( var mrdReader = new XmlTextReader( new StreamReader( mred ) ) )
					{

						sc = segmentedTextRight;
						// Segment counters are reset so that output starts at the first segment.
						segidx = 0; segtagidx = 0;

						// reread is true when orig has already been moved onto an unprocessed node
						// (by WriteOpenTagToBuffer or by the mmq-label loop), so the next
						// iteration handles that node without calling Read. skipMrdRead keeps
						// mrdReader parked while it sits ahead at a target end.
						Boolean reread = false;
						Boolean skipMrdRead = false;
						bool sourceOnlyCDATAOrEmpty = false;
						onlyCDATAOrEmpty = false;
						while ( !orig.EOF )
						{
							if ( this.Cancelled )
							{
								// Cancellation cleans up and returns without writing any output.
								this.CleanupAfterException();
								return;
							}

							if ( !reread )
							{
								orig.Read();
								// info's flavor starts as Vanilla and is updated from each node
								// read, so later flavor checks see the value as of the current
								// node.
								info.UpdateXliffFlavor( orig );

								if ( !skipMrdRead )
								{
									mrdReader.Read();
								}
							}
							else
							{
								reread = false;
							}

							// A final Read at end of document leaves NodeType None, which is
							// ignored. Node types not listed, such as EndEntity, reach default and
							// throw.
							switch ( orig.NodeType )
							{
								case XmlNodeType.CDATA:
									bufferXml.WriteCData( orig.Value );
									break;
								case XmlNodeType.Comment:
									bufferXml.WriteComment( orig.Value );
									break;
								case XmlNodeType.Element:
									switch ( GetProcessingSpecificName( orig ) )
									{
										case "xliff":

											// parsing context for namespace handling
											fileParserContext = this.getFileParserContext( orig );

											// copy this open tag to new xml
											WriteOpenTagToBuffer( false, segmentedTextRight, statusCollection, false );
											break;

										case "source":
											// The source's CDATA marker is remembered because the
											// following target's "empty" marker only counts when
											// the source was CDATA-only.
											if ( orig.MoveToAttribute( "onlyCDATAorEmpty" ) )
											{
												sourceOnlyCDATAOrEmpty = ( orig.Value == "CDATA" );
												orig.MoveToElement();
											}
											else
											{
												sourceOnlyCDATAOrEmpty = false;
											}
											reread = WriteOpenTagToBuffer( false, segmentedTextRight, statusCollection, false );
											break;

										case "file":
											// A file element must name its original, which is kept
											// as currentFileOrigName before the file-specific
											// export runs.
											if ( orig.GetAttribute( "original" ) != null )
											{
												currentFileOrigName = orig.GetAttribute( "original" );
												// add namespaces to parsing context
												addNamespacesToParserContext( orig );
												// handle file-specific export
												ProcessFileExport( docExportInfo.LanguagePair );
											}
											else
											{
												throw new Exception( "Original attribute missing from file tag." );
											}
											break;

										case "target":
											// A new label list and substitution counter for each
											// target, filled from mrdReader below.
											labelsOfCurrentlyExportingTarget = new List<string>();
											mmqSubsProcessedInSegment = 0;
											// Example: a source marked "CDATA" followed by a
											// target marked "empty" gives true. A source without
											// the attribute followed by a target marked "empty"
											// gives false. A target marked "CDATA" gives true in
											// either case.
											if ( orig.MoveToAttribute( "onlyCDATAorEmpty" ) )
											{
												if ( orig.Value == "CDATA" )
												{
													onlyCDATAOrEmpty = true;
												}
												else
												{
													onlyCDATAOrEmpty = ( orig.Value == "empty" && sourceOnlyCDATAOrEmpty );
												}
											}
											else
											{
												onlyCDATAOrEmpty = false;
											}
											orig.MoveToElement();

											// mrdReader is on the same target as orig here. It
											// reads ahead to the matching </target> and collects
											// every mmq-label id, then stays there (skipMrdRead)
											// until orig reaches </target> and stepping resumes.
											if ( !mrdReader.IsEmptyElement )
											{
												skipMrdRead = true;
												while ( mrdReader.LocalName != "target" || mrdReader.NodeType != XmlNodeType.EndElement )
												{
													mrdReader.Read();
													if ( mrdReader.LocalName == "mmq-label" )
													{
														if ( mrdReader.MoveToAttribute( "id" ) )
														{
															labelsOfCurrentlyExportingTarget.Add( mrdReader.Value );
														}
														mrdReader.MoveToElement();
													}
												}
											}

											// Targets pass insideAltTrans and the language pair,
											// so targets inside alt-trans can be told apart from
											// the main target.
											WriteOpenTagToBuffer( false, segmentedTextRight, statusCollection, insideAltTrans, docExportInfo.LanguagePair );
											break;

										case "mmq-label":
											// Consecutive mmq-label elements are consumed from
											// orig in this loop, and every one must carry an id.
											// Only the presence of usemrk counts, not its value.
											// The loop exits on the first other node, and reread
											// makes the next iteration process that node.
											this.currentTransUnitContainedLabels = true;
											LabelMrkUsageList labelMrkUsages = new LabelMrkUsageList();
											while ( GetProcessingSpecificName( orig ).CompareTo( "mmq-label" ) == 0 )
											{
												// get label ID
												if ( orig.MoveToAttribute( "id" ) )
												{
													string labelID = orig.Value;
													// usemrk attribute
													if ( orig.MoveToAttribute( "usemrk" ) )
													{
														labelMrkUsages.AddLabelMrkUsage( labelID, true );
													}
													else
													{
														labelMrkUsages.AddLabelMrkUsage( labelID, false );
													}
												}
												else
												{
													throw new Exception( "ID attribute missing." );
												}

												orig.Read();
												reread = true;
											}

											// write segment markers to segment
											segmentMarkerExportHelper.FillSegmentMarkerTagsFromElementList();

											// mmq-label export
											ProcessMMQLabel( labelMrkUsages, onlyCDATAOrEmpty );
											break;
										case XLIFFConverter.NoteLocationXliffTagName:
											// A note element triggers the comment export, and no
											// open tag for it is written in this branch.
											this.ExportCommentForCurrentTransUnit();
											break;
										default:
											// A new trans-unit clears the label flag and records
											// its id and translate attribute. Only a non-empty
											// unit resets the marker element list.
											if ( GetProcessingSpecificName( orig ).ToLower( CultureInfo.InvariantCulture ) == "trans-unit" )
											{
												this.currentTransUnitContainedLabels = false;
												this.currentTransUnitID = orig.GetAttribute( "id" );
												this.currentTransUnitTranslateAttributeValue = orig.GetAttribute( "translate" );
												if( orig.IsEmptyElement == false )
												{
													segmentMarkerExportHelper.ResetListOfElements();
												}
											}
											if ( string.Equals(GetProcessingSpecificName( orig ).ToLower( CultureInfo.InvariantCulture ), "alt-trans" ) && orig.IsEmptyElement == false )
											{
												insideAltTrans = true;
											}
											// While a marker list exists, a non-empty seg-source
											// starts a fresh list holding one empty segment. Each
											// mrk inside it is appended to the last segment, and
											// an mrk with mtype "seg" opens a further empty
											// segment after itself.
											if ( segmentMarkerExportHelper.IsListOfElementsNull == false )
											{
												// all elements until closing <target> are added to list of elements
												// write segment markers after closing </target>
												if( GetProcessingSpecificName( orig ).ToLower( CultureInfo.InvariantCulture ) == "mrk" || GetProcessingSpecificName( orig ).ToLower( CultureInfo.InvariantCulture ) == "seg-source")
												{
													if( GetProcessingSpecificName( orig ).ToLower( CultureInfo.InvariantCulture ) == "seg-source" && orig.IsEmptyElement == false )
													{
														segmentMarkerExportHelper.ClearListOfElements();
														segmentMarkerExportHelper.AddEmptySegmentToList();
														insideSegSource = true;
													}
													if ( GetProcessingSpecificName(orig ).ToLower( CultureInfo.InvariantCulture ) == "mrk" && insideSegSource == true )
													{
														// all mrk tags are added as a list of elements in segment
														segmentMarkerExportHelper.AddXliffElementToLastSegment( new XLIFFTag( orig ) );
														orig.MoveToElement();
														// except mtype = "seg" which suggests inserting of entirely new segment
														if( orig.MoveToAttribute( "mtype" ) && orig.Value == "seg" )
														{
															segmentMarkerExportHelper.AddEmptySegmentToList();
														}
														orig.MoveToElement();
													}
													orig.MoveToElement();
												}
											}
											// Other elements inside seg-source are recorded too,
											// so each segment keeps its full markup.
											if ( insideSegSource == true &&
												GetProcessingSpecificName( orig ).ToLower( CultureInfo.InvariantCulture ) != "seg-source" &&
												GetProcessingSpecificName( orig ).ToLower( CultureInfo.InvariantCulture ) != "mrk" )
											{
												orig.MoveToElement();
												segmentMarkerExportHelper.AddXliffElementToLastSegment( new XLIFFTag( orig ) );
												orig.MoveToElement();
											}

											// An x element with id "x-mmq-ws" is replaced by its
											// equiv-text written as plain text, and the element
											// itself is not copied.
											if ( orig.LocalName == "x" )
											{
												orig.MoveToAttribute( "id" );
												if ( orig.Value == "x-mmq-ws" )
												{
													orig.MoveToAttribute( "equiv-text" );
													bufferXml.WriteString( orig.Value );
													orig.MoveToElement();
													break;
												}
												else
												{
													orig.MoveToElement();
												}
											}

											// copy all other tags to new xml
											reread = WriteOpenTagToBuffer( false, segmentedTextRight, statusCollection, insideAltTrans );
											break;
									}
									break;
								case XmlNodeType.EndElement:
									// Reaching </target> lets mrdReader resume stepping with orig.
									if ( GetProcessingSpecificName( orig ).ToLower( CultureInfo.InvariantCulture ) == "target" )
									{
										skipMrdRead = false;
									}
									if ( string.Equals(GetProcessingSpecificName( orig ).ToLower( CultureInfo.InvariantCulture ), "alt-trans" ) )
									{
										insideAltTrans = false;
									}
									// Marker state belongs to one main target, so it is cleared
									// after a non-alt-trans </target> that has collected elements.
									if ( GetProcessingSpecificName( orig ).ToLower( CultureInfo.InvariantCulture ) == "target" && 
										segmentMarkerExportHelper.IsListOfElementsNull == false && 
										segmentMarkerExportHelper.IsListOfElementsEmpty == false && 
										insideAltTrans == false )
									{
										segmentMarkerExportHelper.ClearListOfElements();
										segmentMarkerExportHelper.ClearListOfSegmentMarkerTasgs();
									}
									// The placeholder is written just before the trans-unit end
									// tag and only for inserted TM hits. The post-processing pass
									// below runs for Vanilla under the same flag. Example: a
									// MatchRate of 102 is written as "100".
									if ( GetProcessingSpecificName( orig ).ToLower( CultureInfo.InvariantCulture ) == "trans-unit" &&
										configuration.ExportMatchRateOfInsertedMatches && 
										info.XliffFlavor == XLIFFFlavors.Vanilla )
									{
										// match rate is exported for inserted TM matches only in case of Vanilla files, for WorldServer-flavor xliffs no match rate export needed
										bool isCurrentSegmentResultOfInsertedTMHit = this.IsCurrentSegmentResultOfTmHit( (statusCollection[this.lastUsedSegmentForStateInformationIdx].InsertedMatch), segmentedTextRight[this.lastUsedSegmentForStateInformationIdx] );
										if( isCurrentSegmentResultOfInsertedTMHit )
										{
											string transUnitMatchRate = Math.Min( statusCollection[this.lastUsedSegmentForStateInformationIdx].MatchRate, 100 ).ToString();

											bufferXml.WriteStartElement( "mmq-matchrate-placeholder" );
											bufferXml.WriteAttributeString( "match-rate", transUnitMatchRate );
											bufferXml.WriteEndElement( "mmq-matchrate-placeholder" );
										}
									}
									bufferXml.WriteFullEndElement( orig.Name );
									// After a labelled target, this call sets currentComment
									// through its out parameter for a later note element, and the
									// two status values it returns are discarded.
									if ( GetProcessingSpecificName( orig ).ToLower( CultureInfo.InvariantCulture ) == "target" &&
										this.labelsOfCurrentlyExportingTarget != null && this.labelsOfCurrentlyExportingTarget.Count > 0 )
									{
										ExTranslationSegmentStatus statusOfNextSegment;
										bool lockStatusOfNextSegment;

										GetFirstSegmentStatusOfTarget( segmentedTextRight, statusCollection, out statusOfNextSegment, out lockStatusOfNextSegment, out this.currentComment, true);
									}

									// A trans-unit end checks WorldServer consistency, then clears
									// all per-unit state so the next unit starts empty.
									if ( GetProcessingSpecificName( orig ).ToLower( CultureInfo.InvariantCulture ) == "trans-unit" )
									{
										if ( this.currentTransUnitContainedLabels && !this.worldServerExtensionArchitectureFound && this.info.XliffFlavor == XLIFFFlavors.WorldServer )
										{
											throw new ApplicationException( "WorldServer extension architecutre was missing for a trans-unit." );
										}

										this.currentTransUnitContainedLabels = false;
										this.worldServerExtensionArchitectureFound = false;
										this.currentComment = string.Empty;
										this.currentTransUnitTranslateAttributeValue = string.Empty;
										this.labelsOfCurrentlyExportingTarget = null;
									}

									// The flag is cleared first, so the </seg-source> end tag
									// itself is not recorded, while end tags nested inside it are.
									if ( GetProcessingSpecificName( orig ).ToLower( CultureInfo.InvariantCulture ) == "seg-source" )
									{
										insideSegSource = false;
									}
									if ( insideSegSource == true )
									{
										orig.MoveToElement();
										segmentMarkerExportHelper.AddXliffElementToLastSegment( new XLIFFTag( orig ) );
										orig.MoveToElement();
									}
									break;
								case XmlNodeType.EntityReference:
									// Entity references are recorded in their escaped "&name;"
									// form, so segment text keeps the reference rather than its
									// expansion.
									bufferXml.WriteEntityRef( GetProcessingSpecificName( orig ) );
									if ( insideSegSource == true )
									{
										segmentMarkerExportHelper.AddXliffElementToLastSegment( new XLIFFText( "&" + GetProcessingSpecificName( orig ) + ";", false, false ) );
									}
									break;
								case XmlNodeType.ProcessingInstruction:
									this.bufferXml.WriteProcessingInstruction( GetProcessingSpecificName( orig ), orig.Value );
									if ( insideSegSource == true )
									{
										segmentMarkerExportHelper.AddXliffElementToLastSegment( new XLIFFProcessingInstruction( GetProcessingSpecificName( orig ), orig.Value ) );
									}
									break;
								case XmlNodeType.Whitespace:
								case XmlNodeType.SignificantWhitespace:
									bufferXml.WriteWhitespace( orig.Value );
									if ( insideSegSource == true )
									{
										segmentMarkerExportHelper.AddXliffElementToLastSegment( new XLIFFText( orig.Value, false, false ) );
									}
									break;
								case XmlNodeType.Text:
									bufferXml.WriteString( orig.Value );
									if ( insideSegSource == true )
									{
										segmentMarkerExportHelper.AddXliffElementToLastSegment( new XLIFFText( orig.Value, false, false ) );
									}
									break;
								case XmlNodeType.XmlDeclaration:
									// The XML declaration is copied as a processing instruction
									// carrying its original pseudo-attribute text.
									this.bufferXml.WriteProcessingInstruction( GetProcessingSpecificName( orig ), orig.Value );
									break;
								case XmlNodeType.DocumentType:
									var docTypeName		= (string)null;
									var docTypePublic	= (string)null;
									var docTypeSystem	= (string)null;
									var docTypeSubset	= (string)null;
									
									// DocType name
									docTypeName = orig.Name;
									// A DOCTYPE's public and system ids are read through attribute
									// access, and the internal subset passed to the writer stays
									// null.
									if( orig.MoveToAttribute( "PUBLIC" ) ) docTypePublic = orig.Value;
									if( orig.MoveToAttribute( "SYSTEM" ) ) docTypeSystem = orig.Value;
									orig.MoveToElement();

									bufferXml.WriteDocType( docTypeName, docTypePublic, docTypeSystem, docTypeSubset );
									break;
								default:
									throw new Exception("Unexpexted XML element in XLIFF");
								case XmlNodeType.None:
									break;
							}
						}

					}

					// postprocinesses
					if ( this.info.XliffFlavor == XLIFFFlavors.WorldServer || (this.info.XliffFlavor == XLIFFFlavors.Vanilla && this.configuration.ExportMatchRateOfInsertedMatches) )
					{
						if ( this.info.XliffFlavor == XLIFFFlavors.WorldServer && this.configuration.ConsiderMetadataChangesForWorldServer )
						{
							this.worldServerTransUnitChangeDetectionHelper = new WorldServerTransUnitChangeDetectionHelper( workingDirectory );
							this.worldServerTransUnitChangeDetectionHelper.DetectChanges( rows );
						}
						
						// The post-processed copy goes to a second temp file, which then replaces
						// the buffer file so the final move picks up the rewritten content.
						using ( TempPathHelper.GetTempFileForScope( out tmpExportPath ) )
						{
							// create file
							using ( var fs = FileSystem.File.Create( tmpExportPath ) )
							using ( CloseTagValidatingXmlTextWriter tmpCloseTagValidatingXmlTextWriter = new CloseTagValidatingXmlTextWriter( new StreamWriter( fs ) ) )
							using ( var tmpExportFs = FileSystem.File.OpenRead( tagsSerializationDestinationPath ) )
							using ( XmlTextReader tmpXmlTextReader = new XmlTextReader( tmpExportFs ) )
							{
								// postprocinesses
								this.PostProcessExportedContent( tmpXmlTextReader, tmpCloseTagValidatingXmlTextWriter );
							}

							// move output file
							IOHelper.DeleteFileRetry( tagsSerializationDestinationPath );
							IOHelper.MoveFileRetry( tmpExportPath, tagsSerializationDestinationPath );
						}
					}

					// move output file
					moveExportedFileToExportPath( targetPath, tagsSerializationDestinationPath );
				}

				// Example: RentaZo states A and B mapped to "(not specified)" build "A, B, ", and
				// the trailing two characters are cut to give "A, B" for the second message.
				if( this.info.XliffFlavor == XLIFFFlavors.WorldServer && this.dispNontranslatedSegmentsMessage == true )
				{
					string notSpecifiedStateValueXliff = string.Empty;
					// retrieve xliffstate values with 'not specified' rentazo state
					foreach ( XliffStateRentaZoStateMapping tmpXliffStateRentaZoStateMapping in configuration.rentaZoXliffWorldServerStateMapping )
					{
						if ( tmpXliffStateRentaZoStateMapping.XliffState == "(not specified)" )
						{
							notSpecifiedStateValueXliff += tmpXliffStateRentaZoStateMapping.RentaZoState + ", ";
						}
					}
					if ( string.IsNullOrEmpty( notSpecifiedStateValueXliff ) == false )
					{
						notSpecifiedStateValueXliff = notSpecifiedStateValueXliff.Remove( notSpecifiedStateValueXliff.Length - 2, 2 );
					}
					this.AddMessageToProgressDlg( RentaZoResourceManager.Instance.GetString( "XLIFFConverter.WorldServer.NontranslatedSegmentsFirstPart" ), true );
					if ( string.IsNullOrEmpty( notSpecifiedStateValueXliff ) == false )
					{
						this.AddMessageToProgressDlg( string.Format( RentaZoResourceManager.Instance.GetString( "XLIFFConverter.WorldServer.NontranslatedSegmentsSecondPart" ), notSpecifiedStateValueXliff ), true );
					}
				}

				// Cleanup errors here are swallowed so that a finished export is not reported as
				// failed.
				if ( tmpFolderPath != null )
				{
					try
					{
						this.FileSystem.Directory.Delete( tmpFolderPath, true );
					}
					catch { };
					tmpFolderPath = null;
				}

				if ( this.FileSystem.File.Exists( workingDirectory + Path.DirectorySeparatorChar + workingFileName + ".mrd2" ) )
				{
					try
					{
						this.FileSystem.File.Delete( workingDirectory + Path.DirectorySeparatorChar + workingFileName + ".mrd2" );
					}
					catch { };
				}
			}
			catch
			{
				// bufferXml or orig may still be unset or already closed, so each close sits in
				// its own try before the partial target is deleted.
				try
				{
					bufferXml.Close();
				}
				catch ( Exception ex )
				{
				}
				try
				{
					orig.Close();
				}
				catch ( Exception ex )
				{
				}
				try
				{
					FileSystem.File.Delete( targetPath );
				}
				catch ( Exception ex )
				{
				}

				if ( tmpFolderPath != null )
				{
					try
					{
						this.FileSystem.Directory.Delete( tmpFolderPath, true );
					}
					catch { };
					tmpFolderPath = null;
				}

				if ( this.FileSystem.File.Exists( workingDirectory + Path.DirectorySeparatorChar + workingFileName + ".mrd2" ) )
				{
					try
					{
						this.FileSystem.File.Delete( workingDirectory + Path.DirectorySeparatorChar + workingFileName + ".mrd2" );
					}
					catch { };
				}

				throw;
			}
		}

		private void ExportCommentForCurrentTransUnit()
		{
			// add comments only if there is at least one target!
			if ( this.labelsOfCurrentlyExportingTarget != null && this.labelsOfCurrentlyExportingTarget.Count > 0 && this.configuration.ExportComments )
			{
				// remove comment prefixes not needed anymore
				if ( this.currentComment != null )
				{
					// remove non breakable space comment prefixes ("*<non breakable space>")
					int prefixIndex = this.currentComment.IndexOf( "*\u00A0" );
					if ( prefixIndex >= 0 )
					{
						int findBack = this.currentComment.Substring( 0, prefixIndex ).LastIndexOf( Environment.NewLine );
						if ( findBack >= 0 && findBack == prefixIndex - Environment.NewLine.Length )
						{
							this.currentComment = this.currentComment.Remove( findBack, Environment.NewLine.Length );
							prefixIndex = prefixIndex - Environment.NewLine.Length;
						}
					}
					while ( prefixIndex >= 0 )
					{
						int findForward = this.currentComment.IndexOf( Environment.NewLine, prefixIndex + 1 );
						if ( findForward >= 0 )
						{
							this.currentComment = this.currentComment.Remove( prefixIndex, findForward + Environment.NewLine.Length - prefixIndex );
						}
						else
						{
							this.currentComment = this.currentComment.Remove( prefixIndex );
						}
						prefixIndex = this.currentComment.IndexOf( "*\u00A0" );
					}
				}

				// add comments
				if ( string.IsNullOrEmpty( this.currentComment ) == false )
				{
					// For WorldServer, the rejected-segment marker wrapped in "###" is removed
					// from the comment before it is written.
					bufferXml.SetDefaultNameSpaceListValues();
					bufferXml.WriteStartElement( "note" );
					if ( info.XliffFlavor == XLIFFFlavors.WorldServer )
					{
						this.currentComment = this.currentComment.Replace( "###" + ((XLIFFConverterConfiguration) this.configuration).CommentForRejectedSegments + "###", "" );
					}
					bufferXml.WriteString( this.currentComment );
					bufferXml.WriteFullEndElement( "note" );
				}
			}
			this.labelsOfCurrentlyExportingTarget = null;
		}

		/// <summary>
		/// Only the FromNonJC2JC direction changes segments, and any unrecognised direction throws.
		/// Example: Text "Hello " whose last ITag is an mq:ch line break at position 5 becomes
		/// "Hello", and the last entry of Tags has its pos lowered by one.
		/// </summary>
		private ExSegmentCollection FixPossibleWhiteSpaceInconsistencies( ExSegmentCollection segments, RentaZo.Common.LanguagePair languagePair )
		{
			NormalizationDirection normalizationDirection = DocumentExportInfo.DetermineNormalizationDirection( languagePair );
			if ( normalizationDirection == NormalizationDirection.NoNormalization )
			{
				// no normalization => nothing to do
				return segments;
			}
			else if ( normalizationDirection == NormalizationDirection.FromNonJC2JC  )
			{
				// OUT direction
				ExSegmentCollection newSegments = new ExSegmentCollection();
				foreach ( ExSegment segmentToDid in segments )
				{
					bool segWitTagGreaterEmptyLine = this.EndsWithSpaceAfterLineBreak( segmentToDid.ITags, segmentToDid.Text, segmentToDid.TextWithTags );

					if ( segWitTagGreaterEmptyLine )
					{
						// correct segment text (XLIFF) on OUT transformation (atc, TM, export)
						ExSegment segmentToExport = segmentToDid;	// copy struct
						segmentToExport.resetText( segmentToDid.Text.Substring( 0, segmentToDid.Text.Length - 1 ) );
						segmentToExport.Tags.Last().pos--;

						newSegments.Add( segmentToExport );
					}
					else
					{
						newSegments.Add( segmentToDid );
					}
				}
				return newSegments;
			}
			else if ( normalizationDirection == NormalizationDirection.FromJC2NonJC  )
			{
				// not changing segment text (TT) on IN transformation (import)
				return segments;
			}

			throw new Exception( "Not recognised NormalizationDirection value." );
		}

		/// <summary>
		/// True only when the tagged text ends with a space, at least one ITag exists, the last
		/// ITag sits at the length of the text with trailing spaces trimmed, is named "mq:ch" and
		/// has an attribute valued "\n" or "\r\n".
		/// </summary>
		internal bool EndsWithSpaceAfterLineBreak( ExITag[] segmentITags, string segmentText, string segmentTextWithTags )
		{
			if ( segmentTextWithTags.EndsWith( " " ) && segmentITags.Length > 0 && segmentITags.Last().Position == segmentText.TrimEnd().Length )
			{
				if ( segmentITags.Last().Name == "mq:ch" )
				{
					if ( segmentITags.Last().Attributes.Any( atr => atr.Value == "\n" || atr.Value == "\r\n" ) )
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Zipped output without an extracted folder compresses the single file and appends ".xlf"
		/// even to a configured name. With an extracted folder, the file is moved into that folder,
		/// where a configured name is used as it is, and the whole folder is compressed. Plain
		/// output replaces any existing target.
		/// </summary>
		private void moveExportedFileToExportPath( string targetPath, string tmpExportPath )
		{
			// zipped
			if ( configuration.Zipped )
			{
				if ( tmpFolderPath == null )
				{
					// use XLIFF filename from Migration settings, otherwise use old code for creating filename
					string filename;
					if ( configuration.OriginalFileNameInArchive != null )
						filename = configuration.OriginalFileNameInArchive;
					else
						filename = Path.GetFileNameWithoutExtension( targetPath );

					// UTF8 compatibility
					string utf8Compatible = Encoding.Default.GetString( System.Text.Encoding.UTF8.GetBytes( filename ) );
					ZipIOHelper.CompressFile( tmpExportPath, targetPath, utf8Compatible + ".xlf" );
				}
				else
				{
					// use XLIFF filename from Migration settings, otherwise use old code for creating filename
					string filename;
					if ( configuration.OriginalFileNameInArchive != null )
						filename = configuration.OriginalFileNameInArchive;
					else
						filename = Path.GetFileNameWithoutExtension( targetPath ) + ".xlf";

					FileSystem.File.Move( tmpExportPath, Path.Combine( tmpFolderPath, filename ) );
					ZipIOHelper.CompressDirectory( tmpFolderPath, targetPath );
				}
			}
			else
			{
				if ( FileSystem.FileInfo.New(targetPath).Exists )
					FileSystem.File.Delete( targetPath );

				FileSystem.File.Move( tmpExportPath, targetPath );
			}
		}

		/// <summary>
		/// A missing mq-info.xml returns true. Otherwise the hasbom attribute of the first node
		/// read is parsed as a boolean, and false is returned when that attribute is absent.
		/// </summary>
		private bool readInfoFile()
		{
			string mq_info = Path.Combine( workingDirectory, "mq-info.xml" );
			if( !FileSystem.File.Exists( mq_info ) )
				return true;

			using ( var mred = FileSystem.File.OpenRead( mq_info ) )
			using ( var reader = new XmlTextReader( mred ) )
			{
				// hasbom
				reader.Read();
				if ( reader.MoveToAttribute( "hasbom" ) )
				{
					return reader.ReadContentAsBoolean();
				}
			}
			return false;
		}

		/// <summary>
		/// WorldServer is checked first, so the Vanilla branch runs only for Vanilla files with
		/// match-rate export enabled.
		/// </summary>
		private void PostProcessExportedContent( XmlTextReader orig, CloseTagValidatingXmlTextWriter dest )
		{
			if ( this.info.XliffFlavor == XLIFFFlavors.WorldServer )
			{
				this.PerformWorldServerSpecificPostProcess( orig, dest );
			}
			else if ( this.info.XliffFlavor == XLIFFFlavors.Vanilla && this.configuration.ExportMatchRateOfInsertedMatches )
			{
				this.PerformVanillaSpecificPostProcess( orig, dest );
			}
		}
	}
}
