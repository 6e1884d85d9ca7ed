/*
 * Imports legacy PowerPoint presentations by resaving them to PPTX with Aspose.Slides and passing
 * the result to a PPTXConverter, then reverses that on export. OpenDocument writes saved.pptx into
 * a new temporary subfolder, builds and configures the inner converter, and opens that file with
 * it. GetNextChar, FillTag and segment replacement then forward to the inner converter, and
 * ImportFinished or CleanupAfterException deletes the folder. ExportDocument has a newly
 * configured inner converter write exported.pptx into a scoped temporary folder, then resaves it
 * in the format given by the target extension. OpenDocument must run before the forwarding
 * members, because the inner converter is null until then.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Abstractions;
using Aspose.Slides.Export;
using Bridarix.Utils;
using RentaZo.CoreStructures;
using RentaZo.Common;
using RentaZo.DocConverterFramework.Sdk;
using RentaZo.DocConverters.PPTX;

namespace RentaZo.DocConverters.MSPowerPoint;

public class MSPowerPointConverter : CharacterBasedConverterBase
{
	public const string ExtensionDescriptionConst = "Microsoft PowerPoint Presentations (*.ppt, *.pps, *.pot)";

	/// <summary>
	/// Inner converter that does the actual parsing and writing; ConfigurePPTXConverter replaces it
	/// with a new instance on every OpenDocument and ExportDocument call.
	/// </summary>
	private PPTXConverter pptxconverter;

	/// <summary>
	/// Holds saved.pptx during an import; OpenDocument sets it, and ImportFinished or
	/// CleanupAfterException deletes it.
	/// </summary>
	private IDirectoryInfo temporaryFolder;

	protected MSPowerPointConverterConfiguration configuration = new MSPowerPointConverterConfiguration();

	public override string ExtensionDescriptionRaw => "Microsoft PowerPoint Presentations (*.ppt, *.pps, *.pot)";

	public override DocumentConverterConfigurationBase Configuration
	{
		get
		{
			return configuration;
		}
		set
		{
			// Copies into the existing object instead of replacing it, so the field keeps its
			// identity. Assigning the same instance is skipped, and any other configuration type
			// fails the cast.
			if ((object)value != configuration)
			{
				configuration.CopyData((MSPowerPointConverterConfiguration)value);
			}
		}
	}

	public override bool IsMyConfiguration(DocumentConverterConfigurationBase config)
	{
		return config is MSPowerPointConverterConfiguration;
	}

	public override DocumentConverterConfigurationBase GetDefaultConfiguration(string primaryFileName = null, string[] additionalFileNames = null)
	{
		return new MSPowerPointConverterConfiguration();
	}

	protected bool useAsposeForResave()
	{
		return configuration.UseAsposeForConversions || AppDefines.RunningInNonInteractiveEnvironment || !IsPowerPointInteropAvailable();
	}

	/// <summary>
	/// Returns false here, so useAsposeForResave yields true unless a derived class overrides this.
	/// </summary>
	protected virtual bool IsPowerPointInteropAvailable()
	{
		return false;
	}

	protected virtual void ResaveSourceToPptx(string filePath, string savedPptxPath)
	{
		SlidesAsposeSingleThreadSaver.Save(filePath, savedPptxPath, SaveFormat.Pptx, null);
	}

	protected virtual void ResaveExportedToTarget(string exportedPptxPath, string targetPath)
	{
		// The target extension picks the format regardless of case: "Deck.PPS" gives ".pps" and
		// SaveFormat.Pps, ".pot" gives Pot, and any other or missing extension falls back to Ppt.
		SaveFormat format = SaveFormat.Ppt;
		string extension = (Path.GetExtension(targetPath) ?? string.Empty).ToLowerInvariant();
		if (extension == ".pps")
		{
			format = SaveFormat.Pps;
		}
		else if (extension == ".pot")
		{
			format = SaveFormat.Pot;
		}
		SlidesAsposeSingleThreadSaver.Save(exportedPptxPath, targetPath, format, null);
	}

	protected virtual PPTXConverter CreatePPTXConverter()
	{
		return new PPTXConverter();
	}

	public override char GetNextChar()
	{
		// Progress is copied before the call, so it reflects the state before this character is
		// taken.
		base.ProgressN = pptxconverter.ProgressN;
		return pptxconverter.GetNextChar();
	}

	public override void CleanupAfterException()
	{
		if (pptxconverter != null)
		{
			pptxconverter.CleanupAfterException();
		}
		// Delete errors are swallowed, so a failed delete does not raise a new exception during
		// cleanup.
		if (!(temporaryFolder != null))
		{
			return;
		}
		try
		{
			temporaryFolder.Delete(recursive: true);
		}
		catch
		{
		}
	}

	public override void OpenDocument(string filePath, ImportTask importTask)
	{
		// Only the PPTX import type can be opened; PPT raises DocFormatNotSupportedException.
		if (configuration.ImportType == MSPowerPointConverterConfiguration.MSPowerPointImportType.PPT)
		{
			throw new DocFormatNotSupportedException();
		}
		string tempPathC = TempPathHelper.GetTempPathC();
		temporaryFolder = base.FileSystem.DirectoryInfo.New(IOHelper.GetUniqueSubfolder(tempPathC, "mswc"));
		temporaryFolder.Create();
		// The resave must finish before the inner converter opens the same saved.pptx path below.
		ResaveSourceToPptx(filePath, temporaryFolder.FullName + Path.DirectorySeparatorChar + "saved.pptx");
		// Refreshes the supports flags from the nested PPTX settings before those settings are
		// handed to the inner converter.
		configuration.FinalizeBasicCommandOptions();
		ConfigurePPTXConverter(workingDirectory, workingFileName);
		pptxconverter.OpenDocument(temporaryFolder.FullName + Path.DirectorySeparatorChar + "saved.pptx", importTask);
		base.MaxProgress = pptxconverter.MaxProgress;
		base.ProgressN = pptxconverter.ProgressN;
	}

	private void ConfigurePPTXConverter(string workingDir, string workingFile)
	{
		// A new instance on each call, so an export does not reuse the converter that served the
		// import.
		pptxconverter = CreatePPTXConverter();
		pptxconverter.WorkingDirectory = workingDir;
		pptxconverter.WorkingFileName = workingFile;
		pptxconverter.SetProgressListener(base.ProgressListener);
		// The cast assumes PPTXConfiguration is non-null, which holds for the PPTX import type.
		pptxconverter.Configuration = (PPTXConverterConfiguration)configuration.PPTXConfiguration;
		pptxconverter.ProgressListener = progressListener;
		((CharacterBasedConverterBase)pptxconverter).OnProgressChanged += pptxconverter_OnProgressChanged;
		((ConverterBase)pptxconverter).CreatePreview = createPreview;
		pptxconverter.LanguagePair = languagePair;
		pptxconverter.UseAsposeForPreview = ((MSPowerPointConverterConfiguration)Configuration).UseAsposeForConversions;
	}

	private void pptxconverter_OnProgressChanged(int maxProgress, int progress)
	{
		// The event arguments are ignored; both values are read from the inner converter directly.
		base.ProgressN = pptxconverter.ProgressN;
		if (base.MaxProgress != pptxconverter.MaxProgress)
		{
			base.MaxProgress = pptxconverter.MaxProgress;
		}
	}

	public override string ToString()
	{
		return "Microsoft PowerPoint Filter";
	}

	protected override SegmentPartInfo ReplaceCurrentSegmentPartWithID(string segmentPartStringID, int length, int offset)
	{
		return pptxconverter.ReplaceSegmentPart(segmentPartStringID, length, offset);
	}

	public override void ImportFinished()
	{
		pptxconverter.ImportFinished();
		// The preview status is read before the folder holding the source copy is removed. This
		// needs OpenDocument first, since temporaryFolder is null until then.
		previewCreationFailed = ((ConverterBase)pptxconverter).PreviewCreationFailed;
		temporaryFolder.Delete(recursive: true);
	}

	public override ExITag FillTag(ExITag tagToBeFilled)
	{
		if (configuration.ImportType == MSPowerPointConverterConfiguration.MSPowerPointImportType.PPT)
		{
			// For the PPT import type this throws a plain Exception, not
			// DocFormatNotSupportedException.
			throw new Exception("Unexpected call.");
		}
		return pptxconverter.FillTag(tagToBeFilled);
	}

	public override void ExportDocument(ExSegmentCollection segmentedText, ExTranslationStatusCollection status, string targetPath, DocumentExportInfo docExportInfo, List<TranslationRowImpl> rows = null)
	{
		if (configuration.ImportType == MSPowerPointConverterConfiguration.MSPowerPointImportType.PPT)
		{
			throw new DocFormatNotSupportedException();
		}
		string newValue = default(string);
		// The folder path comes from GetTempFolderForScope, and the returned object is disposed
		// when the block ends, after both the export and the resave.
		using (TempPathHelper.GetTempFolderForScope(out newValue, null))
		{
			// Created here if the helper has not already created it.
			if (!base.FileSystem.Directory.Exists(newValue))
			{
				base.FileSystem.Directory.CreateDirectory(newValue);
			}
			configuration.FinalizeBasicCommandOptions();
			ConfigurePPTXConverter(workingDirectory, workingFileName);
			pptxconverter.ExportDocument(segmentedText, status, newValue + Path.DirectorySeparatorChar + "exported.pptx", docExportInfo, rows);
			// The resave reads the inner converter's output, so it must follow the export.
			ResaveExportedToTarget(newValue + Path.DirectorySeparatorChar + "exported.pptx", targetPath);
		}
	}
}
