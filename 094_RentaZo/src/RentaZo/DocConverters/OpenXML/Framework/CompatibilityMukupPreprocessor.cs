/*
 * Removes Markup Compatibility (mc:AlternateContent) blocks from every XML part under an extracted
 * package directory and rewrites each part in place. ClearMarkupInDirectory drives the run and
 * creates one instance per pass over a file. ClearMarkupInFile streams the part from an
 * XmlTextReader to a temporary XmlTextWriter, keeping one Choice or Fallback per block and
 * dropping content in ignorable namespaces as the shared CompatibilityInformationStack decides.
 * Relationship ids found in discarded content are then removed from the part's .rels file by
 * ClearRelations, which also deletes the targeted parts.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using RentaZo.Common;
using System.IO.Abstractions;
using Bridarix.Utils;
using System;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.OpenXML.Framework
{
	/// <summary>
	/// Each instance keeps per-pass state: the element stack and the base directory used to
	/// restrict deletions.
	/// </summary>
	internal class CompatibilityMukupPreprocessor
	{
		private IFileSystem fileSystem => DocConverterFileSystem.Default;
		/// <summary>
		/// Gets one entry per open non-mc element, pushed on its start tag and popped on its end
		/// tag. Ignorable and ProcessContent checks and TopTag read from this stack, so pushes and
		/// pops must stay balanced.
		/// </summary>
		private readonly CompatibilityInformationStack stack = new CompatibilityInformationStack();
		private readonly SourceType sourceType;
		/// <summary>
		/// Set by ClearMarkupInDirectory right after construction; IsInsideBaseDirectory reads it,
		/// so it must not be null.
		/// </summary>
		private string baseDirectoryFullPath;

		/// <summary>
		/// pptx turns on the PowerPoint rules for oleObj, controls/pic and whitespace inside t
		/// elements.
		/// </summary>
		internal enum SourceType
		{
			pptx,
			other
		}

		private CompatibilityMukupPreprocessor(SourceType sourceType)
		{
			this.sourceType = sourceType;
		}
		/// <summary>
		/// Every *.xml file in the tree is processed. showDownGradeWarning is passed by reference
		/// to every pass, so the fallback warning is logged at most once per call, and never in
		/// preview mode.
		/// </summary>
		internal static void ClearMarkupInDirectory(string baseDirectory, SourceType sourceType, IProgressContext progressContext, bool isPreview = false)
		{
			var fileSystem = DocConverterFileSystem.Default;
			var files = fileSystem.Directory.GetFiles(baseDirectory, "*.xml", SearchOption.AllDirectories);
			var baseDirectoryFullPath = fileSystem.Path.GetFullPath(baseDirectory);
			var showDownGradeWarning = !isPreview;

			// Parts deleted while cleaning earlier files' relations are collected here so they are
			// not opened later.
			var allDeletedFiles = new List<string>();
			foreach (var xmlFile in files)
			{
				if (!allDeletedFiles.Contains(xmlFile))
				{
					// numLoops holds the length before a pass and numFileSize the length after it,
					// and passes repeat until a pass leaves the length unchanged. The starting
					// values 0 and 1 force the first pass. An empty file gives 0 and 0 and is
					// never processed.
					long numLoops = 0;
					long numFileSize = 1;
					while (numLoops != numFileSize)
					{
						var fileInfo = fileSystem.FileInfo.New(xmlFile);
						numLoops = fileInfo.Length;
						if (fileInfo.Length > 0)
						{
							// A fresh instance per pass starts with an empty stack.
							var prepr = new CompatibilityMukupPreprocessor(sourceType);
							prepr.baseDirectoryFullPath = baseDirectoryFullPath;
							var deletedFiles = prepr.ClearMarkupInFile(xmlFile, progressContext, ref showDownGradeWarning);
							allDeletedFiles.AddRange(deletedFiles);
							fileInfo.Refresh();
						}
						numFileSize = fileInfo.Length;
					}
				}
			}
		}

		/// <summary>
		/// Returns the full paths of the parts that ClearRelations deleted. The original file is
		/// replaced by the temporary output only after the whole part has been read.
		/// </summary>
		private List<string> ClearMarkupInFile(string xml, IProgressContext progressContext, ref bool showDownGradeWarning)
		{
			var deletedFiles = new List<string>();
			var reader = new XmlTextReader(new StreamReader(fileSystem.File.OpenRead(xml)));
			// The output is written with the same encoding as the input, with the BOM taking
			// priority when the encoding is detected.
			var encoding = SchemataValidationPreprocessor.GetEncodingOfFileBomHasPriority(xml);
			string tempFile;
			using (TempPathHelper.GetTempFileForScope(out tempFile))
			{
				var writer = new StreamWriter(fileSystem.File.Create(tempFile),encoding);
				var outputWriter = new XmlTextWriter(writer);
				// True between an AlternateContent start and end, so the default branch drops the
				// whitespace and text between Choice and Fallback.
				var fallBackChosen = false;
				// Holds the serialized XML chosen for the current block; null means nothing has
				// been chosen yet.
				string selectedChoice = null;
				var allRelationIdsToRemove = new List<string>();
				IDictionary<string, string> lastAlternateContentNamespaces = null;
				// choiceReplaced applies to the current block only. allChoiceFallbackAdopted stays
				// set for the rest of the file once any block wrote Fallback content.
				var choiceReplaced = false;
				var allChoiceFallbackAdopted = false;
				// Set whenever a step has already moved the reader to the next node (ReadInnerXml,
				// WriteNode or a skip), so the loop must not call Read again.
				var retry = false;
				while (!reader.EOF)
				{
					if (!retry)
					{
						reader.Read();
					}

					retry = false;
					var currentNodeType = reader.NodeType;
					switch (currentNodeType)
					{
						case XmlNodeType.Element:
							if (reader.NamespaceURI == "http://schemas.openxmlformats.org/markup-compatibility/2006")
							{
								var localName = reader.LocalName;
								switch (localName)
								{
									case "AlternateContent":
										// Keeps only the namespaces inherited from ancestors by
										// removing those declared on AlternateContent itself;
										// RemoveRedundantNamespaces later strips these from the
										// Fallback text.
										lastAlternateContentNamespaces = reader.GetNamespacesInScope(XmlNamespaceScope.All);
										var definedNamespaces = FindLocallyDefinedNameSpaces(reader, false);
										foreach (var definedNS in definedNamespaces.Keys)
										{
											lastAlternateContentNamespaces.Remove(definedNS);
										}

										fallBackChosen = true;
										break;
									case "Choice":
										// Only the first Choice that qualifies is kept. Later
										// Choice elements go to the else branch below and are
										// discarded.
										if (selectedChoice == null)
										{
											//check whether all Required in Choice tag are in OoxAl namespace or not
											var requires = new List<string>();
											var requiredNS = "";
											// Requires is looked up in the mc namespace first and
											// then unqualified.
											if (reader.MoveToAttribute("Requires", "http://schemas.openxmlformats.org/markup-compatibility/2006"))
											{
												requiredNS = reader.Value;
											}

											if (string.IsNullOrEmpty(requiredNS))
											{
												if (reader.MoveToAttribute("Requires"))
												{
													requiredNS = reader.Value;
												}
											}

											CompatibilityInformationEntry.BuildListFromValue(requires, requiredNS);
											var isOOxAL = true;
											var namespaces = reader.GetNamespacesInScope(XmlNamespaceScope.ExcludeXml);
											foreach (var requirement in requires)
											{
												var ns = namespaces[requirement];
												if (!ns.Contains("http://schemas.openxmlformats.org") || !ns.Contains("2006"))
												{
													isOOxAL = false;
													break;
												}
											}

											reader.MoveToElement();
											if (isOOxAL)
											{
												// ReadInnerXml consumes the whole Choice element and
												// leaves the reader on the next node, hence retry.
												selectedChoice = reader.ReadInnerXml();
											}
											else
											{
												var choiceContent = reader.ReadInnerXml();
												// In PowerPoint, an OLE object or a picture directly
												// under a controls element is kept even though it
												// needs a non-OOXML namespace.
												if (sourceType == SourceType.pptx)
												{
													if (choiceContent.Contains(":oleObj") ||
													    (stack.TopTag == "controls" &&
													     choiceContent.Contains(":pic")))
													{
														selectedChoice = choiceContent;
														retry = true;
														break;
													}
												}

												// A rejected Choice can reference chartex charts
												// whose relations and parts must go too.
												allRelationIdsToRemove.AddRange(CollectRelationsToRemove(choiceContent));
											}

											retry = true;
										}
										else
										{
											var expressionNotUsed = reader.ReadInnerXml();
											allRelationIdsToRemove.AddRange(CollectRelationsToRemove(expressionNotUsed));
											retry = true;
										}

										break;
									case "Fallback":
										// Keys keep the "xmlns:" prefix here so they can be
										// written back verbatim as attributes.
										var definedNamespaceNames = FindLocallyDefinedNameSpaces(reader, true);
										var tmpSelectedChoice = reader.ReadInnerXml();
										tmpSelectedChoice = RemoveRedundantNamespaces(tmpSelectedChoice, lastAlternateContentNamespaces);
										// Inserts the Fallback element's own declarations before
										// the first "/>" or ">" of its content, which is the end
										// of the first start tag. For example, with "<p:pic>…" the
										// text is inserted at index 6. Content with no tag gets
										// nothing inserted.
										for (var idx = 0; idx < tmpSelectedChoice.Length; ++idx)
										{
											if ((idx + 1 < tmpSelectedChoice.Length && tmpSelectedChoice[idx] == '/' &&
											     tmpSelectedChoice[idx + 1] == '>') || tmpSelectedChoice[idx] == '>')
											{
												foreach (var name in definedNamespaceNames.Keys)
												{
													tmpSelectedChoice = tmpSelectedChoice.Insert(idx,
														" " + name + "=\"" + definedNamespaceNames[name] + "\"");
												}

												break;
											}
										}

										retry = true;
										var choiceBeforeFallback = selectedChoice;
										// For PowerPoint OLE objects the shorter of the chosen
										// Choice and the Fallback wins. If nothing was chosen, the
										// Fallback is taken.
										if (sourceType == SourceType.pptx && tmpSelectedChoice.Contains(":oleObj"))
										{
											if (selectedChoice == null ||
											    tmpSelectedChoice.Length < selectedChoice.Length)
											{
												selectedChoice = tmpSelectedChoice;
											}
										}
										else if (sourceType == SourceType.pptx && stack.TopTag == "controls" &&
										         tmpSelectedChoice.Contains(":pic"))
										{
											// An empty string is shorter than any non-empty
											// choice, so the block then writes nothing unless the
											// kept choice is already empty.
											tmpSelectedChoice = "";
											if (selectedChoice == null ||
											    tmpSelectedChoice.Length < selectedChoice.Length)
											{
												selectedChoice = tmpSelectedChoice;
											}
										}
										else if (selectedChoice == null)
											selectedChoice = tmpSelectedChoice;

										// Marks that Fallback content replaced the
										// Choice. This drives the downgrade warning when the block
										// closes.
										if (!ReferenceEquals(selectedChoice, choiceBeforeFallback))
											choiceReplaced = true;
										break;
									default:
										// Any element in the mc namespace other than these three
										// aborts the conversion.
										throw new ApplicationException("These are the only allowed tags in this namespace.");
								}
							}
							else
							{
								// The entry is pushed before WriteCleanedElement, which reads the
								// stack and pops the entry itself when it skips the element.
								stack.PushInformation(reader);
								var readerWasAdvanced = WriteCleanedElement(reader, outputWriter, allRelationIdsToRemove);
								if (readerWasAdvanced)
								{
									retry = true;
								}
								else
								{
									reader.MoveToElement();
									// Non-empty elements stay on the stack until their EndElement.
									// Empty elements produce no EndElement node, so they are
									// popped here.
									if (!reader.IsEmptyElement)
									{
										break;
									}
									stack.PopInformation(reader);
								}
							}

							break;
						case XmlNodeType.EndElement:
							if (reader.NamespaceURI == "http://schemas.openxmlformats.org/markup-compatibility/2006")
							{
								var localName = reader.LocalName;
								switch (localName)
								{
									case "AlternateContent":
										fallBackChosen = false;
										if (selectedChoice != null)
										{
											// The chosen markup is written raw, so it is not
											// escaped or checked by the writer. If nothing was
											// chosen, the block disappears from the output.
											outputWriter.WriteRaw(selectedChoice);
											if(choiceReplaced) 
												allChoiceFallbackAdopted = true;
										}

										choiceReplaced = false;
										selectedChoice = null;
										break;
									case "Choice":
										break;
									case "Fallback":
										break;
									default:
										break;
								}
							}
							else
							{
								WriteCleanedEndElement(reader, outputWriter);
								stack.PopInformation(reader);
							}

							break;
						case XmlNodeType.Comment:
							// XML comments are dropped from the output.
							break;
						default:
							if (!fallBackChosen)
							{
								var skipWhiteSpace = false;
								if (reader.NodeType == XmlNodeType.Whitespace ||
								    reader.NodeType == XmlNodeType.SignificantWhitespace)
								{
									// Whitespace-only nodes are dropped unless
									// xml:space="preserve" applies or, for PowerPoint, the
									// enclosing element is t.
									if (string.IsNullOrEmpty(reader.Value.Trim()) &&
									    reader.XmlSpace != XmlSpace.Preserve
									    && !(sourceType == SourceType.pptx && stack.TopTag == "t"))
									{
										skipWhiteSpace = true;
									}
								}

								if (!skipWhiteSpace)
								{
									retry = true;
									// WriteNode copies the node and advances the reader past it,
									// hence retry.
									outputWriter.WriteNode(reader, true);
								}
							}

							break;
					}
				}

				// The non-short-circuit & still gives a plain boolean AND here.
				if (showDownGradeWarning & allChoiceFallbackAdopted)
				{
					progressContext.LogWarningLocalized(ExceptionMessageSources.OpenXmlFramework, "OpenXmlFramework.FileRevertedToFallback");
					showDownGradeWarning = false;
				}
				// The reader and writers must be closed before the original is deleted and
				// replaced, and the relations are cleaned only after the new part is in place.
				reader.Close();
				outputWriter.Close();
				writer.Close();
				fileSystem.File.Delete(xml);
				IOHelper.MoveFileRetry(tempFile, xml);
				deletedFiles = ClearRelations(xml, allRelationIdsToRemove);
			}

			return deletedFiles;
		}

		/// <summary>
		/// Parses the discarded fragment and returns the r:id of each chartex chart element in it.
		/// </summary>
		private static List<string> CollectRelationsToRemove(string content)
		{
			var res = new List<string>();

			// read the content as xml
			using (var ms = new StringReader(content))
			using (var reader = new XmlTextReader(ms))
			{
				while (!reader.EOF)
				{
					reader.Read();

					if (reader.NamespaceURI == "http://schemas.microsoft.com/office/drawing/2014/chartex" 
					    && reader.LocalName == "chart" 
					    && reader.MoveToAttribute("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
					{
						var relationId = reader.Value;
						res.Add(relationId);
						reader.MoveToElement();
					}
				}
			}

			return res;
		}

		/// <summary>
		/// Rewrites the part's relationship file, for example ppt/slides/_rels/slide1.xml.rels for
		/// ppt/slides/slide1.xml. With an empty list it returns at once without opening that file.
		/// </summary>
		private List<string> ClearRelations(string file, List<string> relationsToRemove)
		{
			var deletedFiles = new List<string>();
			if (relationsToRemove.Count == 0)
				return deletedFiles;

			var fileInfo = fileSystem.FileInfo.New(file);
			var relsFile = Path.Combine(fileInfo.DirectoryName, "_rels", fileInfo.Name + ".rels");
			string tempFile;
			using (TempPathHelper.GetTempFileForScope(out tempFile))
			{
				using (var orgStream = fileSystem.File.OpenRead(relsFile))
				{
					using (var reader = new XmlTextReader(new StreamReader(orgStream)))
					{
						using (var destStream = fileSystem.File.Create(tempFile))
						{
							using (var writer = new StreamWriter(destStream))
							{
								using (var outputWriter = new XmlTextWriter(writer))
								{
									var retry = false;
									while (!reader.EOF)
									{
										if (!retry)
										{
											reader.Read();
										}

										retry = false;
										var skip = false;
										// A Relationship whose Id is listed is left out of the
										// output. Its Target part and that part's own .rels file
										// are deleted.
										if (reader.NodeType == XmlNodeType.Element && reader.Name == "Relationship"
										                                           &&
										                                           reader.MoveToAttribute("Id"))
										{
											var relationId = reader.Value;
											if (relationsToRemove.Contains(relationId))
											{
												skip = true;
												reader.MoveToElement();
												if (reader.MoveToAttribute("Target"))
												{
													// Remove the file
													var targetName = reader.Value;
													// Target is resolved against the part's folder, for
													// example "../charts/chartEx1.xml" from ppt/slides.
													var fileName = Path.Combine(fileInfo.DirectoryName, targetName);
													var fileInfoToRemove = fileSystem.FileInfo.New(fileName);
													// Nothing outside the extracted package directory is
													// ever deleted.
													if (IsInsideBaseDirectory(fileInfoToRemove.FullName))
													{
														if (fileSystem.File.Exists(fileName))
														{
															fileSystem.File.Delete(fileName);
															deletedFiles.Add(fileInfoToRemove.FullName);
														}

														var relsFilePath = Path.Combine(fileInfoToRemove.DirectoryName, "_rels", fileInfoToRemove.Name + ".rels");
														if (fileSystem.File.Exists(relsFilePath))
														{
															fileSystem.File.Delete(relsFilePath);
														}
													}
												}

												// One matching entry is removed from the caller's
												// list after each handled Id.
												relationsToRemove.Remove(relationId);
											}

											reader.MoveToElement();
										}

										// The Relationships root is rewritten with
										// WriteStartElement and WriteEndElement instead of
										// WriteNode, so its children pass through the loop one by
										// one and listed entries can be skipped.
										if (reader.NamespaceURI == "http://schemas.openxmlformats.org/package/2006/relationships" && reader.Name == "Relationships")
										{
											if (reader.NodeType == XmlNodeType.Element)
											{
												outputWriter.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
											}
											else if (reader.NodeType == XmlNodeType.EndElement)
											{
												outputWriter.WriteEndElement();
											}
										}
										else if (!skip)
										{
											outputWriter.WriteNode(reader, true);
											retry = true;
										}
									}
								}
							}
						}
					}

					fileSystem.File.Delete(relsFile);
					IOHelper.MoveFileRetry(tempFile, relsFile);
				}
			}

			return deletedFiles;
		}

		private bool IsInsideBaseDirectory(string fullPath)
		{
			// A single trailing separator is appended, so a root of C:\work does not match
			// C:\work2\a.xml. The comparison ignores case.
			var root = baseDirectoryFullPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			var candidate = fileSystem.Path.GetFullPath(fullPath);
			return candidate.StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}

		private static readonly string SlicerNSURI = "http://schemas.microsoft.com/office/spreadsheetml/2009/9/main";
		private static readonly string TimelineNSURI = "http://schemas.microsoft.com/office/spreadsheetml/2010/11/main";

		/// <summary>
		/// Collects the xmlns declarations on the current element, keyed "xmlns:a" or "a" depending
		/// on the flag, and returns the reader to the element.
		/// </summary>
		private Dictionary<string, string> FindLocallyDefinedNameSpaces(XmlTextReader orig, bool nsNamesWithXmlns)
		{
			var definedNamespaceNames = new Dictionary<string, string>();
			while (orig.MoveToNextAttribute())
			{
				if (orig.NamespaceURI == "http://www.w3.org/2000/xmlns/")
				{
					if (nsNamesWithXmlns)
					{
						definedNamespaceNames.Add(orig.Name, orig.Value);
					}
					else
					{
						definedNamespaceNames.Add(orig.Name.Replace("xmlns:", ""), orig.Value);
					}
				}
			}

			orig.MoveToElement();
			return definedNamespaceNames;
		}

		/// <summary>
		/// Removes exact text of the form xmlns:key="value" for each inherited namespace, for
		/// example xmlns:p="…/main", and leaves the surrounding spaces in place.
		/// </summary>
		private string RemoveRedundantNamespaces(string tmpSelectedChoice, IDictionary<string, string> namespacesInScope)
		{
			foreach (var currentNamespace in namespacesInScope)
			{
				var nsToRemove = @"xmlns" + ":" + currentNamespace.Key + "=" + @"""" + currentNamespace.Value + @"""";
				tmpSelectedChoice = tmpSelectedChoice.Replace(nsToRemove, "");
			}

			return tmpSelectedChoice;
		}

		private void WriteCleanedEndElement(XmlTextReader orig, XmlTextWriter dest)
		{
			// The matching start tag was skipped and its entry popped in WriteCleanedElement.
			// Pushing again here balances the caller's PopInformation.
			if (IsExtensionTagWithRelations(orig))
			{
				// In this case we haven't written the start element so we must not close it
				stack.PushInformation(orig);
				return;
			}

			var ignorable = stack.IsIgnorable(orig.NamespaceURI);
			// An ignorable end tag is still written when its element is the stack's only entry,
			// that is, the document root.
			if (!ignorable || stack.Count == 1)
			{
				dest.WriteFullEndElement();
			}
		}

		/// <summary>
		/// Returns true when the reader has already moved past the start tag, so the caller must
		/// not Read. Each such path pops the stack entry itself.
		/// </summary>
		private bool WriteCleanedElement(XmlTextReader orig, XmlTextWriter dest, List<string> relationsToRemove)
		{
			if (IsExtensionTagWithRelations(orig))
			{
				// Avoid writing this xml tag and move forward 
				stack.PopInformation(orig);
				// Only the extension wrapper tag is dropped; its children continue through the
				// main loop.
				orig.Read();
				return true;
			}

			// Slicer and timeline references are dropped, and their relation ids are queued for
			// ClearRelations.
			var relationToSkip = GetRelationToSkip(orig);
			if (relationToSkip != null)
			{
				relationsToRemove.Add(relationToSkip);
				stack.PopInformation(orig);
				orig.Read();
				return true;
			}

			var ignorable = stack.IsIgnorable(orig.NamespaceURI);
			var process = stack.IsProcessContent(orig.NamespaceURI, orig.LocalName);
			// True only for a non-empty element that is the stack's only entry. That element is
			// never dropped, and its ignorable attributes are kept.
			var notRoot = !orig.IsEmptyElement && stack.Count == 1;
			if (ignorable && !notRoot)
			{
				// With ProcessContent the start tag is left unwritten but the children are still
				// processed. The end tag is later suppressed because the namespace is ignorable.
				if (process)
				{
					return false;
				}

				if (orig.IsEmptyElement)
				{
					orig.MoveToElement();
					stack.PopInformation(orig);
					orig.Read();
				}
				else
				{
					orig.MoveToElement();
					stack.PopInformation(orig);
					// ReadInnerXml on an element consumes it through its end tag, so the whole
					// subtree is dropped.
					orig.ReadInnerXml();
				}

				return true;
			}

			orig.MoveToElement();
			dest.WriteStartElement(orig.Name);
			while (orig.MoveToNextAttribute())
			{
				// Attributes in ignorable namespaces are dropped, except on the element described
				// at notRoot.
				if (!stack.IsIgnorable(orig.NamespaceURI) || notRoot)
				{
					dest.WriteAttributeString(orig.Name, orig.Value);
				}
			}

			orig.MoveToElement();
			if (orig.IsEmptyElement)
			{
				dest.WriteEndElement();
			}

			return false;
		}

		/// <summary>
		/// True for the slicerList and timelineRefs wrappers, whose contents reference parts
		/// through relations.
		/// </summary>
		private bool IsExtensionTagWithRelations(XmlTextReader orig)
		{
			if (orig.NamespaceURI == SlicerNSURI && orig.LocalName == "slicerList" || orig.NamespaceURI == TimelineNSURI && orig.LocalName == "timelineRefs")
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the r:id of a slicer or timelineRef element, or null for any other element or
		/// when the attribute is absent.
		/// </summary>
		private string GetRelationToSkip(XmlTextReader orig)
		{
			if (orig.NamespaceURI == SlicerNSURI && orig.LocalName == "slicer"
			                                     || orig.NamespaceURI == TimelineNSURI && orig.LocalName == "timelineRef")
			{
				if (orig.MoveToAttribute("id", "http://schemas.openxmlformats.org/officeDocument/2006/relationships"))
				{
					var relationId = orig.Value;
					orig.MoveToElement();
					return relationId;
				}
			}

			return null;
		}
	}
}
