namespace RentaZo.Project.LogicAndData.ContentSource
{
	/// <summary>
	/// When a content sync import shows the document import settings window (in no part of the first commit;
	/// written from its callers, the LT content sync jobs): never, the project taking its template's filter
	/// configuration; only when there are new files; or always.
	/// </summary>
	internal enum CpFilterConfigurationWindowPolicy
	{
		UseConfigurationFromTemplate,
		ShowOnlyForNewFiles,
		ShowAlways
	}
}
