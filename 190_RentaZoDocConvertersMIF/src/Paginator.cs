using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Bridarix.Utils;
using RentaZo.Common;
using System.Xml;
using RentaZo.DocConverterFramework.Sdk;
using System.IO.Abstractions;

namespace RentaZo.DocConverters.MIF
{
	/// <summary>
	/// Reorders a linearized document so each text flow lands under the master, reference or body
	/// page section whose text frames it fills. All work happens in the constructor; the instance
	/// lists are filled as it runs.
	/// </summary>
	class Paginator
	{
		private readonly IFileSystem fileSystem;

		#region little class for data of Anchored Frames

		class AFrameContent
		{
			public bool ContainsText;
			/// <summary>
			/// Holds int IDs of the text frames found inside one anchored frame.
			/// </summary>
			public ArrayList TextRectIDs = new ArrayList();
		}
		#endregion

		/// <summary>
		/// Text frame IDs per page kind, in reading order. The placement loops below append to
		/// these lists while iterating them.
		/// </summary>
		ArrayList masterPageTextRects = new ArrayList();
		ArrayList referencePageTextRects = new ArrayList();
		ArrayList bodyPageTextRects = new ArrayList();
		/// <summary>
		/// Keyed by frame ID. Must end up empty after fillAFramesTextRects or the constructor
		/// throws.
		/// </summary>
		Hashtable AFramesTextRects = new Hashtable();
		ArrayList textFlows = new ArrayList();

