using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.IO;
using System.IO.Abstractions;
using RentaZo.DocConverterFramework.Sdk;

namespace RentaZo.DocConverters.MuLiXML
{
	/// <summary>Used to find the referenced files from the xslt for 
	/// a list of xslt files each referring to each other.</summary>
	internal class XsltReferenceListFinder
	{
		/// <summary>Goes through all the xsl:Imports and xsl:Includes and returns 
		/// the full path of all the referenced files from the base filepath file.
		/// It only works for base files that doesn't refer to an external file (web)
		/// and for the imported file that refers to directories or files inside the
		/// directory of the base file (cross-border refers are not allowed)</summary>
		/// <param name="filepath">Fullpath of the base file.</param>
		internal static string[] GetReferencedFiles(string filepath)
		{
			var fileSystem = DocConverterFileSystem.Default;
			var checks = new List<string>();
			checks.Add(filepath);
			string BasePath = Path.GetDirectoryName(filepath);
			// checks grows while it is walked, so each newly found file is scanned in turn. The
			// loop ends when no new references appear.
			for (int i = 0; i < checks.Count; ++i)
			{
				try
				{
					GetReferencedFiles(checks[i], checks, BasePath, fileSystem);
					// An empty list is the signal that a reference left the base folder; the whole
					// result is then null.
					if (checks.Count == 0) // If something is wrong
						return null;
				}
				catch (IOException)
				{
					//pass
				}
			}
			return checks.ToArray();
		}

		private static void GetReferencedFiles(string filepath, List<string> foundReferences, string compulsoryBasePath, IFileSystem fileSystem)
		{
			using (var s = fileSystem.File.OpenRead(filepath))
			using (XmlTextReader XmlR = new XmlTextReader(s))
			{
				// With no resolver, external DTDs and entities of the stylesheet are never
				// fetched.
				XmlR.XmlResolver = null;
				while (!XmlR.EOF && foundReferences.Count > 0)
				{
					XmlR.Read();
					if (XmlR.LocalName == "import" || XmlR.LocalName == "include")
					{
						if (XmlR.NodeType == XmlNodeType.Element && XmlR.MoveToAttribute("href"))
						{
							// Rooted paths and absolute URIs are ignored and never added.
							if (!Path.IsPathRooted(XmlR.Value))
							{
								if (!Uri.TryCreate(XmlR.Value, UriKind.Absolute, out Uri isURL))
								{
									string CurrentRef = Path.Combine(Path.GetDirectoryName(filepath), XmlR.Value);
									if (!foundReferences.Contains(fileSystem.FileInfo.New(CurrentRef).FullName))
                                    {   
                                        var currentRefFileInfo = fileSystem.FileInfo.New(CurrentRef);
                                        // The check adds "\\" so that a sibling folder sharing the
                                        // base folder's name prefix is not counted as inside it.
                                        // It relies on Windows-style separators.
                                        if (currentRefFileInfo.FullName.Contains(compulsoryBasePath + "\\"))
                                            foundReferences.Add(currentRefFileInfo.FullName);
                                        else
                                            foundReferences.Clear();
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
