namespace RentaZo.Project.ExportPath
{
	public enum ExportRuleTokenType
	{
		// Original file path and name properties

		OrigPathAbs,
		OrigDrive,
		OrigFileNameExt,
		OrigFileName,
		OrigFileExt,

		// Export file path and name properties

		ExportPathAbs,
		ExportDrive,
		ExportPath,
		ExportFileNameExt,
		ExportFileName,
		ExportFileExt,

		BasePathAbs,
		RelativePath,

		// Target language properties

		TrgLangIso3,
		TrgLangIso2,

		// Source language properties

		SrcLangIso3,
		SrcLangIso2,

		// Time contextual properties

		YY,
		YYYY,
		MM,
		DD,
		HH,
		NN,

		// Project contextual properties

		Client,
		Project,
		Domain,
		Subject,
		SrcLangWin,
		TrgLangWin
	}
}