		/// <summary>
		/// Constructor. It does all the work
		/// </summary>
		/// <param name="origFile">The input file, the linearized one</param>
		/// <param name="paginated">The paginated file as an output file</param>
		public Paginator(StreamReader origFile, StreamWriter paginated, StreamReader medstream, IProgressContext progressListener)
		{
			this.fileSystem = DocConverterFileSystem.Default;

			XmlTextReader orig = new XmlTextReader(origFile);

			List<string> textFlowPathsToRemove = new List<string>();

			string mPageValue, rPageValue, bPageValue;
			TextFlow pendingTextFlow = null;
			try
			{
			using (TempPathHelper.GetTempFileForScope(out mPageValue))
			{
				using (TempPathHelper.GetTempFileForScope(out rPageValue))
				{
					using (TempPathHelper.GetTempFileForScope(out bPageValue))
					{
						using (FileSystemStream masterPageValStream = fileSystem.File.Create(mPageValue))
						{
							using (StreamWriter masterPageValue = new StreamWriter(masterPageValStream))
							{
								using (FileSystemStream refPageValStream = fileSystem.File.Create(rPageValue))
								{
									using (StreamWriter refPageValue = new StreamWriter(refPageValStream))
									{
										using (FileSystemStream bodyPageValStream = fileSystem.File.Create(bPageValue))
										{
											using (StreamWriter bodyPageValue = new StreamWriter(bodyPageValStream))
											{
												masterPageValue.Write("<MasterPage>");
												refPageValue.Write("<ReferencePage>");
												bodyPageValue.Write("<BodyPage>");

												string actPageName = null;
												bool InTextRect = false;

												// Read AnchoredFrame content into AFramesTextRects
												fillAFramesTextRects(medstream);
												// A non-empty table means the medium stream still
												// had anchored frames outside text flows, which this
												// layout cannot place.
												if (AFramesTextRects.Count != 0)
													throw new ApplicationException("Something went wrong in anchored frame linearization.");

												// ****************************************************
												// *** Read the prolog
												// ****************************************************
												orig.Read();
												// Everything before the first Page element is copied
												// straight to the output; text content here means
												// the linearization step went wrong.
												while (orig.Name != "Page" && !orig.EOF)
												{
													switch (orig.NodeType)
													{
														case XmlNodeType.Element:
															WriteOpeningTagToStream(orig, paginated);
															break;
														case XmlNodeType.EndElement:
															paginated.Write("</" + orig.Name + ">");
															break;
														case XmlNodeType.SignificantWhitespace:
															paginated.Write(orig.Value);
															break;
														case XmlNodeType.Text:
															throw new Exception("Error in mif linearization");
														case XmlNodeType.Whitespace:
															paginated.Write(orig.Value);
															break;
													}
													orig.Read();
												}

												// Reaching end of input without any Page means there
												// is nothing to paginate.
												if (orig.EOF)
												{
													throw new CorruptedMifException();
												}

												// ****************************************************
												// *** Read in the Pages (master, reference, body)
												// *** Save the TextRect IDs
												// *** Re-Save the content into temporary files
												// ****************************************************
												while (orig.Name == "Page")
												{
													string filepath;

													using (TempPathHelper.GetTempFileForScope(out filepath))
													{
														using (FileSystemStream actPageValStream = fileSystem.File.Create(filepath))
														{
															using (StreamWriter actPageValue = new StreamWriter(actPageValStream))
															{
																actPageValue.Write("<Page>");
																orig.Read();
																// Each Page is self-contained: the loop stops at its
																// closing Page tag, and the whole element is
																// buffered before we know which section it goes to.
																while (orig.Name != "Page")
																{
																	switch (orig.NodeType)
																	{
																		case XmlNodeType.Comment:
																			actPageValue.Write("<!--" + orig.Value + "-->");
																			break;
																		case XmlNodeType.Element:
																			if (orig.Name == "TextRect")
																				InTextRect = true;

																			// Captured before MoveToAttribute, because
																			// IsEmptyElement reads false once the reader sits on
																			// an attribute.
																			bool complete = orig.IsEmptyElement;
																			actPageValue.Write("<" + orig.Name);
																			string ElementName = orig.Name;

																			int count = orig.AttributeCount;
																			for (int i = 0; i < count; i++)
																			{
																				orig.MoveToAttribute(i);
																				actPageValue.Write(" " + orig.Name + "=\"");
																				string attValue = orig.Value;
																				for (int j = 0; j < attValue.Length; j++)
																				{
																					char ch = attValue[j];
																					switch (ch)
																					{
																						case '&':
																							actPageValue.Write("&amp;");
																							break;
																						case '"':
																							actPageValue.Write("&quot;");
																							break;
																						case '<':
																							actPageValue.Write("&lt;");
																							break;
																						case '>':
																							actPageValue.Write("&gt;");
																							break;
																						default:
																							actPageValue.Write(ch);
																							break;
																					}
																				}
																				actPageValue.Write("\"");

																				// The last matching keyword wins, and hidden pages
																				// are filed with body pages.
																				if (ElementName == "PageType")
																				{
																					if (orig.Value.IndexOf("Master") >= 0)
																					{
																						actPageName = "master";
																					}
																					if (orig.Value.IndexOf("Reference") >= 0)
																					{
																						actPageName = "reference";
																					}
																					if (orig.Value.IndexOf("Body") >= 0)
																					{
																						actPageName = "body";
																					}
																					if (orig.Value.IndexOf("Hidden") >= 0)
																					{
																						actPageName = "body";
																					}
																				}

																				// Only an ID directly inside a TextRect names a text
																				// frame; actPageName must already be set by an
																				// earlier PageType, or addTextRectID throws.
																				if (InTextRect == true && ElementName == "ID")
																				{
																					addTextRectID(actPageName, int.Parse(orig.Value));
																				}
																			}
																			if (complete)
																			{
																				actPageValue.Write("/");
																			}
																			actPageValue.Write(">");
																			break;
																		case XmlNodeType.EndElement:
																			if (orig.Name == "TextRect")
																				InTextRect = false;
																			actPageValue.Write("</" + orig.Name + ">");
																			break;
																		case XmlNodeType.Text:
																			throw new Exception("Error in mif linearization");
																		case XmlNodeType.Whitespace:
																			break;
																	}
																	orig.Read();
																}
																actPageValue.Write("</Page>");

																// Closed first so the buffered page is flushed
																// before being copied into its section file.
																actPageValue.Close();

																// A page whose type matched nothing is silently
																// dropped, though its text frame IDs were already
																// recorded.
																switch (actPageName)
																{
																	case "master":
																		WriteFileToStream(filepath, masterPageValue);
																		break;
																	case "reference":
																		WriteFileToStream(filepath, refPageValue);
																		break;
																	case "body":
																		WriteFileToStream(filepath, bodyPageValue);
																		break;
																}

																orig.Read();
																while (orig.NodeType == XmlNodeType.Whitespace)
																{
																	paginated.Write(orig.Value);
																	orig.Read();
																}
															}
														}
													}
												}

												// ****************************************************
												// *** Read the intermediate part between Pages and TextFlows
												// *** Re-Save it  into the output file
												// ****************************************************
												while (orig.Name != "TextFlow" && !orig.EOF)
												{
													string strVal = orig.ReadOuterXml();
													paginated.Write(strVal);
												}

												// ****************************************************
												// *** Read in the Text Flows and save them into 
												// *** the temporary files
												// ****************************************************
												while (orig.Name == "TextFlow")
												{
													// Each flow is buffered to its own temp file; the
													// path list collects files to delete at the end.
													TextFlow textFlow = new TextFlow(textFlowPathsToRemove);
													pendingTextFlow = textFlow;

													textFlow.Append("<TextFlow>");
													orig.Read();
													while (orig.Name != "TextFlow")
													{
														switch (orig.NodeType)
														{
															case XmlNodeType.Element:
																bool complete = orig.IsEmptyElement;
																textFlow.Append("<" + orig.Name);
																string ElementName = orig.Name;

																int count = orig.AttributeCount;
																for (int i = 0; i < count; i++)
																{
																	orig.MoveToAttribute(i);
																	textFlow.Append(" " + orig.Name + "=\"");
																	string attValue = orig.Value;
																	for (int j = 0; j < attValue.Length; j++)
																	{
																		char ch = attValue[j];
																		switch (ch)
																		{
																			case '&':
																				textFlow.Append("&amp;");
																				break;
																			case '"':
																				textFlow.Append("&quot;");
																				break;
																			case '<':
																				textFlow.Append("&lt;");
																				break;
																			case '>':
																				textFlow.Append("&gt;");
																				break;
																			default:
																				textFlow.Append(ch.ToString());
																				break;
																		}
																	}
																	textFlow.Append("\"");

																	// TextRectID attributes list which text frames this
																	// flow runs through.
																	if (ElementName == "TextRectID")
																		textFlow.textRectIDs.Add(int.Parse(orig.Value));
																}
																if (complete)
																{
																	textFlow.Append("/");
																}
																textFlow.Append(">");
																break;
															case XmlNodeType.EndElement:
																textFlow.Append("</" + orig.Name + ">");
																break;
															case XmlNodeType.SignificantWhitespace:
																textFlow.Append(orig.Value);
																break;
															case XmlNodeType.Text:
																throw new Exception("Error in mif linearization");
															case XmlNodeType.Whitespace:
																textFlow.Append(orig.Value);
																break;
														}
														orig.Read();
													}
													textFlow.Append("</TextFlow>");
													textFlows.Add(textFlow);
													orig.Read();
													// Whitespace after a flow is kept with that flow so
													// layout spacing survives reordering.
													while (orig.NodeType == XmlNodeType.Whitespace)
													{
														textFlow.Append(orig.Value);
														orig.Read();
													}
													textFlow.Close();
													pendingTextFlow = null;
												}

												// ****************************************************
												// *** Re-sort the TextFlows into the sorted pages list
												// *** write the sorted runs into the output file
												// *** store only the rest textflows that hadn't had any
												// *** of their textrects on any sorted page
												// ****************************************************
												bool removedanyofthem;

												// Repeats until a pass places nothing, because
												// placing a flow can add new IDs to
												// masterPageTextRects (frames nested in it) that
												// earlier flows may reference.
												removedanyofthem = true;
												while (removedanyofthem == true)
												{
													removedanyofthem = false;
													for (int i = 0; i < masterPageTextRects.Count; i++)
													{
														int textRectID = (int)masterPageTextRects[i];

														for (int j = 0; j < textFlows.Count; j++)
														{
															if (((TextFlow)textFlows[j]).removed == false)
															{
																if (((TextFlow)textFlows[j]).textRectIDs.Contains(textRectID))
																{
																	// Anchored frames inside the flow get their own
																	// flows inlined before the flow is written out.
																	string textFlowVal = insertFrameTextFlows(((TextFlow)textFlows[j]).textFlowValPath, textFlowPathsToRemove);
																	WriteFileToStream(textFlowVal, masterPageValue);

																	// Replaced with a copy marked removed, so the same
																	// flow is never emitted twice.
																	textFlows[j] = new TextFlow(((TextFlow)textFlows[j]).textFlowValPath, "master",
																		((TextFlow)textFlows[j]).textRectIDs, false, true, textFlowPathsToRemove);
																	removedanyofthem = true;

																	// Text frames carried inside the placed flow now
																	// count as belonging to this section.
																	UpdateTextRectListBasedOnTextFlow(textFlowVal, masterPageTextRects);
																}
															}
														}
													}
												}
												// Master flows are placed before reference and body,
												// so a flow touching several kinds goes to the first
												// one.
												masterPageValue.Write("</MasterPage>");

												removedanyofthem = true;
												while (removedanyofthem == true)
												{
													removedanyofthem = false;
													for (int i = 0; i < referencePageTextRects.Count; i++)
													{
														int textRectID = (int)referencePageTextRects[i];

														for (int j = 0; j < textFlows.Count; j++)
														{
															if (((TextFlow)textFlows[j]).removed == false)
															{
																if (((TextFlow)textFlows[j]).textRectIDs.Contains(textRectID))
																{
																	string textFlowVal = ((TextFlow)textFlows[j]).textFlowValPath;

																	textFlowVal = insertFrameTextFlows(textFlowVal, textFlowPathsToRemove);
																	WriteFileToStream(textFlowVal, refPageValue);

																	textFlows[j] = new TextFlow(((TextFlow)textFlows[j]).textFlowValPath, "reference",
																		((TextFlow)textFlows[j]).textRectIDs, false, true, textFlowPathsToRemove);
																	removedanyofthem = true;

																	UpdateTextRectListBasedOnTextFlow(textFlowVal, referencePageTextRects);
																}
															}
														}
													}
												}
												refPageValue.Write("</ReferencePage>");

												removedanyofthem = true;
												while (removedanyofthem == true)
												{
													removedanyofthem = false;
													for (int i = 0; i < bodyPageTextRects.Count; i++)
													{
														int textRectID = (int)bodyPageTextRects[i];

														for (int j = 0; j < textFlows.Count; j++)
														{
															if (((TextFlow)textFlows[j]).removed == false)
															{
																if (((TextFlow)textFlows[j]).textRectIDs.Contains(textRectID))
																{
																	string textFlowVal = ((TextFlow)textFlows[j]).textFlowValPath;

																	textFlowVal = insertFrameTextFlows(textFlowVal, textFlowPathsToRemove);
																	WriteFileToStream(textFlowVal, bodyPageValue);

																	textFlows[j] = new TextFlow(((TextFlow)textFlows[j]).textFlowValPath, "body",
																		((TextFlow)textFlows[j]).textRectIDs, false, true, textFlowPathsToRemove);
																	removedanyofthem = true;

																	UpdateTextRectListBasedOnTextFlow(textFlowVal, bodyPageTextRects);
																}
															}
														}
													}
												}
												bodyPageValue.Write("</BodyPage>");

												// Only unplaced flows referencing IDs on no page are
												// reported, capped at 20 entries to keep the warning
												// short.
												int numberOfNotFoundTextRectIDs = 0;
												ArrayList return_value = new ArrayList();
												for (int k = 0; k < textFlows.Count; k++)
												{
													if (((TextFlow)textFlows[k]).removed == false)
													{
														foreach (int sortedID in ((TextFlow)textFlows[k]).textRectIDs)
														{
															if (numberOfNotFoundTextRectIDs < 20 && !masterPageTextRects.Contains(sortedID) &&
																!referencePageTextRects.Contains(sortedID) && !bodyPageTextRects.Contains(sortedID))
															{
																return_value.Add(sortedID);
																numberOfNotFoundTextRectIDs++;
															}
														}
													}
												}

												// ************************************************************
												// *** Create a list of texrect IDs that are not been caught.
												// *** They were probably in frames, list or something like this
												// *** If the list is not empty, log a warning message 
												// *** via the progress listener
												// ************************************************************
												{
													var TextRectIDString = new System.Text.StringBuilder();
													// Joins IDs with ", ", e.g. 4, 9, 12 gives "4, 9,
													// 12"; nothing is logged when the list is empty.
													for (int i = 0; i < return_value.Count - 1; i++)
														TextRectIDString.AppendFormat("{0}, ", return_value[i]);
													if (return_value.Count >= 1)
													{
														TextRectIDString.Append(return_value[return_value.Count - 1]);
														progressListener.LogWarningLocalized(ExceptionMessageSources.AddInMain,
															"MifConverter.TextRectIdInvalid", TextRectIDString.ToString());
													}
												}

												// Section files must be flushed and closed before
												// being read back.
												masterPageValue.Close();
												refPageValue.Close();
												bodyPageValue.Close();

												// Sections are emitted master, reference, body,
												// after the prolog and intermediate part.
												WriteFileToStream(mPageValue, paginated);
												WriteFileToStream(rPageValue, paginated);
												WriteFileToStream(bPageValue, paginated);

												// write end of MifFile
												paginated.Write("</ConvertedMif>");
											}
										}
									}
								}
							}
						}
					}
				}
			}

			orig.Close(); //Finished

			paginated.Flush();
			}
			finally
			{
			if (pendingTextFlow != null)
				pendingTextFlow.Close();

			#region delete the temporary files created

			// Deleted only after all output is written, as placed flows' files are read until the
			// end.
			foreach (string filePath in textFlowPathsToRemove)
				IOHelper.DeleteFileRetry(filePath);
			#endregion
			}
		}

