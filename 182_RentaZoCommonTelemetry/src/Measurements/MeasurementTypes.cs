/*
 * Catalog of measurement types that the measurement classes pass to their base constructors. Each
 * entry pairs an event name string with a second argument of 1 or 2.
 */
using RentaZo.Telemetry.Measurements;

namespace RentaZo.Common.Telemetry.Measurements
{
    public static class MeasurementTypes
    {
        /// <summary>
        /// static readonly fields are created once when the class is first used, and every
        /// measurement of that kind then shares the same object.
        /// </summary>
        public static readonly MeasurementType OnlineProjectDashboardListingRentaZoDesktop = new MeasurementType("project.dashboard.list.mq", 1);
        /// <summary>
        /// The first two entries use a ".mq" suffix on their event names.
        /// </summary>
        public static readonly MeasurementType ServerProjectOpenRentaZoDesktop = new MeasurementType("project.open.mq", 1);
        /// <summary>
        /// Entries down to TBInCheckedOutProject pass 1 as the second argument.
        /// </summary>
        public static readonly MeasurementType DocumentImport = new MeasurementType("document.import", 1);
        public static readonly MeasurementType UseOnlineHelp = new MeasurementType("help.useOnline", 1);
        public static readonly MeasurementType ForcedOfflineTMTB = new MeasurementType("project.forcedofflinetmtb", 1);
        public static readonly MeasurementType ProjectTBType = new MeasurementType("project.projecttbtype", 1);
        public static readonly MeasurementType TBInCheckedOutProject = new MeasurementType("project.tbincheckedoutproject", 1);
        /// <summary>
        /// Every entry from here to the end passes 2 as the second argument.
        /// </summary>
        public static readonly MeasurementType AntidoteUsage = new MeasurementType("antidote.usage", 2);
        public static readonly MeasurementType MonthlyData = new MeasurementType("general.monthlydata", 2);
        public static readonly MeasurementType ProjectCreate = new MeasurementType("project.create", 2);
        public static readonly MeasurementType ProjectAddTargetLang = new MeasurementType("project.addtargetlang", 2);
        public static readonly MeasurementType MonthlyMTData = new MeasurementType("mt.monthlydata", 2);
        public static readonly MeasurementType AddMTSettingsToProject = new MeasurementType("mt.addmtsettings", 2);
        public static readonly MeasurementType PreTranslate = new MeasurementType("project.pretranslate", 2);
        public static readonly MeasurementType PreviewToolAddTool = new MeasurementType("previewTool.add", 2);
        public static readonly MeasurementType PreviewToolOpenDocument = new MeasurementType("previewTool.document.open", 2);
        public static readonly MeasurementType ApiCall = new MeasurementType("api.call", 2);
        public static readonly MeasurementType Demographic = new MeasurementType("demography", 2);
        /// <summary>
        /// The field name differs from its event name "spelling.grammar"; the measurement is
        /// identified by the string.
        /// </summary>
        public static readonly MeasurementType SpellCheckMeasurement = new MeasurementType("spelling.grammar", 2);
        public static readonly MeasurementType WebSearchUsage = new MeasurementType("websearch.usage", 2);
        /// <summary>
        /// Event names can be long dotted paths; this one extends the "project.pretranslate" name.
        /// </summary>
        public static readonly MeasurementType PreTranslateTMAndCorporaFilterChange = new MeasurementType("project.pretranslate.tmandcorporafilterchange", 2);
        /// <summary>
        /// The four regex assistant entries all use the ".mq" suffix, like the first two.
        /// </summary>
        public static readonly MeasurementType RegexAssistantOpened = new MeasurementType("regexAssistant.open.mq", 2);
        public static readonly MeasurementType RegexAssistantBuiltInRegexSelected = new MeasurementType("regexAssistant.builtinregexselected.mq", 2);
        public static readonly MeasurementType RegexAssistantImport = new MeasurementType("regexAssistant.import.mq", 2);
        public static readonly MeasurementType RegexAssistantExport = new MeasurementType("regexAssistant.export.mq", 2);
    }
}
