/*
 * Services a QA add-in manager uses: add-in settings and a way to save them, the plugin list,
 * creation of document exporters, and error and warning logging.
 */
using System;
using System.Collections.Generic;
using RentaZo.Common;
using RentaZo.QAInterfaces;

namespace RentaZo.QA.QAAddins;

public interface IQAAddinManagerContext
{
	QAAddinSettings Settings { get; }
	IEnumerable<PluginDirector> Plugins { get; }
	void SaveSettings();
	DocumentExporter CreateExporter(string inputFormatName, string filePath, DocumentToExport documentToExport,
		MqXliffRequestVersion requiredRequestVersion, IProgressContext progress);
	void LogError(string error, Exception e = null);
	void LogWarning(string warning);
}