		/// <summary>
		/// Adds each TextRect's first child ID from the flow file to the list, skipping duplicates.
		/// The ID must be the very next element after TextRect.
		/// </summary>
		void UpdateTextRectListBasedOnTextFlow(string textFlowPath, ArrayList textRectsToUpdate)
		{
			//if the TextRectIDs were scattered into to TextFlows, put one of them here, so it won't be generated twice
			using (FileSystemStream fileStream = fileSystem.File.OpenRead(textFlowPath))
			{
				using (XmlTextReader sortedTextFlow = new XmlTextReader(fileStream))
				{
					bool lastElementWasTextRect = false;
					while (!sortedTextFlow.EOF)
					{
						sortedTextFlow.Read();

						if (sortedTextFlow.NodeType == XmlNodeType.Element)
						{
							if (sortedTextFlow.Name == "TextRect")
								lastElementWasTextRect = true;
							else
							{
								if (lastElementWasTextRect == true)
								{
									if (sortedTextFlow.Name == "ID")
									{
										lastElementWasTextRect = false;
										sortedTextFlow.MoveToAttribute("val");

										int textRectID = int.Parse(sortedTextFlow.Value);
										if (!textRectsToUpdate.Contains(textRectID))
										{
											textRectsToUpdate.Add(textRectID);
										}
									}
									else
									{
										lastElementWasTextRect = false;
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Copies a flow file to a new temp file, inlining after each Frame the placed flows of the
		/// text frames it contains. Recursive through nested frames; returns the new path, which is
		/// queued for deletion.
		/// </summary>
		private string insertFrameTextFlows(string textVal, List<string> textFlowPathsToRemove) // InsertFrameTextFlows
		{
			string textFlowValPath = TempPathHelper.GetTempFileNameC();
			textFlowPathsToRemove.Add(textFlowValPath);

			using (FileSystemStream textFlowValStream = fileSystem.File.Create(textFlowValPath))
			{
				using (StreamWriter textFlowVal = new StreamWriter(textFlowValStream))
				{
					using (FileSystemStream fileStream = fileSystem.File.OpenRead(textVal))
					{
						using (XmlTextReader sortedTextFlow = new XmlTextReader(fileStream))
						{
							// Each iteration handles the text up to and including one Frame.
							while (!sortedTextFlow.EOF)
							{
								//Create the paths
								string contentValPath, afvpath, avpath;
								using (TempPathHelper.GetTempFileForScope(out contentValPath))
								{
									using (TempPathHelper.GetTempFileForScope(out afvpath))
									{
										using (TempPathHelper.GetTempFileForScope(out avpath))
										{
											//Create th stream and write xml objects
											using (FileSystemStream contentValStream = fileSystem.File.Create(contentValPath))
											{
												using (StreamWriter contentVal = new StreamWriter(contentValStream))
												{
													using (FileSystemStream afvStream = fileSystem.File.Create(afvpath))
													{
														using (StreamWriter afv = new StreamWriter(afvStream))
														{
															using (FileSystemStream avStream = fileSystem.File.Create(avpath))
															{
																using (StreamWriter av = new StreamWriter(avStream))
																{
																	// ********************************************************
																	// *** reads in xml-data and put it into temp values
																	// *** until an AFrame is starting
																	// ********************************************************
																	while (!sortedTextFlow.EOF &&
																		(sortedTextFlow.NodeType != XmlNodeType.Element ||
																		(sortedTextFlow.Name != "Frame")))
																	{
																		switch (sortedTextFlow.NodeType)
																		{
																			case XmlNodeType.Element:
																				WriteOpeningTagToStream(sortedTextFlow, afv);
																				break;
																			case XmlNodeType.EndElement:
																				WriteEndTagToStream(sortedTextFlow, afv);
																				break;
																			case XmlNodeType.Text:
																			case XmlNodeType.Whitespace:
																			case XmlNodeType.SignificantWhitespace:
																				WriteTextToStream(sortedTextFlow, afv);
																				break;
																			case XmlNodeType.None:
																				break;
																			default:
																				throw new ArgumentOutOfRangeException();
																		}
																		sortedTextFlow.Read();
																	}

																	contentVal.Write("<AFrameTextFlows>");

																	// ********************************************************
																	// *** read in the content of the AFrame into the
																	// *** AFrames.Content temp value until the AFrame ends
																	// ********************************************************
																	if (!sortedTextFlow.EOF)
																	{
																		AFrameContent afc = new AFrameContent();
																		bool lastElementWasTextRect = false;
																		// Assumes every Frame is closed; an unclosed one
																		// keeps reading past end of file.
																		while (!(sortedTextFlow.NodeType == XmlNodeType.EndElement &&
																			(sortedTextFlow.Name == "Frame")))
																		{
																			switch (sortedTextFlow.NodeType)
																			{
																				case XmlNodeType.Element:
																					WriteOpeningTagToStream(sortedTextFlow, av);

																					sortedTextFlow.MoveToElement();
																					if (sortedTextFlow.Name == "TextRect")
																						lastElementWasTextRect = true;
																					if (lastElementWasTextRect && sortedTextFlow.Name == "ID")
																					{
																						lastElementWasTextRect = false;
																						sortedTextFlow.MoveToAttribute("val");

																						int addID = int.Parse(sortedTextFlow.Value);
																						afc.TextRectIDs.Add(addID);
																					}
																					break;
																				case XmlNodeType.EndElement:
																					WriteEndTagToStream(sortedTextFlow, av);
																					break;
																				case XmlNodeType.Text:
																				case XmlNodeType.Whitespace:
																				case XmlNodeType.SignificantWhitespace:
																					WriteTextToStream(sortedTextFlow, av);
																					break;
																				case XmlNodeType.None:
																					break;
																				default:
																					throw new ArgumentOutOfRangeException();
																			}
																			sortedTextFlow.Read();
																		}

																		// The loop exits on the Frame end tag without
																		// writing it, so it is written here.
																		WriteEndTagToStream(sortedTextFlow, av);
																		sortedTextFlow.Read();

																		ArrayList AFrameTextRectIDs = afc.TextRectIDs;
																		for (int i = 0; i < AFrameTextRectIDs.Count; i++)
																		{
																			int textRectID = (int)AFrameTextRectIDs[i];

																			for (int j = 0; j < textFlows.Count; j++)
																			{
																				if (((TextFlow)textFlows[j]).removed == false)
																				{
																					if (((TextFlow)textFlows[j]).textRectIDs.Contains(textRectID))
																					{
																						string compareTextVal = ((TextFlow)textFlows[j]).textFlowValPath;
																						string tmpTextVal = insertFrameTextFlows(compareTextVal, textFlowPathsToRemove);
																						WriteFileToStream(tmpTextVal, contentVal);
																						//remove textRectIDs from remaining content list
																						textFlows[j] = new TextFlow(((TextFlow)textFlows[j]).textFlowValPath, "body", ((TextFlow)textFlows[j]).textRectIDs,
																							false, true, textFlowPathsToRemove);
																					}
																				}
																			}
																		}

																		contentVal.Write("</AFrameTextFlows>");

																		//Close all Steams and print the contentVal stream into the 
																		//textFlowVal stream, then delete all temp files

																		av.Close();
																		afv.Close();
																		contentVal.Close();

																		// Order matters: text before the frame, the frame
																		// itself, then the flows it anchors.
																		WriteFileToStream(afvpath, textFlowVal);
																		WriteFileToStream(avpath, textFlowVal);
																		WriteFileToStream(contentValPath, textFlowVal);
																		continue;
																	}
																	else
																	{
																		//EOF!!!
																		afv.Close();
																		WriteFileToStream(afvpath, textFlowVal);
																		continue;
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			return textFlowValPath;
		}

		/// <summary>
		/// This method reads the file given by path and copy all data to
		/// the MIF file created by this converter.
		/// </summary>
		/// <param name="path"></param>
		/// <param name="sw"></param>
		public static void WriteFileToStream(string path, StreamWriter sw)
		{
			IFileSystem fileSystem = DocConverterFileSystem.Default;
			char[] charArray = new char[65536];

			using (FileSystemStream fs = fileSystem.File.OpenRead(path))
			{
				using (StreamReader sr = new StreamReader(fs))
				{
					int charsread;
					do
					{
						charsread = sr.Read(charArray, 0, 65536);
						// Writes zero characters on the last pass before the loop ends.
						sw.Write(charArray, 0, charsread);
					} while (charsread > 0);
				}
			}
		}

		/// <summary>
		/// Write the end tag of the current element to the given stream.
		/// </summary>
		/// <param name="orig">The original file, which we read line by line</param>
		/// <param name="writeTo">Where to put the processed lines</param>
		internal static void WriteEndTagToStream(XmlTextReader orig, StreamWriter writeTo)
		{
			writeTo.Write("</" + orig.Name + ">");
		}

		/// <summary>
		/// Copy the current text to the given stream.
		/// </summary>
		/// <param name="orig">The original Mif file, read in line by line</param>
		/// <param name="writeTo">The destination of copy</param>
		internal static void WriteTextToStream(XmlTextReader orig, StreamWriter writeTo)
		{
			string text = orig.Value;
			for (int j = 0; j < text.Length; j++)
			{
				char ch = text[j];
				// Quotes are escaped too, so this output can go inside attribute values as well as
				// text.
				switch (ch)
				{
					case '&':
						writeTo.Write("&amp;");
						break;
					case '"':
						writeTo.Write("&quot;");
						break;
					case '<':
						writeTo.Write("&lt;");
						break;
					case '>':
						writeTo.Write("&gt;");
						break;
					default:
						writeTo.Write(ch);
						break;
				}
			}
		}

		/// <summary>
		/// Copy the actual element (as opening tag) to the given stream.
		/// The attributes and their values are copied too.
		/// </summary>
		/// <param name="orig">The original file, which we read line by line</param>
		/// <param name="writeTo">Where to put the processed lines</param>
		internal static void WriteOpeningTagToStream(XmlTextReader orig, StreamWriter writeTo)
		{
			// Read before moving to attributes, where the flag no longer reflects the element.
			bool complete = orig.IsEmptyElement;
			writeTo.Write("<" + orig.Name);

			int count = orig.AttributeCount;
			for (int i = 0; i < count; ++i)
			{
				orig.MoveToAttribute(i);

				writeTo.Write(" " + orig.Name + "=\"");
				string attValue = orig.Value;
				for (int j = 0; j < attValue.Length; j++)
				{
					char ch = attValue[j];
					switch (ch)
					{
						case '&':
							writeTo.Write("&amp;");
							break;
						case '"':
							writeTo.Write("&quot;");
							break;
						case '<':
							writeTo.Write("&lt;");
							break;
						case '>':
							writeTo.Write("&gt;");
							break;
						default:
							writeTo.Write(ch);
							break;
					}
				}
				writeTo.Write("\"");
			}
			if (complete)
			{
				writeTo.Write("/");
			}
			writeTo.Write(">");
		}

		/// <summary>
		/// This method is weird, it creates a hashtable with the Frame IDs as Key and
		/// an AFrameContent object as value for each key.
		/// AFrameContent is an object with two fields, ContainsText - says if there is a
		/// TextRect in the frame and a list of TextRect IDs.
		/// </summary>
		/// <param name="medstream"></param>
		private void fillAFramesTextRects(StreamReader medstream)
		{
			// The anchored-frame section is one text node of raw markup, so it is scanned by
			// string search rather than as XML.
			XmlTextReader orig = new XmlTextReader(medstream);

			while (!orig.EOF && orig.Name != "AFrames")
			{
				orig.Read();
				if (orig.Name == "AFrames")
				{
					orig.Read();
					if (orig.NodeType == XmlNodeType.Text)
					{
						// *** Store the whole part of the document that contains AFrames
						string afv = orig.Value;

						int nextStart = afv.IndexOf("<Frame ");
						int nextEnd = findNextFrame(afv, nextStart);
						// Frames can be embedded into each others therefore we have to look for the end
						// of the frame that starts next and does not exists maybe

						while (nextStart != -1)
						{
							if (nextEnd < 0)
							{
								nextEnd = afv.Length;
							}
							AFrameContent afc = new AFrameContent();

							// get the frameid
							int idStart = afv.IndexOf("<ID ", nextStart);
							// The frame ID is the text between "<ID " and the next '>'; it must
							// parse as an int and be unique, or Add throws.
							int id = int.Parse(afv.Substring((idStart + 4), (afv.IndexOf('>', idStart) - (idStart + 4))));

							// get all the textrectids of the frame
							int textRectStart = afv.IndexOf("<TextRect ", nextStart + 1);
							// Only TextRects before the computed end of this frame are credited to
							// it; nested frames' TextRects also land here.
							while (textRectStart >= 0 && textRectStart < nextEnd)
							{
								int textRectIDStart = afv.IndexOf("<ID ", textRectStart);
								int textRectID = int.Parse(afv.Substring((textRectIDStart + 4), (afv.IndexOf('>', textRectIDStart) - (textRectIDStart + 4))));
								afc.TextRectIDs.Add(textRectID);

								textRectStart = afv.IndexOf("<TextRect ", textRectStart + 1);

							}
							// now put the content into our hash table
							afc.ContainsText = (afc.TextRectIDs.Count != 0);

							AFramesTextRects.Add(id, afc);

							if (nextEnd < afv.Length)
							{
								// nextEnd is where the following frame begins, not where this one
								// closes.
								nextStart = nextEnd; //this must be the next frame start
							}
							else
							{
								nextStart = -1;
							}
							// get the end of this frame. note: this frame is maybe not the another frame's sibling!
							// they can be embedded into each others
							nextEnd = findNextFrame(afv, nextStart);
						}
					}
				}
			}
			orig.Close();
		}

		/// <summary>
		/// It looks for the next frame the text contains in a recursive kind of way:
		/// 
		/// The logic:
		/// Find the closest end of a Frame (or AFrame) after the first found index.
		/// Frames embedded in other ones may produce two consequent "end of Frame" tags.
		/// Separated Frames result in two different "end of Frames".
		/// Now look for the closest Frame (or AFrame) start after the first found index
		/// (also closer than the end).
		/// Next, let's look for the closest end of frame after the start of the closest
		/// Frame start.
		/// If the end is found before yet another Frame start, the embedded frame is found
		/// completely.
		/// In this situation we add 1 to the searching depth, because we're looking for the
		/// end of the outer frame but we've found (equal number of) both an end and a 
		/// start before. 
		/// If there is another start before the next ending tag (therefore the depth is 
		/// more than 2), we add the number of starts to the searching depth and subtract
		/// one from it.
		/// 
		/// The meaning of depth: number of "end of Frame"s minus number of "<Frame"s.
		/// This is the number of Frames and AFrames to close still.
		/// </summary>
		/// <param name="text">The next frame is to be looked for 
		/// in this string.</param>
		/// <param name="first">The search should start at this index. It should be
		/// got from a different call of this function or special processing.</param>
		/// <returns>The first index where a frame is starting</returns>
		private int findNextFrame(string text, int first)
		{
			// Negative input means no more frames.
			if(first < 0)
				return -1;

			int nextFrameStart = 0;
			int depth = 1;

			while(depth > 0)
			{
				// one more end doesn't mean we've ended an AFrame! 
				// There can be more frames cut off by blank line!
				int endOfFrame = text.IndexOf("end of Frame", first+1);
				// also the whole Frame 
				// An Id statement can end it
				if(text[endOfFrame+13] != '\n' && text[endOfFrame+13] != '\r')
					endOfFrame = text.IndexOf("end of Frame", endOfFrame+1);

				// Now check the next starts between first and endOfFrame
				int num = 0;
				nextFrameStart = text.IndexOf("<Frame ", first+1);
				// Counts frame starts before this end; each one needs one more end to close.
				while(nextFrameStart < endOfFrame && nextFrameStart > 0)
				{
					num++;
					nextFrameStart = text.IndexOf("<Frame ", nextFrameStart+1);
				}

				// now we found "depth" number of starts for sure
				depth += num;
				// we just found one end, if necessary -- it seems we don't need any more of them
				depth--;

				first = endOfFrame +1;
			}

			// The start found after the final end, or -1 when no frame follows.
			return nextFrameStart;
		}

		/// <summary>
		/// Stores the textrect divided and classified
		/// </summary>
		/// <param name="actPageName">The name of the page</param>
		/// <param name="ID">The identifier for textrect</param>
		private void addTextRectID(string actPageName, int ID)
		{
			// Unknown or null page kinds throw, so a TextRect before any PageType aborts
			// pagination.
			switch (actPageName)
			{
				case "master":
					masterPageTextRects.Add(ID);
					break;
				case "reference":
					referencePageTextRects.Add(ID);
					break;
				case "body":
					bodyPageTextRects.Add(ID);
					break;
				default:
					throw new Exception("Invalid pagename!");
			}
		}
	}
}
