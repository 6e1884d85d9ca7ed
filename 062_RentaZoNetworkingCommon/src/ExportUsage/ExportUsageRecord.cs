/*
 * Init-only description of one export event: the document and project by Guid and name, with its
 * time, user, language pair and target word count.
 */
using System;

namespace RentaZo.Networking.Common.ExportUsage;

public class ExportUsageRecord
{
	public Guid Id { get; init; }
	public Guid DocumentId { get; init; }
	public Guid ProjectId { get; init; }
	public string DocumentName { get; init; }
	public string ProjectName { get; init; }
	public DateTime ExportDate { get; init; }
	public int TargetWordCount { get; init; }
	public string UserName { get; init; }
	public string SourceLanguage { get; init; }
	public string TargetLanguage { get; init; }
}
