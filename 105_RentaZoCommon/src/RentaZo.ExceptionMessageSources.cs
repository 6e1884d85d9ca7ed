/*
 * Names the string table in which the message ID of a log line or exception is looked up. The enum
 * has only three distinct values: ManualDialogTexts is 0, Tricky is 1 and ResFx is 2. Every other
 * member is an alias equal to one of them, so comparing two members compares only these values.
 */
namespace RentaZo.Common
{
  public enum ExceptionMessageSources
  {
    /// <summary>
    /// Value 0, shared by most aliases below, so a test for ManualDialogTexts is also true for
    /// None, Client, Default and the rest.
    /// </summary>
    ManualDialogTexts,
    /// <summary>
    /// Value 1; TrickyStrings is the only alias that shares it.
    /// </summary>
    Tricky,
    /// <summary>
    /// Value 2; names differing only in case, such as ResFX and ResFx, both have this value, so
    /// even a case-insensitive Enum.Parse gives the same result.
    /// </summary>
    ResFx,
    // Names the job log and UserException callers use for the same three sources.
    Strings = ManualDialogTexts,
    TrickyStrings = Tricky,
    Resources = ResFx,
    FromResources = ManualDialogTexts,
    FromResFxLocalization = ResFx,
    // Callers pass string IDs with None ("TB.ExportCSV.Message"): a lookup in the dialog texts.
    None = ManualDialogTexts,
    // Client callers (job logs, resource and corpus exceptions) pass dialog string IDs ("ServerProject.OnlineDocumentServer.QueryServer") too.
    Client = ManualDialogTexts,
    // The other names callers use, each for the texts its callers' IDs are in: the ResFx dialogs for these
    AutoGen = ResFx, G = ResFx, Gui = ResFx, InternalError = ResFx, Kmm = ResFx, LocalMessage = ResFx,
    /// <summary>
    /// Because aliases share values, a switch can have only one case label per value, so a case for
    /// Gui beside one for ResFx does not compile.
    /// </summary>
    LocalResource = ResFx, PlainText = ResFx, QueriedTM = ResFx, RESOURCE_DOCUMENT = ResFx, ReferenceDocuments = ResFx,
    ResourceUI = ResFx, Server = ResFx, TaskRequest = ResFx, Text = ResFx,
    TranslationEnvironmentMessageSupplierID = ResFx, Transport = ResFx, UserHandled = ResFx,
    ResFX = ResFx, RentazoResFx = ResFx,
    // and the dialog texts for the rest (a job log throws on a source it does not know).
    Activator = ManualDialogTexts, AddInMain = ManualDialogTexts, All = ManualDialogTexts, App = ManualDialogTexts,
    AppHandled = ManualDialogTexts, BuiltIn = ManualDialogTexts, ClientCore = ManualDialogTexts,
    ClientMessagesHilfe = ManualDialogTexts, ClientRaw = ManualDialogTexts, Code = ManualDialogTexts,
    CombinedMessage = ManualDialogTexts, Common = ManualDialogTexts, Common_Exception = ManualDialogTexts,
    Component = ManualDialogTexts, Conversion = ManualDialogTexts, Converter = ManualDialogTexts,
    Core = ManualDialogTexts, CoreStructures = ManualDialogTexts, DATABASE = ManualDialogTexts,
    Default = ManualDialogTexts, DefaultErrorMessages = ManualDialogTexts, DefaultMessageSource = ManualDialogTexts,
    DefaultSource = ManualDialogTexts, DevelopersOnly = ManualDialogTexts, DevelopmentError = ManualDialogTexts,
    DoNotShow = ManualDialogTexts, DocConversion = ManualDialogTexts, DocConverter = ManualDialogTexts,
    DocConverters = ManualDialogTexts, DocumentReading = ManualDialogTexts, Embedded = ManualDialogTexts,
    Empty = ManualDialogTexts, EmptyText = ManualDialogTexts, External = ManualDialogTexts, File = ManualDialogTexts,
    FileOpen = ManualDialogTexts, Filter = ManualDialogTexts, Formal = ManualDialogTexts,
    FormattedLocStrings = ManualDialogTexts, Framework = ManualDialogTexts, GUI = ManualDialogTexts,
    General = ManualDialogTexts, GeneralExceptionMessage = ManualDialogTexts, Generic = ManualDialogTexts,
    Global = ManualDialogTexts, HardCoded = ManualDialogTexts, IDMessageTables = ManualDialogTexts,
    Import = ManualDialogTexts, ImportWorker = ManualDialogTexts, ImportantUserNotification = ManualDialogTexts,
    InformationOptional = ManualDialogTexts, InternalControlled = ManualDialogTexts, Invariant = ManualDialogTexts,
    Job = ManualDialogTexts, JobFrontend = ManualDialogTexts, LocalConverter = ManualDialogTexts,
    LocalGui = ManualDialogTexts, LocalizedResource = ManualDialogTexts,
    Lookup_LocalResourceDoesNotExist_TB = ManualDialogTexts, Main = ManualDialogTexts, MainProduct = ManualDialogTexts,
    Management = ManualDialogTexts, MemoQUI = ManualDialogTexts, Message = ManualDialogTexts,
    ModuleResources = ManualDialogTexts, NotSet = ManualDialogTexts, OnlineProjectFilesystem = ManualDialogTexts,
    OpenXmlFramework = ManualDialogTexts, Other = ManualDialogTexts, Plugin = ManualDialogTexts,
    ProgressUI = ManualDialogTexts, Project = ManualDialogTexts, ProjectGUI = ManualDialogTexts,
    RentaZo = ManualDialogTexts, RentaZoError = ManualDialogTexts, RentaZoGeneric = ManualDialogTexts,
    RentaZoLocalStrings = ManualDialogTexts, RentaZoRes = ManualDialogTexts,
    RentaZoResourceManager = ManualDialogTexts, RentaZoServerMessages = ManualDialogTexts,
    RentaZoTranslationEnvironment = ManualDialogTexts, Rentazo = ManualDialogTexts,
    RentazoIssueAssist = ManualDialogTexts, Request = ManualDialogTexts, Resource = ManualDialogTexts,
    ResourceData = ManualDialogTexts, ResourceKey = ManualDialogTexts, ResourceManager = ManualDialogTexts,
    ResourceStrings = ManualDialogTexts, ResourceUpdateError = ManualDialogTexts, RuleErrorMessage = ManualDialogTexts,
    SYSTEM = ManualDialogTexts, ScriptRenderingOrFkr = ManualDialogTexts, ServerInternalError = ManualDialogTexts,
    ServerSide = ManualDialogTexts, Service = ManualDialogTexts, System = ManualDialogTexts, Tm = ManualDialogTexts,
    TranslationMemory = ManualDialogTexts, UI = ManualDialogTexts, Undefined = ManualDialogTexts,
    UndefinedSource = ManualDialogTexts, UnexpectedError = ManualDialogTexts, Unknown = ManualDialogTexts,
    Unspecified = ManualDialogTexts, User = ManualDialogTexts, UserException = ManualDialogTexts,
    /// <summary>
    /// Enum.GetValues yields one entry per member, so each of the three values appears many times;
    /// take distinct values when listing the sources.
    /// </summary>
    UserMessage = ManualDialogTexts,
  }
}
