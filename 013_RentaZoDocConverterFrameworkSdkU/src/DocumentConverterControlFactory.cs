/*
 * Finds and builds the settings control for a converter configuration by scanning UI assemblies on
 * disk. The static constructor picks the folders, collects the assembly files and fixes their
 * search order once per process. Each lookup then loads them in that order and returns a control
 * from the first one whose ControlAttribute fits the configuration's type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace RentaZo.DocConverterFramework.Sdk.UI
{
	[PublicAPI]
	public static class DocumentConverterControlFactory
	{
		/// <summary>
		/// Full paths of UI assemblies in lookup order, replaced once by the static constructor.
		/// </summary>
		private static List<string> assemblyFiles = new List<string>();

		static DocumentConverterControlFactory()
		{
			// CodeBase is a file URI; its local path is the folder.
			var path = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
			var commonDir = Path.Combine(path, "..", "..", "Common", "bin");
			var converterDir = Path.Combine(path, "..", "..", "DocumentConverters", "bin");

			// The design-time layout needs both sibling bin folders. Otherwise one folder is
			// scanned: the DocConverters subfolder if it exists, else a path that resolves back to
			// the assembly's own folder.
			var directoriesToScan = Directory.Exists(commonDir) && Directory.Exists(converterDir)
				// Design-time
				? new List<string> {path, commonDir, converterDir}
				: new List<string>
				{
					Path.Combine(path, "DocConverters") is var toCheck && Directory.Exists(toCheck)
					? toCheck
					: Path.Combine(toCheck, "..") // Run-time I don't know why they ask one level above...
				};

			// Order matters because lookup stops at the first matching control.
			assemblyFiles = SortAssemblyFiles(CollectAllUiAssemblyFiles(directoriesToScan));
		}

		[NotNull] private static List<string> CollectAllUiAssemblyFiles([ItemCanBeNull] [NotNull]
			List<string> dirs) // https://youtrack.jetbrains.com/issue/RSRP-469441
		{
			var fileInfos = new List<FileInfo>();
			foreach (var dir in dirs)
			{
				var dirInfo = new DirectoryInfo(dir);
				var results = dirInfo.GetFiles("RentaZo.DocConverters.*.UI.dll");
				
				// Duplicates are dropped by file name alone, so when one DLL sits in several
				// folders the copy from the earliest directory is kept.
				fileInfos.AddRange(results.Where(file => fileInfos.All(fi => fi.Name != file.Name)));
			}
			return fileInfos.Select(fi => fi.FullName).ToList();
		}

		// This will prevent injections working wrongly. This method is static and cannot use DI and private
		// static members won't make the trick.
		[NotNull] private static List<string> SortAssemblyFiles(
			[ItemCanBeNull] [NotNull] List<string> uiAssemblyFiles) // https://youtrack.jetbrains.com/issue/RSRP-469441
		{
			// Puts XML, PlainText, MIF2, MSExcel and XLSX first in that order, XmlFloodBase last,
			// and the rest by CompareTo. For example, paths ending XmlFloodBase.UI.dll, Foo.UI.dll
			// and XML.UI.dll sort to XML, Foo, XmlFloodBase.
			uiAssemblyFiles.Sort((a, b) => a == b ? 0
				: a.Contains("RentaZo.DocConverters.XML.UI.dll") ? -1
					: b.Contains("RentaZo.DocConverters.XML.UI.dll") ? 1
						: a.Contains("RentaZo.DocConverters.PlainText.UI.dll") ? -1
							: b.Contains("RentaZo.DocConverters.PlainText.UI.dll") ? 1
								: a.Contains("RentaZo.DocConverters.MIF2.UI.dll") ? -1
									: b.Contains("RentaZo.DocConverters.MIF2.UI.dll") ? 1
										: a.Contains("RentaZo.DocConverters.MSExcel.UI.dll") ? -1
											: b.Contains("RentaZo.DocConverters.MSExcel.UI.dll") ? 1
												: a.Contains("RentaZo.DocConverters.XLSX.UI.dll") ? -1
													: b.Contains("RentaZo.DocConverters.XLSX.UI.dll") ? 1
														: a.Contains("RentaZo.DocConverters.XmlFloodBase.UI.dll")
															? 1
															: b.Contains("RentaZo.DocConverters.XmlFloodBase.UI.dll")
																? -1
																: a.CompareTo(b));
			return uiAssemblyFiles;
		}

		[NotNull]
		public static IConfigurabelFilterObjectControl GetControlFromConfiguration(
			[NotNull] DocumentConverterConfigurationBase configuration)
		{
			foreach (var assemblyFile in assemblyFiles)
			{
				var assembly = Assembly.LoadFrom(assemblyFile);
				// Single throws if an assembly has more than one class marked with ControlAttribute.
				// The XML and delimited-text filters' UI assemblies hold none (their settings
				// controls are in no part): they are passed over.
				var controlType = assembly.GetTypes().SingleOrDefault(t => t.IsDefined(typeof(ControlAttribute)));
				if (controlType == null) continue;
				var controlAttribute = (ControlAttribute) controlType.GetCustomAttribute(typeof(ControlAttribute));
				// Accepts an exact type-name match, or any control registered for
				// XmlFloodConfigBase, which thus fits every configuration; sorting its assembly
				// last lets exact matches found earlier win.
				if (controlAttribute.FilterConfigType.FullName != configuration.GetType().FullName
				    && controlAttribute.FilterConfigType.FullName !=
				    "RentaZo.DocConverters.XmlFloodBase.XmlFloodConfigBase") continue;
				// BaseType checks only the direct base, so indirect subclasses and the two named
				// types take the constructor path below.
				if (controlAttribute.FilterConfigType.BaseType == typeof(ParagraphBasedConverterConfigBase)
				    && controlAttribute.FilterConfigType.FullName !=
				    "RentaZo.DocConverters.StarTransit.TransitConverterConfig"
				    && controlAttribute.FilterConfigType.FullName !=
				    "RentaZo.DocConverters.MuLiXML.MuLiXMLConfig")
				{
					// Built with a parameterless constructor, then given the configuration through
					// ViewState.
					var packageConfigurator =
						(ParagraphBasedConfigControlBase) assembly.CreateInstance(controlType.FullName);
					packageConfigurator.ViewState = (ParagraphBasedConverterConfigBase) configuration;
					if (packageConfigurator != null) return packageConfigurator;
				}
				else
				{
					// Needs a public constructor taking the configuration as its only argument;
					// otherwise CreateInstance throws MissingMethodException.
					var windowsFormsConfigurator =
						(IConfigurabelFilterObjectControl) assembly.CreateInstance(controlType.FullName, false,
							BindingFlags.Instance | BindingFlags.Public, null, new object[] {configuration},
							null, null);
					if (windowsFormsConfigurator != null) return windowsFormsConfigurator;
				}
			}

			// Reached when no assembly yields a matching control, including when the list is
			// empty.
			throw new ArgumentException("No control found for this config.");
		}

		/// <summary>
		/// Same lookup, but a control that is not paragraph-based makes the cast throw
		/// InvalidCastException.
		/// </summary>
		[NotNull]
		public static UserControl GetStarTransitUserControlForConfiguration(
			[NotNull] DocumentConverterConfigurationBase configuration) =>
			(ParagraphBasedConfigControlBase) GetControlFromConfiguration(configuration);
	}
}
